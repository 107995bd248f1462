/*
 * Defines an asset, created from the editor menu, that describes one difficulty level. It holds
 * texts in two languages, flat and percentage adjustments to player and enemy stats, stat limits
 * and a list of cards.
 */
using Assets.Scripts.Cards;
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts
{
    [System.Serializable,CreateAssetMenu(fileName = "Novo Level de Dificuldade", menuName = "Dificult Level")]
    public class DificultLevelModel : ScriptableObject
    {
        public int level;
        [TextArea]
        public string description;
        [TextArea]
        public string descriptionEUA;
        [Header("Player")]
        public int playerHealth;
        /// <summary>
        /// The inspector sliders keep the player percentages between 0 and 10 and the enemy
        /// percentages between 0 and 1.
        /// </summary>
        [Range(0f, 10f)]
        public float playerHealthPercent;
        public int playerMaxHealth;
        [Range(0f, 10f)]
        public float playerMaxHealthPercent;
        public int playerBlock;
        public int playerAttack;
        [Header("Inimigo")]
        public int enemyHealth;
        [Range(0f, 1f)]
        public float enemyHealthPercent;
        public int enemyBlock;
        public int enemyAttack;
        [Range(0f, 1f)]
        public float enemyAttackPercent;
        /// <summary>
        /// Defaults are 10 for both ATA and DEF limits and 1 for minStats; nothing in this class
        /// enforces them.
        /// </summary>
        public int maxATAStats = 10;
        public int maxDEFStats = 10;
        public int minStats = 1;
        [Header("Cartas")]
        public List<CardModel> cards = new List<CardModel>();
    }
}
