/*
 * A Unity UI component that mirrors the player's inventory. When enabled it sets the bag title for
 * the current language and the class portrait, binds the equipped and bag slot widgets to
 * inventory entries by index, and shows the combo list. Every LateUpdate it refreshes the combo
 * widgets, attack and block values and the HP bar and text from PlayerController, so changes made
 * during the frame show up without further calls.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Items;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Unit.Player
{
    public class PlayerInventoryObject : MonoBehaviour
    {
        public List<ItemSlotObject> EquipedItems;
        public List<ItemSlotObject> BagItems;

        public List<ItemComboObject> comboObjects = new List<ItemComboObject>();

        /// <summary>
        /// Read on every access, so it always returns the inventory GameController currently holds.
        /// </summary>
        PlayerInventory playerInventory => GameController.GetPlayerInventory();

        public GameObject ComboWindow;

        public string equipedItemsTitle = "Itens Equipados";
        public string equipedItemsTitleEUA = "Equipped Items";

        public string bagItemsTitle = "Itens na Mochila";
        public string bagItemsTitleEUA = "Bag Items";

        public TextMeshProUGUI bagItemsTitleTMP;

        public TextMeshProUGUI attackText;
        public TextMeshProUGUI blockText;
        public TextMeshProUGUI healthText;

        public Slider hpBarSlider;

        public Color maximizedStatsColor;
        public Color normalStatsColor;

        public Image playerPortrait;

        private void OnEnable()
        {
            // Languages.none and any unlisted value leave the title text as it was.
            switch (PlayerSettingsController.language)
            {
                case Languages.PT_BR:
                    bagItemsTitleTMP.text = bagItemsTitle;
                    break;
                case Languages.EN_EUA:
                    bagItemsTitleTMP.text = bagItemsTitleEUA;
                    break;
                case Languages.none:
                    break;
                default:
                    break;
            }
            playerPortrait.sprite = PlayerManager.instance.PlayerClassTemplate.Artwork;
            LoadInventory();
            LoadCombos();
        }

        public void LoadInventory()
        {
            for (int i = 0; i < EquipedItems.Count; i++)
            {
                // Widgets receive the inventory's own ItemSlot objects, and the inventory needs at
                // least as many equipped slots as there are widgets.
                EquipedItems[i].itemSlot = playerInventory.EquipedItems[i];
            }

            // Bag UI slots past the last bag item get an empty slot, so none keeps a stale item.
            for (int i = 0; i < BagItems.Count; i++)
            {
                BagItems[i].itemSlot = i < playerInventory.InBag.Count ? playerInventory.InBag[i] : new ItemSlot();
            }

            hpBarSlider.maxValue = PlayerController.i.Player.TotalMaxHealth;
            hpBarSlider.value = PlayerController.i.PlayerGameObject.unitView.HP;
        }

        public void LoadCombos()
        {
            // Example: 2 combos and 4 widgets fill and show widgets 0 and 1 and hide 2 and 3,
            // which keep any combo from before. Combos beyond the widget count are not shown.
            for (int i = 0; i < comboObjects.Count; i++)
            {
                if (playerInventory.itemCombos.Count > i)
                {
                    comboObjects[i].itemCombo = playerInventory.itemCombos[i];
                }

                comboObjects[i].gameObject.SetActive(playerInventory.itemCombos.Count > i);
            }

            // The whole combo window is hidden while no combo is active.
            ComboWindow.SetActive(playerInventory.itemCombos.Count > 0);
        }

        public void LateUpdate()
        {
            LoadCombos();

            attackText.text = PlayerController.i.Player.TotalAttack.ToString(); 
            // The highlight color applies only when the total equals maxATAStats exactly.
            if(PlayerController.i.Player.TotalAttack == PlayerController.i.Player.maxATAStats)
            {
                attackText.color = maximizedStatsColor;
            }
            else
            {
                attackText.color = normalStatsColor;
            }
            blockText.text = PlayerController.i.Player.TotalDefense.ToString();
            if (PlayerController.i.Player.TotalDefense == PlayerController.i.Player.maxATAStats)
            {
                blockText.color = maximizedStatsColor;
            }
            else
            {
                blockText.color = normalStatsColor;
            }

            hpBarSlider.maxValue = PlayerController.i.Player.TotalMaxHealth;
            hpBarSlider.value = PlayerController.i.PlayerGameObject.unitView.HP;

            // Shows current over maximum HP, for example "7/20".
            healthText.text = $"{PlayerController.i.PlayerGameObject.unitView.HP}/{PlayerController.i.Player.TotalMaxHealth}";
        }
    }
}
