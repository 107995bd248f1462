/*
 * Mirrors the player's scene object on a HUD panel every frame and slides that panel to a given
 * anchored position. Awake stores the single static instance, and ShowHud relies on it.
 */
using Assets.Scripts.Controllers;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Unit.Player
{
    public class PlayerHud : MonoBehaviour
    {
        public static PlayerHud instance;
        [SerializeField] RectTransform rectTransform;
        [SerializeField] Image portraitArtwork;
        [SerializeField] Slider hpSlider;
        [SerializeField] TextMeshProUGUI hpTMP, ataTMP, defTMP;
        PlayerObject modelObject => GameController.GetPlayerObject;

        private void Awake()
        {
            instance = this;
        }

        void Update()
        {
            portraitArtwork.sprite = PlayerManager.instance.PlayerClassTemplate.portrait;
            
            hpTMP.text = $"{modelObject.unitView.HP}/{modelObject.unitView.MHP}";
            hpSlider.maxValue = modelObject.unitView.MHP;
            hpSlider.value = modelObject.unitView.HP;


            // Bonus amounts are subtracted from the totals, so the HUD shows the base attack and
            // defense only.
            ataTMP.text = $"{modelObject.unitView.ATA - modelObject.unitView.BonusATA}";
            defTMP.text = $"{modelObject.unitView.DEF - modelObject.unitView.BonusDEF}";
        }

        public static void ShowHud(Vector2 position)
        {
            // Any running tween is killed first, so repeated calls do not leave two tweens moving
            // the panel at once.
            instance.rectTransform.DOKill();
            instance.rectTransform.DOAnchorPos(position, PlayerManager.ScreensTweenDuration);
        }

    }
}
