/*
 * An asset defining one item: its identity and two-language texts, equipment slot and size, price
 * and boss-reward flag, flat stat bonuses, and the cards and statuses attached to it.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Unit;
using UnityEngine;

namespace Assets.Scripts.Items
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Novo Item", menuName = "Item/Item")]
    public class ItemModel : ScriptableObject
    {
        public string Id;
        public string Name;
        public string NameEUA;
        public Sprite Artwork;
        [TextArea]
        public string Description;
        [TextArea]
        public string DescriptionEUA;
        public PossibleSlots Slot;
        public bool BigItem;
        public int Space = 1;
        public int limitCap = 1;
        public int Price;
        public bool BossReward;

        [Header("Bonus")]
        public int BonusAttack;
        public int BonusDefense;
        public int BonusHealth;
        public float BonusCritChance;

        [Header("Cartas acopladas")]
        public System.Collections.Generic.List<CardModel> Cards = new System.Collections.Generic.List<CardModel>();

        [Header("Status acoplados")]
        public System.Collections.Generic.List<UnitStatus> Status = new System.Collections.Generic.List<UnitStatus>();
    }
}
