/*
 * Holds a unit's live combat numbers, along with the preview values read by the health bars and
 * bonus fields. UpdateHealthBlock refreshes the slider bar, turns a negative block into HP loss
 * with a trailing animation and screen shake, and clamps HP to 0..MHP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Cards;
using Assets.Scripts.Items;
using Assets.Scripts.Controllers;
using Assets.Scripts.CameraScripts;

namespace Assets.Scripts.Unit
{
    [System.Serializable]
    public class UnitView
    {
        public List<UnitStatus> Statuses = new List<UnitStatus>();

        [Header("Atributos Básicos")]
        public int HP;
        public int MHP;
        public int BLOCK;
        public int ATA;
        public int DEF;
        public bool isPlayer;

        [Header("Barras")]
        public int IncomingDamage;
        public int BlockView;
        public int BlockPreview;
        public int HealPreview;
        public UnitHealthSliderBar healthPointBar;

        [Header("Bonus")]
        public int BonusHP;
        public int BonusMHP;
        public int BonusATA;
        public int BonusDEF;

        bool hasATAequalDEF { get { return GameController.GetPlayer.status.Contains(UnitStatusDatabase.GetElementByName("ATA=>DEF")); } }

        public void UpdateHealthBlock()
        {
            // This first refresh happens before the damage is applied, so the sliders start from
            // the pre-damage HP.
            healthPointBar.Initialize(this);

            // A negative BLOCK is damage that got past the block. After it is applied, the second
            // refresh lowers hpSlider, and the trailing slider animates down from the old value.
            if (BLOCK < 0) 
            {
                HP += BLOCK;
                healthPointBar.Initialize(this);
                healthPointBar.UpdateAnimatedSlider();
                // The damage is -BLOCK: 5 gives 0.5, a 0.25 s shake of power 0.5; 20 gives 2, a
                // 0.5 s shake of power 2.
                float extra =  -BLOCK / 10f;//damage of enemy divided by 10
                ScreenShakeController.StartShake(0.25f * Mathf.Max(1, extra), Mathf.Max(0.25f, extra));
                BLOCK = 0;
            }
            

            // Clamping runs last. HP raised past MHP by GainHealth, which does not clamp, is
            // trimmed only on the next call.
            HP = Math.Min(HP,MHP);
            HP = Math.Max(0, HP);
        }

        public void GainHealth(int value)
        {
            HP += value;
        }

        public void ResetBonuses()
        {
            BonusATA= BonusDEF = BonusHP = BonusMHP = 0;
        }

    }
}
