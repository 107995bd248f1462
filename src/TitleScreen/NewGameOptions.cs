/*
 * Drives the new-game difficulty picker: Start reads saved win scores to decide how high the
 * player may go, and LateUpdate keeps the shared difficulty in PlayerManager inside
 * 0..maxUnlockedDificultLevel while refreshing the label, the arrow buttons and the localized
 * description. ChangeDificult only shifts the value, so the per-frame clamping is what enforces
 * the range. NewGame discards the save and loads the game scene.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Score;
using Assets.Scripts.Unit.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.TitleScreen
{
    public class NewGameOptions : MonoBehaviour
    {
        public TextMeshProUGUI dificultTMP;
        public TextMeshProUGUI descriptionTMP;
        public Button leftArrow;
        public Button rightArrow;

        public int maxUnlockedDificultLevel;
        public int dificultLevel
        {
            get { return PlayerManager.instance.dificultLevel; }
        }
        public int maxDificultLevel
        {
            get { return PlayerManager.instance.maxDifficult; }
        }

        void Start()
        {
            if (ScoreManager.HasSave())
            {
                ScoreManager.LoadData();
                // The highest difficulty already won plus one is unlocked (0 with no win yet), then
                // limited to the maximum below.
                maxUnlockedDificultLevel = ScoreManager.GetAllWinsScores().Select(p => p.difficult + 1).DefaultIfEmpty(0).Max();
            }
            else
            {
                maxUnlockedDificultLevel = 0;
            }

            // Example: with maxDifficult 5 and a win recorded at difficulty 5, the computed 6 is
            // cut back to 5.
            if(maxUnlockedDificultLevel > maxDificultLevel)
            {
                maxUnlockedDificultLevel = maxDificultLevel;
            }

            // The picker opens on the highest unlocked level, and the player steps down from
            // there.
            PlayerManager.instance.dificultLevel = maxUnlockedDificultLevel;
        }
        void LateUpdate()
        {
            dificultTMP.text = dificultLevel.ToString();
            // Pulls a negative value left by ChangeDificult back to 0 and disables stepping lower.
            if (dificultLevel <= 0)
            {
                PlayerManager.instance.dificultLevel = 0;
                leftArrow.interactable = false;
            }
            else
            {
                leftArrow.interactable = true;
            }

            // Same rule at the top. Example: with maxUnlockedDificultLevel 2, a press that yields
            // 3 is reset to 2 and the right arrow is disabled.
            if (dificultLevel >= maxUnlockedDificultLevel)
            {
                PlayerManager.instance.dificultLevel = maxUnlockedDificultLevel;
                rightArrow.interactable = false;
            }
            else
            {
                rightArrow.interactable = true;
            }

            // Finds the model whose level matches. PT_BR shows description and any other language
            // shows descriptionEUA.
            var levelModel = PlayerManager.instance.dificultModelLevels.FirstOrDefault(p => p.level == dificultLevel);
            descriptionTMP.text = PlayerSettingsController.language == Languages.PT_BR ? levelModel.description : levelModel.descriptionEUA;
        }
        /// <summary>
        /// Adds value without any bounds check; LateUpdate clamps the result afterwards.
        /// </summary>
        public void ChangeDificult(int value)
        {
            PlayerManager.instance.dificultLevel += value;
        }
        public void NewGame()
        {
            // These calls run before the scene change, so Game_Scene starts without the old save
            // and with the new seed.
            PlayerController.DeleteSave();
            PlayerManager.SetNewSeed();
            SceneController.ChangeScene("Game_Scene");
        }
    }
}
