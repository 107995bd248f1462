/*
 * Holds player-wide settings in one MonoBehaviour that static members reach through the instance
 * set in Awake; when an instance already exists, the new copy destroys its own GameObject. Awake
 * loads the saved language and tutorial flag, Start loads the saved class template, and LateUpdate
 * writes settings back when either value changes. Each difficulty helper combines the
 * dificultModelLevels entries whose level is at or below dificultLevel, by summing a bonus or
 * taking the smallest cap. The seed methods re-initialise UnityEngine.Random and discard values,
 * so a sequence can be replayed from a known point.
 */
using System.Collections.Generic;
using Assets.Scripts.Cards;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using Assets.Scripts.Controllers;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Extensions;

namespace Assets.Scripts.Unit.Player
{
    public class PlayerManager : MonoBehaviour
    {
        public static PlayerManager instance;

        /// <summary>
        /// Seed last given to UnityEngine.Random by SetNewSeed or SetSeed. ResetAndSkipSeed reuses
        /// it without changing it.
        /// </summary>
        public static int randomSeed;

        public float screensTweenDuration = 0.5f;
        public Languages language = Languages.EN_EUA;
        public int randomSeedView
        {
            get
            {
                return randomSeed;
            }
        }

        public int dificultLevel;

        /// <summary>
        /// Highest valid index into dificultModelLevels, or -1 when the list is empty.
        /// </summary>
        public int maxDifficult { get { return dificultModelLevels.Count - 1; } }
        public List<DificultLevelModel> dificultModelLevels;

        public PlayerModel PlayerClassTemplate;

        public static float ScreensTweenDuration
        {
            get
            {
                return instance.screensTweenDuration;
            }
        }

        void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                instance = this;
            }

            if (PlayerSettingsController.HasSave())
            {
                //Carrega Configurações
                PlayerSettingsController.LoadData();
                language = PlayerSettingsController.language;
                UI.TutorialManager.tutorialEnded = PlayerSettingsController.playerSettings.TutorialEnded;
            }
        }

        // Start is called before the first frame update
        public void Start()
        {
            // Only the class name is read from the save. PlayerClassesDatabase.GetByName turns it
            // back into the template.
            if (PlayerController.HasSave())
            {
                PlayerData loadedPlayer = PlayerController.LoadPlayerData();

                //Carrega Player Class
                PlayerClassTemplate = PlayerClassesDatabase.GetByName(loadedPlayer.className);
            }
        }

        private void LateUpdate()
        {
            // Comparing with the stored settings means a save is written only after a change. Once
            // saved, the values match and the check stays false until the next change, such as one
            // made by ChangeLanguage.
            if (language != PlayerSettingsController.language || UI.TutorialManager.tutorialEnded != PlayerSettingsController.playerSettings.TutorialEnded)
            {
                PlayerSettingsController.playerSettings = new PlayerSettings(language, 1, true, UI.TutorialManager.tutorialEnded);
                PlayerSettingsController.SaveData();
            }
        }

        //Minimo que a função pode ter
        public static int PlayerMinStats()
        {
            // Min throws InvalidOperationException when no level is at or below dificultLevel, for
            // example when the list is empty.
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Min(p => p.minStats);
        }

        //Maximo atual da função ataque
        public static int PlayerMaxATAStats()
        {
            // The smallest cap among reached levels wins. Caps 12, 10 and 11 give 10.
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Min(p => p.maxATAStats);
        }

        //Maximo atual da função defesa
        public static int PlayerMaxDEFStats()
        {
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Min(p => p.maxDEFStats);
        }

        public static int PlayerBonusAttack()
        {
            // Bonuses accumulate over reached levels, and Sum gives 0 when none qualify. At
            // dificultLevel 2, levels 0 to 2 with 1, 0 and 2 give 3.
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Sum(p => p.playerAttack);
        }

        //Pega todas as cartas dos niveis anteriores
        public static List<CardModel> PlayerBasicDeck()
        {
            List<CardModel> deck = new List<CardModel>();

            //Monta o grupo somente com os modelos dos niveis anteriores ou atuais
            List<List<CardModel>> cards = instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel && p.cards.Count > 0).Select(p => p.cards).ToList();

            for (int i = 0; i < cards.Count(); i++)
            {
                deck.AddRange(cards[i]);
            }

            return deck;
        }
        

        public static int EnemyBonusAttack()
        {
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Sum(p => p.enemyAttack);
        }

        public static float EnemyBonusAttackPercent()
        {
            // Percentages are summed and offset by 1 to form a multiplier, so 0.1 and 0.15 give
            // 1.25. EnemyBonusPercentHealth below adds no such offset.
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Sum(p => p.enemyAttackPercent) + 1f;
        }

        public static int EnemyBonusIntHealth()
        {
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Sum(p => p.enemyHealth);
        }

        public static float EnemyBonusPercentHealth()
        {
            return instance.dificultModelLevels.Where(p => p.level <= instance.dificultLevel).Sum(p => p.enemyHealthPercent);
        }

        /// <summary>
        /// Muda a seed para uma nova
        /// </summary>
        public static void SetNewSeed()
        {
            // The hash of the current clock gives a changing seed. It is stored so
            // ResetAndSkipSeed can replay the same sequence.
            randomSeed = System.DateTime.Now.GetHashCode();
            UnityEngine.Random.InitState(randomSeed);
        }
        /// <summary>
        /// Muda a seed para uma com valor já definido
        /// </summary>
        /// <param name="seed">Valor do seed</param>
        /// <param name="skip">Quantos itens do sequenciador de randoms você quer ignorar</param>
        public static void SetSeed(int seed, int skip = 0)
        {
            randomSeed = seed;
            UnityEngine.Random.InitState(randomSeed);

            // Each read of Random.value advances the generator by one. SetSeed(s, 3) leaves it
            // where three draws from seed s would.
            for (int j = 0; j < skip; j++)
            {
                float randValue = UnityEngine.Random.value;
            }
        }

        /// <summary>
        /// Reseta o seed para o seu valor de origem e pula alguns valores
        /// </summary>
        /// <param name="skip">Quantos itens do sequenciador de randoms você quer ignorar</param>
        public static void ResetAndSkipSeed(int skip = 0)
        {
            // Re-initialises with the stored seed, so calls with the same skip produce the same
            // following values.
            UnityEngine.Random.InitState(randomSeed);

            for (int j = 0; j < skip; j++)
            {
                float randValue = UnityEngine.Random.value;
            }
        }

        public void ChangeLanguage()
        {
            // Any language other than PT_BR switches to PT_BR, and PT_BR switches to EN_EUA.
            if (this.language == Languages.PT_BR)
            {
                this.language = Languages.EN_EUA;
            }
            else
            {
                this.language = Languages.PT_BR;
            }
        }
    }
}
