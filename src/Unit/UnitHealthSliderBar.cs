/*
 * Shows a unit's health with three sliders and two labels. hpSlider holds current HP.
 * incomingDmgSlider shows pending damage against current HP. animatedSlider lags behind through a
 * DOTween tween, so losses drain visibly. Initialize stores the UnitView and refreshes everything.
 * UpdateAnimatedSlider starts the drain, and ResetAnimatedSlider kills the tween and snaps to
 * current HP.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Unit
{
    public class UnitHealthSliderBar : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI hpValueTMP;
        [SerializeField] TextMeshProUGUI blockValueTMP;
        [SerializeField] GameObject blockObject;
        [SerializeField] Slider hpSlider;
        [SerializeField] Slider incomingDmgSlider;
        [SerializeField] Slider animatedSlider;
        [SerializeField] float animatedSliderDuration = 0.5f;
        [SerializeField] UnitView unitView;

        public void Initialize(UnitView _unitview)
        {
            unitView = _unitview;
            UpdateSlider();
        }

        void UpdateSlider()
        {
            hpSlider.maxValue = unitView.MHP;
            hpSlider.value = unitView.HP;

            animatedSlider.maxValue = unitView.MHP;

            // A rise in HP snaps the trailing slider up at once. Decreases are left behind until
            // UpdateAnimatedSlider animates them.
            if(hpSlider.value > animatedSlider.value)
            {
                ResetAnimatedSlider();
            }
            

            // Incoming damage is scaled against current HP, not MHP. With HP 10 and 4 incoming,
            // the slider is 40% full.
            incomingDmgSlider.maxValue = hpSlider.value;
            incomingDmgSlider.value = unitView.IncomingDamage;
            
            // HP below zero is displayed as 0. The block icon appears only when BLOCK is positive.
            hpValueTMP.text = string.Format("{0}/{1}", Math.Max(0, unitView.HP), unitView.MHP);

            blockObject.SetActive(unitView.BLOCK > 0);
            blockValueTMP.text = string.Format("{0}", unitView.BLOCK);
        }

        public void UpdateAnimatedSlider()
        {
            animatedSlider.maxValue = hpSlider.maxValue;
            animatedSlider.DOValue(hpSlider.value, animatedSliderDuration);
        }

        public void ResetAnimatedSlider()
        {
            animatedSlider.DOKill();
            animatedSlider.maxValue = hpSlider.maxValue;
            animatedSlider.value = hpSlider.value;
        }

    }
}
