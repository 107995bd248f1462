/*
 * Offers the player a choice of items or a heal, and handles rerolling that offer. OnEnable fills
 * itemModels through GenerateItems when fewer than two are stored, then shows one slot per model.
 * Normal nodes draw from non-boss items and big nodes draw from boss rewards. The static flags
 * survive the screen closing, and lastItemModels keeps offers already shown so that a reroll
 * avoids them. Picking an item or the heal sets pickedItem, which makes OnDisable clear both lists
 * for the next offer.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Extensions;
using Assets.Scripts.Map;
using Assets.Scripts.Unit.Player;
using Assets.Scripts.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Items
{
    public class ItemRewardManager : MonoBehaviour
    {
        public static ItemRewardManager instance;
        public GameObject rerollBtn;
        public List<ItemModel> itemModels;
        public GameObject healButtonGameObject;
        public Button healButton;
        public List<ItemSlotObject> itemSlotObjects;
        public ItemSlotObject selectedItemSlotObject;
        public Sprite nonSelectedSprite;
        public Sprite selectedSprite;
        public TextMeshProUGUI titleTMP;
        public string firstFloorText;
        public string firstFloorTextEUA;
        public string normalText;
        public string normalTextEUA;

        public static bool pickedItem = false;
        public static bool rerolled = false;
        /// <summary>
        /// Floored room number of the last reroll, or -1 when there is none; LateUpdate compares it
        /// with the current room.
        /// </summary>
        public static int lastReroll = -1;

        /// <summary>
        /// Items offered before a reroll; both generators exclude them.
        /// </summary>
        private List<ItemModel> lastItemModels = new List<ItemModel>();

        void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            // Called with the floored room number before any items are drawn.
            PlayerManager.ResetAndSkipSeed(Mathf.FloorToInt(GameController.GetPlayer.Room));

            healButton.interactable = true;
            // With two or more stored models, such as after the screen was closed without picking,
            // the same items are shown again instead of new ones.
            if (instance.itemModels.Count < 2) GenerateItems();
            // Slot i shows model i, so itemModels must not hold more entries than itemSlotObjects.
            for (int i = 0; i < itemModels.Count; i++)
            {
                instance.itemSlotObjects[i].itemSlot.itemModel = itemModels[i];
                instance.itemSlotObjects[i].gameObject.SetActive(true);
            }

            // Rooms at or below zero get the first floor title; each title uses the PT_BR text, or
            // the EUA text for any other language.
            if (GameController.GetPlayer.Room <= 0)
            {
                titleTMP.text = PlayerSettingsController.language == Languages.PT_BR ? firstFloorText.ToUpper() : firstFloorTextEUA.ToUpper();
            }
            else
            {
                titleTMP.text = PlayerSettingsController.language == Languages.PT_BR ? normalText.ToUpper() : normalTextEUA.ToUpper();
            }

            // Clears the last reroll when the room, rounded up, is below 1.
            if (Mathf.CeilToInt(GameController.GetPlayer.Room) < 1) lastReroll = -1;

            Debug.Log("Rerolled: " + rerolled);
            Debug.Log("Last Rerolled: " + lastReroll);
        }

        void OnDisable()
        {
            for (int i = 0; i < itemSlotObjects.Count; i++)
            {
                instance.itemSlotObjects[i].gameObject.SetActive(false);
            }
            if (pickedItem)
            {
                itemModels.Clear();
                lastItemModels.Clear();
            }
        }

        void LateUpdate()
        {
            // Precedence groups this as (a reroll exists and is at most two rooms back) or the
            // active node is big. For example, a reroll at room 3 keeps the button hidden up to
            // room 5 but not in room 6. The flag is only ever set here; ResetReroll is what clears
            // it.
            if (lastReroll > -1 && (lastReroll == Mathf.FloorToInt(GameController.GetPlayer.Room) ||
                lastReroll >= Mathf.FloorToInt(GameController.GetPlayer.Room) - 2)
                || MapObject.i.ActiveNode.bigNode) rerolled = true;

            rerollBtn.SetActive(!rerolled);
        }

        /// <summary>
        /// Only one reward slot shows its confirm button and selected sprite at a time; the
        /// previous slot, if any, is reverted first.
        /// </summary>
        public static void SelectItemSlot(ItemSlotObject itemSlotObject)
        {
            SetSlotInactive(); //Set the previus ItemSlotObject to inactive
            instance.selectedItemSlotObject = itemSlotObject;
            SetSlotActive(); //Set the active ItemSlot to active
        }

        static void SetSlotActive()
        {
            instance.selectedItemSlotObject.ConfirmButton.SetActive(true);
            instance.selectedItemSlotObject.background.sprite = instance.selectedSprite;
        }
        static void SetSlotInactive()
        {
            if (instance.selectedItemSlotObject == null) return;
            instance.selectedItemSlotObject.ConfirmButton.SetActive(false);
            instance.selectedItemSlotObject.background.sprite = instance.nonSelectedSprite;
        }

        void GenerateItems()
        {
            if (MapObject.i.ActiveNode.bigNode)
            {
                BossItems();
                return;
            }
            NormalItems();
        }

        /// <summary>
        /// Adds one item per slot object. Each pass rebuilds the owned items and the items already
        /// chosen this round, then narrows the database. Items stay eligible while owned fewer
        /// times than limitCap: with limitCap 2, an item owned once stays eligible and one owned
        /// twice drops out. If the filters leave nothing, an unfiltered random item is used.
        /// </summary>
        void NormalItems()
        {
            healButtonGameObject.SetActive(true);
            List<ItemSlot> itemsAcquired = new List<ItemSlot>();
            List<ItemSlot> itemsPicked = new List<ItemSlot>();
            List<ItemSlot> emptySlots = new List<ItemSlot>();

            for (int i = 0; i < itemSlotObjects.Count; i++)
            {
                itemsAcquired.Clear();
                itemsPicked.Clear();
                itemsAcquired.AddRange(GameController.GetPlayerInventory().EquipedItems);
                itemsAcquired.AddRange(GameController.GetPlayerInventory().InBag);
                itemsPicked.AddRange(itemModels.Where(p => p != null).Select(p => new ItemSlot() { itemModel = p }));

                // Equipped slots with no item in them; used below to steer later picks toward
                // those slot types.
                emptySlots.AddRange(GameController.GetPlayerInventory().EquipedItems.Where(p => p.IsFull == false));

                // True when no owned item has BonusAttack above zero; in that case the heal button
                // is hidden and only weapons with BonusAttack are offered.
                bool needHealthRegen = itemsAcquired.Where(p => p.itemModel != null && p.itemModel.BonusAttack > 0).Count() <= 0;
                //Get Items where are bigger than the limit
                List<ItemModel> itemsLimit = ItemDatabase.GetAll().Where(p => itemsAcquired.Where(p2 => p2.itemModel == p).Count() < p.limitCap).ToList();
                //Remove Items picked and boss rewards
                List<ItemModel> itemsRemoved = itemsLimit.Where(p => itemsPicked.Select(p2 => p2.itemModel).Contains(p) == false
                                                                    && p.BossReward == false).ToList();
                //Get Not used items
                List<ItemModel> itemsRemovedLaterReroll = itemsRemoved.Where(p => lastItemModels.Contains(p) == false).ToList();
                //Filter By type if there's space in empty slots
                if (emptySlots.Count > 0 && i != 0)
                {
                    // Every pass after the first keeps only items whose slot type matches an empty
                    // equipped slot; the first pass stays unrestricted.
                    itemsRemovedLaterReroll = itemsRemovedLaterReroll.Where(p => emptySlots.Select(a => a.Slot).Contains(p.Slot)).ToList();
                }
                //ensure that has one boost for attack
                if (needHealthRegen)
                {
                    healButtonGameObject.SetActive(false);
                    itemsRemovedLaterReroll = itemsRemovedLaterReroll.Where(p => p.Slot == PossibleSlots.Weapon && p.BonusAttack > 0).ToList();
                }
                // Fallback for when the filters leave nothing; it is drawn from the whole database
                // without any of the filters above.
                ItemModel selectedItem = ItemDatabase.GetRandomElement();

                if (itemsRemovedLaterReroll.Count > 0) selectedItem = itemsRemovedLaterReroll.Random();

                itemModels.Add(selectedItem);
            }
        }

        /// <summary>
        /// Uses the same cap, repeat and earlier-offer filters as NormalItems, but keeps only boss
        /// rewards and skips the slot and weapon narrowing. Owned items are gathered once because
        /// they don't change during the loop.
        /// </summary>
        void BossItems()
        {
            healButtonGameObject.SetActive(false);
            List<ItemSlot> itemsAcquired = new List<ItemSlot>();
            List<ItemSlot> itemsPicked = new List<ItemSlot>();

            itemsAcquired.AddRange(GameController.GetPlayerInventory().EquipedItems);
            itemsAcquired.AddRange(GameController.GetPlayerInventory().InBag);

            for (int i = 0; i < itemSlotObjects.Count; i++)
            {
                itemsPicked.Clear();
                itemsPicked.AddRange(itemModels.Where(p => p != null).Select(p => new ItemSlot() { itemModel = p }));

                //Get Items where are bigger than the limit
                List<ItemModel> itemsLimit = ItemDatabase.GetAll().Where(p => itemsAcquired.Where(p2 => p2.itemModel == p).Count() < p.limitCap).ToList();
                //Remove Items picked and boss rewards
                List<ItemModel> itemsRemoved = itemsLimit.Where(p => itemsPicked.Select(p2 => p2.itemModel).Contains(p) == false
                                                                    && p.BossReward == true).ToList();
                //only get what wasn´t used
                List<ItemModel> itemsRemovedLaterReroll = itemsRemoved.Where(p => lastItemModels.Contains(p) == false).ToList();
                //select Item
                ItemModel selectedItem = ItemDatabase.GetRandomElement();

                if (itemsRemovedLaterReroll.Count > 0) selectedItem = itemsRemovedLaterReroll.Random();

                itemModels.Add(selectedItem);
            }
        }

        /// <summary>
        /// Copies the selected reward's model into a new bag slot, so selectedItemSlotObject must
        /// be set; the new slot's Slot field keeps its default. The method then switches to the
        /// screen named by safeString and on to Inventory.
        /// </summary>
        public void ConfirmButton()
        {
            pickedItem = true;
            healButton.interactable = false;
            GameController.GetPlayerInventory().InBag.Add(new ItemSlot() { itemModel = selectedItemSlotObject.itemSlot.itemModel });

            SetSlotInactive();

            ScreensController.ChangeScreen(ScreensController.i.safeString);
            ScreensController.ChangeScreen("Inventory");
        }
        public void ConfirmHealButton()
        {
            pickedItem = true;
            healButton.interactable = false;
            // Heals 40% of max HP rounded down; for example, MHP 55 adds 22.
            GameController.GetPlayerObject.unitView.HP += Mathf.FloorToInt(GameController.GetPlayerObject.unitView.MHP * .4f);

            SetSlotInactive();
            ScreensController.ChangeScreen(ScreensController.i.safeString);
        }

        public void Reroll()
        {
            // The current offers join lastItemModels so the regenerated offer avoids them.
            lastItemModels.AddRange(itemModels);
            // After a pick the list is kept, so OnEnable may show the same items again instead of
            // generating new ones.
            if (!pickedItem) itemModels.Clear();
            lastReroll = Mathf.FloorToInt(GameController.GetPlayer.Room);
            rerolled = true;
            // Reruns the enable setup; with the list cleared, it generates a fresh offer.
            OnEnable();
        }

        public void ResetReroll()
        {
            rerolled = false;
        }
    }
}
