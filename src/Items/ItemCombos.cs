/*
 * An asset describing one item combination: the items that must be equipped, a name in two
 * languages, and the rewards it grants, which are cards, statuses and flat stat bonuses.
 */
using System.Collections.Generic;
using Assets.Scripts.Cards;
using Assets.Scripts.Unit;
using UnityEngine;

namespace Assets.Scripts.Items
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Nova Combinação", menuName = "Item/Combinação")]
    public class ItemCombos : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Duplicates count, because a listed item must be equipped at least as many times as it
        /// appears here.
        /// </summary>
        public List<ItemModel> requiredItems = new List<ItemModel>();
        public string displayName;
        public string displayNameEUA;

        [Header("Recompensas")]
        public List<CardModel> cards;
        public List<UnitStatus> statuses;
        public int Ata;
        public int Def;
        public int Hp;
        public float CritChance;
    }
}
