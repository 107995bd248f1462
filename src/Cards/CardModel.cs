/*
 * Defines a card as a ScriptableObject asset: its texts in two languages, art, type tags, flags
 * for piles and turn end, and its target kind. BaseStats applies on every play, and
 * IdealTargetStats adds to it on an ideal target.
 */
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using UnityEngine;

namespace Assets.Scripts.Cards {
    // modelo de carta a ser criado
    [System.Serializable]
    [CreateAssetMenu(fileName = "Nova Carta", menuName = "Player/Carta")]
    public class CardModel : ScriptableObject {
        public string Id;
        public string Name;
        public string NameEUA;

        [TextArea]
        public string Description;
        [TextArea]
        public string DescriptionEUA;
        public Sprite Artwork;
        public bool needAP;
        
        [Header("TIPO")]
        public CardBaseType BaseType;
        public CardColor Color;
        public CardActionType ActionType;
        public CardSkillTypes SkillType;
        public bool sendToTopOfDrawPile = false;
        /// <summary>
        /// An exhausted card is destroyed after use without being added to the discard or draw
        /// pile.
        /// </summary>
        public bool exhaust = false;
        public bool endTurn = false;
        public bool cantBePlayed = false;

        [Header("ALVO (Jogador, Inimigo, TODOS, TODOS os inimigos ou Nenhum)")]
        public CardTarget Target;

        public bool IgnoresTaunt = false;
        
        public CardProps BaseStats;
        public CardProps IdealTargetStats;
    }
}
