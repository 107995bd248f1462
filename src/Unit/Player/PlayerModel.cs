/*
 * Player class template extending UnitModel, whose Total properties add inventory bonuses to the
 * base stats. Attack and defense are clamped between minStats and their own caps, health is kept
 * at 1 or more, and crit chance is left unclamped.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cards;
using UnityEngine;

namespace Assets.Scripts.Unit.Player
{
    [Serializable, CreateAssetMenu(fileName = "Novo PlayerTemplate", menuName = "Player/Player Template")]
    public class PlayerModel : UnitModel
    {
        public Sprite Artwork;
        public Sprite portrait;

        public RuntimeAnimatorController animatorController;

        public List<CardModel> Deck = new List<CardModel>();
        public PlayerInventory Inventory;

        public float critChance;
        public string displayName;
        public string displayNameEUA;

        [Range(0, 12)] public float Room = 0;

        public int actionPoints = 3;
        public int maxATAStats = 10;
        public int maxDEFStats = 10;
        public int minStats = 1; //default is 1
        public int MonsterDefeated = 0;
        public int DificultLevel = 0;

        public int TotalAttack
        {
            get
            {
                int totalAttack = (attack + PlayerInventory.GetAllBonusAttack(Inventory));
                //se passar o status de converter, os atacantes irão usar a defesa como ataque
                if (status.Count > 0 && status.Contains(UnitStatusDatabase.GetElementByName("ATA=>DEF")))
                {
                    // TotalDefense is already clamped to maxDEFStats before attack's own clamp.
                    // For example, defense 14 with maxDEFStats 12 and maxATAStats 10 gives 12,
                    // then 10.
                    totalAttack = TotalDefense;
                }
                totalAttack = Mathf.Min(totalAttack, this.maxATAStats);
                // Max is applied last, so minStats wins when it exceeds the cap.
                totalAttack = Mathf.Max(totalAttack, this.minStats);
                return totalAttack; 
            }
        }

        public int TotalDefense
        {
            get
            {
                var totaldef = (block + PlayerInventory.GetAllBonusDefense(Inventory));
                totaldef = Mathf.Min(totaldef, this.maxDEFStats);
                return Mathf.Max(totaldef, this.minStats);
            }
        }


        public int TotalMaxHealth
        {
            get
            {
                // A maxHealth of 5 with an inventory bonus of -7 gives 1, not -2.
                return Mathf.Max(maxHealth + PlayerInventory.GetAllBonusHealth(Inventory), 1);
            }
        }

        public float TotalCrit
        {
            get
            {
                return critChance + PlayerInventory.GetAllBonusCritChance(Inventory);
            }
        }
    }
}
