/*
 * A draggable UI card for one item combination. On enable and again in every LateUpdate it
 * rewrites the combo's name and its nonzero stat bonuses into two text fields. While the card is
 * pressed it shows a popup with the artwork of each required item and the first status
 * description, and hides the popup on release.
 */
using System.Linq;
using Assets.Scripts.InputFeatures;
using Assets.Scripts.UI;
using Assets.Scripts.Unit.Player;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Items
{
    public class ItemComboObject : DraggableObject
    {
        public ItemCombos itemCombo;
        public TextMeshProUGUI nameTMP;
        public TextMeshProUGUI statusBonusTMP;

        private void OnEnable()
        {
            LoadInfo();
        }

        /// <summary>
        /// Runs every frame so the text follows any change to the player's language or to the
        /// combo's fields.
        /// </summary>
        private void LateUpdate()
        {
            LoadInfo();
        }

        void LoadInfo()
        {
            // Any language other than PT_BR uses displayNameEUA, and a null name shows as empty
            // text.
            nameTMP.text = PlayerManager.instance.language != Languages.PT_BR ? itemCombo.displayNameEUA ?? "" : itemCombo.displayName ?? "";
            // The field is cleared first because the lines below append to it, and repeated calls
            // would otherwise pile text up.
            statusBonusTMP.text = "";
            // Zero bonuses are skipped. For example, Ata 3, Def 0 and Hp 5 give "3<sprite
            // name=ATA>  5<sprite name=HP>  ".
            statusBonusTMP.text += itemCombo.Ata != 0 ? $"{itemCombo.Ata}<sprite name=ATA>  " : "";
            statusBonusTMP.text += itemCombo.Def != 0 ? $"{itemCombo.Def}<sprite name=DEF>  " : "";
            statusBonusTMP.text += itemCombo.Hp != 0 ? $"{itemCombo.Hp}<sprite name=HP>  " : "";
            statusBonusTMP.text += itemCombo.CritChance != 0 ? $"+{itemCombo.CritChance}% Crit Chance  " : "";
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // Only statuses[0] is shown. When the combo has no statuses, a null description is
            // passed to the popup.
            var show = itemCombo.statuses.Count > 0;
            PopUpWindow.PlaceInto(transform, itemCombo.requiredItems.Select(p => p.Artwork).ToArray(),
                show ? PlayerManager.instance.language == Languages.PT_BR ? itemCombo.statuses[0].Description : itemCombo.statuses[0].DescriptionEUA : null,
                SpawnPos.Up);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            PopUpWindow.Hide();
        }
    }
}
