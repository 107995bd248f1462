/*
 * Draws one item slot and turns drags between slots into inventory changes. A slot acts as a
 * reward offer (IsReward), an equipment slot (IsInventory), or, with neither flag set, a bag slot
 * that copies PlayerInventory.InBag at its sibling index. LoadItemSlotAssets refreshes the slot on
 * enable and on every frame. Pointer down on a filled, movable slot stores it in the static
 * currentDraggableItem and sets isMoving, which makes matching equipment slots highlight. OnDrop
 * on the slot under the pointer reads currentDraggableItem to equip, swap or unequip, then clears
 * it; pointer up snaps the dragged slot back.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.InputFeatures;
using Assets.Scripts.Unit.Player;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Items
{
    public class ItemSlotObject : DraggableObject
    {
        public ItemSlot itemSlot;
        public Image artworkObject;
        public Image activeSlotTypeObject;
        public Image inactiveSlotTypeObject;
        public Color normalColorSlotType;
        public Color highlightColorSlotType;
        public Image background;
        public Button button;
        public CanvasGroup canvasGroup;
        public GameObject HighlightBG;
        public Image highlightActiveSlotTypeObject;

        public bool IsInventory = false, IsReward = false;

        public GameObject ConfirmButton;
        public Canvas selfCanvas;
        public int normalSortingOrder = 20;
        /// <summary>
        /// Shared by all slots: the slot whose drag started, which the drop target reads and
        /// clears.
        /// </summary>
        private static ItemSlotObject currentDraggableItem;
        private static bool isMoving = false;

        //Properties for item slot on INVENTORY SCREEN
        private bool isSameSlotAsCurrentItem
        {
            get
            {
                // True on other slots whose slot type matches the dragged item's type while a drag
                // runs and the inventory is unlocked; it drives the equipment highlight.
                return (currentDraggableItem != null &&
                        isMoving &&
                        currentDraggableItem.itemSlot.itemModel.Slot == itemSlot.Slot &&
                        currentDraggableItem != this) && !PlayerInventory.LockedInventory;
            }
        }
        /// <summary>
        /// Looked up by this slot's own type, not by the item's type.
        /// </summary>
        private Sprite inactiveSlotIcon { get => GameController.GetTypeSlot(itemSlot.Slot).inactiveIcon; }
        private Sprite activeSlotIcon { get => GameController.GetTypeSlot(itemSlot.Slot).activeIcon; }
        private Sprite highlightSlotIcon { get => GameController.GetTypeSlot(itemSlot.Slot).highlightIcon; }

        public void OnEnable()
        {
            LoadItemSlotAssets();
        }

        public void Update()
        {
            LoadItemSlotAssets();
        }

        public void LoadItemSlotAssets()
        {
            // Reward slots show only the item's art and type icon, and they need itemModel to be
            // set.
            if (IsReward)
            {
                artworkObject.gameObject.SetActive(true);
                activeSlotTypeObject.gameObject.SetActive(true);

                artworkObject.sprite = itemSlot.itemModel.Artwork;
                activeSlotTypeObject.sprite = GameController.GetTypeSlot(itemSlot.itemModel.Slot).activeIcon;
                return;
            }
            if (!IsInventory)
            {
                var data = PlayerInventory.GetPlayerInventory();
                // A bag slot rebuilds itemSlot on every refresh from the bag entry at its own
                // sibling index; for example, the fourth slot with two bag items becomes empty.
                // Slot is copied from the item so that OnDrop can compare types.
                var id = transform.GetSiblingIndex();

                highlightActiveSlotTypeObject.gameObject.SetActive(false);
                HighlightBG.SetActive(false);
                if (data.InBag.Count > id)
                {
                    itemSlot = new ItemSlot() { Slot = data.InBag[id].itemModel.Slot, itemModel = data.InBag[id].itemModel };
                }
                else
                {
                    itemSlot = new ItemSlot();
                }
            }

            // Empty slots cannot be clicked; only equipment slots keep showing their type's
            // inactive icon.
            if (!itemSlot.IsFull)
            {
                button.interactable = false;
                artworkObject.gameObject.SetActive(false);
                activeSlotTypeObject.gameObject.SetActive(false);
                if (IsInventory == false)
                {
                    inactiveSlotTypeObject.gameObject.SetActive(false);
                }
                else
                {
                    inactiveSlotTypeObject.gameObject.SetActive(true);
                    inactiveSlotTypeObject.sprite = inactiveSlotIcon;
                    highlightActiveSlotTypeObject.sprite = highlightSlotIcon;
                }
            }
            else
            {
                button.interactable = true;
                artworkObject.gameObject.SetActive(true);
                activeSlotTypeObject.gameObject.SetActive(true);
                artworkObject.sprite = itemSlot.itemModel.Artwork;
                activeSlotTypeObject.sprite = activeSlotIcon;
                highlightActiveSlotTypeObject.sprite = highlightSlotIcon;
            }

            if (IsInventory)
            {
                // While another slot drags a matching item, this equipment slot highlights its
                // background and type-icon colour, and also shows the highlight icon when it is
                // filled.
                highlightActiveSlotTypeObject.gameObject.SetActive(isSameSlotAsCurrentItem && itemSlot.IsFull);
                inactiveSlotTypeObject.color = isSameSlotAsCurrentItem ? highlightColorSlotType : normalColorSlotType;
                HighlightBG.SetActive(isSameSlotAsCurrentItem);
            }
        }

        //Events
        public override void OnDrag(PointerEventData eventData)
        {
            // A locked inventory blocks movement even when the slot is movable.
            if (!Moveable || PlayerInventory.LockedInventory) return;
            base.OnDrag(eventData);

            // Raises the slot above the others while it is dragged, for example from 20 to 30;
            // OnPointerUp restores the normal order.
            selfCanvas.sortingOrder = normalSortingOrder + 10;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // Empty slots ignore presses, so they never start a drag.
            if (itemSlot.itemModel == null) return;
            if (IsReward)
            {
                ItemRewardManager.SelectItemSlot(this);
            }

            isMoving = true;
            //Hover Effect
            string itemName = PlayerSettingsController.language == Languages.PT_BR ? itemSlot.itemModel.Name : itemSlot.itemModel.NameEUA;
            // Pipes in the description become three spaces; the PT_BR fields are used for that
            // language and the EUA fields otherwise.
            string itemDesc = PlayerSettingsController.language == Languages.PT_BR ? itemSlot.itemModel.Description.Replace("|", "   ") : itemSlot.itemModel.DescriptionEUA.Replace("|", "   ");

            // Items with cards show their first card in the popup.
            if (itemSlot.itemModel.Cards.Count > 0)
                PopUpWindow.PlaceInto(artworkObject.transform, itemSlot.itemModel.Cards[0], itemDesc, itemName, SpawnPos.Up);
            else
                PopUpWindow.PlaceInto(artworkObject.transform, itemDesc, itemName, SpawnPos.Up);

            if (canvasGroup != null)
            {
                // Lets raycasts pass through the held slot so that the slot under the pointer
                // receives OnDrop.
                canvasGroup.blocksRaycasts = false;
            }
            AudioManager.PlayUiSfx("Cursor");
            // Only movable slots in an unlocked inventory become the drag source; the base handler
            // sets ActiveDraggableObject, which the base OnDrag requires. Otherwise the source is
            // cleared and a drop does nothing.
            if (Moveable && !PlayerInventory.LockedInventory)
            {
                base.OnPointerDown(eventData);
                currentDraggableItem = this;
            }
            else currentDraggableItem = null;
        }

        public override void OnDrop(PointerEventData eventData)
        {
            //Check null and check the locked inventory state
            if (currentDraggableItem == this || PlayerInventory.LockedInventory || currentDraggableItem == null)
            {
                currentDraggableItem = null; return;
            }
            ////Check if the current item is in the inventory
            if (currentDraggableItem.IsInventory)
            {
                // Equipment to equipment swaps when both slots share a type, or when each is a
                // Weapon or Shield; for example, a shield dropped onto the weapon slot swaps.
                if (IsInventory)
                {
                    bool hasOnSameSlot = currentDraggableItem.itemSlot.Slot == itemSlot.Slot;
                    bool draggedIsWeaponOrShield = (currentDraggableItem.itemSlot.Slot == PossibleSlots.Weapon
                                        || currentDraggableItem.itemSlot.Slot == PossibleSlots.Shield);
                    bool targetIsWeaponOrShield = (itemSlot.Slot == PossibleSlots.Weapon || itemSlot.Slot == PossibleSlots.Shield);

                    if (hasOnSameSlot || (draggedIsWeaponOrShield && targetIsWeaponOrShield))
                    {
                        PlayerInventory.SwitchEquipItem(currentDraggableItem.itemSlot, itemSlot);

                    }
                }
                else
                {
                    // Equipment dropped on any non-equipment slot is unequipped.
                    PlayerInventory.UnequipItem(currentDraggableItem.itemSlot);
                }
            }
            else
            {
                // Bag to equipment follows the same type rule; bag to bag does nothing.
                if (IsInventory)
                {
                    bool hasOnSameSlot = currentDraggableItem.itemSlot.Slot == itemSlot.Slot;
                    bool draggedIsWeaponOrShield = (currentDraggableItem.itemSlot.Slot == PossibleSlots.Weapon
                                        || currentDraggableItem.itemSlot.Slot == PossibleSlots.Shield);
                    bool targetIsWeaponOrShield = (itemSlot.Slot == PossibleSlots.Weapon || itemSlot.Slot == PossibleSlots.Shield);

                    if (hasOnSameSlot || (draggedIsWeaponOrShield && targetIsWeaponOrShield))
                    {
                        PlayerInventory.EquipItem(currentDraggableItem.itemSlot, itemSlot);

                    }
                }
            }

            // Cleared after every drop, so a later drop without a new press is ignored.
            currentDraggableItem = null;
        }

        /// <summary>
        /// Replaces the base handler: it ends the move and hides the popup, but leaves
        /// currentDraggableItem for OnDrop to clear.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            if (canvasGroup != null)
            {
                canvasGroup.blocksRaycasts = true;
            }
            isMoving = false;
            PopUpWindow.Hide();
            ActiveDraggableObject = null;

            if (!Moveable) return;
            // Snaps the slot back onto its anchors and restores its original draw order.
            rectTransform.anchoredPosition = Vector2.zero;
            selfCanvas.sortingOrder = normalSortingOrder;
        }
    }

    /// <summary>
    /// Icons for one slot type: one for empty, one for filled and one for highlighted.
    /// </summary>
    [System.Serializable]
    public class ItemTypeSlot
    {
        public PossibleSlots slots;
        public Sprite activeIcon;
        public Sprite inactiveIcon;
        public Sprite highlightIcon;
    }
}
