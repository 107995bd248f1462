/*
 * Holds the player's equipped slots, bag slots and active item combos, and carries each equipment
 * change into the deck, the player's status list and the player's current HP. The methods are
 * static and act on the inventory returned by GameController rather than on an instance. EquipItem
 * and UnequipItem move models between an equipped slot and the bag and add or undo the item's
 * cards, statuses and bonus health. Each then calls NewCombination, which diffs the stored combos
 * against ItemCombosDatabase and applies the same kinds of changes for combos. The GetAllBonus
 * methods add equipped item bonuses to combo bonuses to give stat totals.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.Unit.Player
{
    [Serializable]
    public class PlayerInventory
    {
        [Header("Equipados")]
        public List<ItemSlot> EquipedItems;

        [Header("Na bolsa")]
        public List<ItemSlot> InBag;

        [Header("Combinações")]
        public List<ItemCombos> itemCombos = new List<ItemCombos>();

        /// <summary>
        /// Static, so the lock is shared rather than kept per inventory; EquipItem, SwitchEquipItem
        /// and UnequipItem return at once while it is true.
        /// </summary>
        public static bool LockedInventory = false;

        public static PlayerInventory GetPlayerInventory()
        {
            return GameController.GetPlayerInventory();
        }

        /// <summary>
        /// Builds a fresh list of the equipped slots that hold an item, in EquipedItems order; the
        /// bonus getters below sum over it.
        /// </summary>
        public static IEnumerable<ItemSlot> GetEquipedSlots(PlayerInventory inventory)
        {
            var slots = new List<ItemSlot>();
            
            slots.AddRange(inventory.EquipedItems.Where(p => p.IsFull));

            return slots;
        }

        /// <summary>
        /// Only EquipedItems is searched, so this yields empty equipment slots and never bag
        /// entries.
        /// </summary>
        public static IEnumerable<ItemSlot> GetUnequipedSlots(PlayerInventory inventory)
        {
            var slots = new List<ItemSlot>();

            slots.AddRange(inventory.EquipedItems.Where(p => p.IsFull == false));

            return slots;
        }

        /// <summary>
        /// Copies every equipped slot, full or empty; bag entries are not included.
        /// </summary>
        public static IEnumerable<ItemSlot> GetAllSlots(PlayerInventory inventory)
        {
            var slots = new List<ItemSlot>();

            slots.AddRange(inventory.EquipedItems);
        
            return slots;
        }

        /// <summary>
        /// Recomputes combos from the equipped models and compares them with the stored list.
        /// Example: stored {A,B} and current {B,C} give removed {A} and new {C}, while B is left
        /// alone. With isLoaded true, the stored list is still updated and removed combos still
        /// lose their cards and statuses, but new combos get no cards, statuses or HP.
        /// </summary>
        public static async void NewCombination(bool isLoaded = false)
        {
            var inventory = GameController.GetPlayerInventory();

            // Empty equipped slots contribute null models to this list.
            var itemModels = inventory.EquipedItems.Select(p => p.itemModel).ToList();

            var combos = ItemCombosDatabase.GetCurrentCombos(itemModels);

            var combosRemovidos = new List<ItemCombos>();
            combosRemovidos.AddRange(inventory.itemCombos.Where(p => combos.Contains(p) == false).ToList());

            var combosNovos = new List<ItemCombos>();
            combosNovos.AddRange(combos.Where(p => inventory.itemCombos.Contains(p) == false).ToList());

            if (combosRemovidos.Where(p => p.cards.Count > 0).Count() > 0)
            {
                // One card array is passed per removed combo, including empty arrays from combos
                // without cards.
                DeckController.RemoveFromDeck(combosRemovidos.Select(p => p.cards.ToArray()).ToArray());
            }

            if (combosRemovidos.Where(p => p.statuses.Count > 0).Count() > 0)
            {
                foreach (var statusList in combosRemovidos.Select(p => p.statuses))
                {
                    foreach (var status in statusList)
                    {
                        // List.Remove drops one matching entry per call, so a status granted by
                        // both this combo and an item stays once in the list.
                        GameController.GetPlayer.status.Remove(status);
                    }
                }
            }

            // The stored list is updated before the isLoaded return, so a loaded inventory still
            // ends with the current combos.
            inventory.itemCombos.RemoveAll(p => combosRemovidos.Contains(p));

            inventory.itemCombos.AddRange(combosNovos);

            if (isLoaded)
            {
                return;
            }

            if (combosNovos.Where(p => p.cards.Count > 0).Count() > 0)
            {
                DeckController.AddToDeck(combosNovos.Select(p => p.cards.ToArray()).ToArray());
            }

            if (combosNovos.Where(p => p.statuses.Count > 0).Count() > 0)
            {
                foreach (var statusList in combosNovos.Where(p => p.statuses.Count > 0).Select(p => p.statuses))
                {
                    GameController.GetPlayer.status.AddRange(statusList);
                }
            }

            // The HP change runs after the yield, so the caller has resumed by then, since this
            // async void method is not awaited.
            await Task.Yield();

            var playerView = GameController.GetPlayerObject.unitView;

            // Each step is clamped to at least 1. Example: HP 5, new combos +10, removed combos 20
            // gives 15, then max(1, -5) = 1.
            playerView.HP = Mathf.Max(1, playerView.HP + combosNovos.Select(p => p.Hp).Sum());
            playerView.HP = Mathf.Max(1, playerView.HP - combosRemovidos.Select(p => p.Hp).Sum());
        }

        /// <summary>
        /// Puts newItem's model into the equipped slot itemSlot, unequipping whatever the slot held
        /// first, then adds the new model's cards, statuses and bonus health and recombines.
        /// </summary>
        public static async void EquipItem(ItemSlot newItem, ItemSlot itemSlot)
        {
            if (LockedInventory) return;

            // The copy keeps the model to equip, because the matching bag entry's itemModel is
            // overwritten below and newItem may be that entry.
            var newItemSlot = new ItemSlot()
            {
                Slot = newItem.Slot,
                itemModel = newItem.itemModel,
                space = newItem.space,
            };

            var inventory = GameController.GetPlayerInventory();

            // itemSlot must be an element of EquipedItems itself, since the match is by ==.
            var oldItem = inventory.EquipedItems.FirstOrDefault(p => p == itemSlot);

            // UnequipItem moves the old model into the bag and nulls oldItem.itemModel before this
            // method goes on.
            if (oldItem.IsFull)
            {
                UnequipItem(oldItem);
            }

            if (newItemSlot.itemModel.Cards.Count > 0)
            {
                DeckController.AddToDeck(newItemSlot.itemModel.Cards.ToArray());
            }

            if (newItemSlot.itemModel.Status.Count > 0)
            {
                GameController.GetPlayer.status.AddRange(newItemSlot.itemModel.Status);
            }

            // The new model must be in the bag, since First throws when no entry matches.
            var bagItemSlot = inventory.InBag.Where(p => p.itemModel == newItemSlot.itemModel).First();

            if (bagItemSlot != null)
            {
                // After a full slot was unequipped, oldItem.itemModel is null here, so this entry
                // becomes empty, gets Slot None and is dropped by the RemoveAll below.
                bagItemSlot.itemModel = oldItem.itemModel;

                if (bagItemSlot.itemModel == null)
                {
                    bagItemSlot.Slot = PossibleSlots.None;
                }
                else
                {
                    bagItemSlot.Slot = bagItemSlot.itemModel.Slot;
                }
            }

            // Removes every empty bag entry, including the one emptied above.
            inventory.InBag.RemoveAll(p => p.IsFull == false);

            oldItem.itemModel = newItemSlot.itemModel;



            await Task.Yield();

            // Example: HP 8 and BonusHealth -10 give max(1, -2) = 1.
            GameController.GetPlayerObject.unitView.HP = Mathf.Max(1, GameController.GetPlayerObject.unitView.HP + newItemSlot.itemModel.BonusHealth);

            NewCombination();
        }

        /// <summary>
        /// Swaps the models of two equipped slots; the deck, statuses, HP and combos are not
        /// changed.
        /// </summary>
        public static void SwitchEquipItem(ItemSlot firstItem, ItemSlot secondItem)
        {
            if (LockedInventory) return;

            // Both copies are taken first, because oldFirstItem is firstItem itself; without them
            // the second assignment would read the already-replaced model and both slots would end
            // up holding the same model.
            var newFirstItem = new ItemSlot()
            {
                Slot = firstItem.Slot,
                itemModel = firstItem.itemModel,
                space = firstItem.space,
            };

            var newSecondItem = new ItemSlot()
            {
                Slot = secondItem.Slot,
                itemModel = secondItem.itemModel,
                space = secondItem.space,
            };

            var inventory = GameController.GetPlayerInventory();

            var oldFirstItem = inventory.EquipedItems.FirstOrDefault(p => p == firstItem);
            var oldSecondItem = inventory.EquipedItems.FirstOrDefault(p => p == secondItem);

            oldFirstItem.itemModel = newSecondItem.itemModel;
            oldSecondItem.itemModel = newFirstItem.itemModel;
        }

        /// <summary>
        /// Undoes the equipped item's cards, statuses and bonus health, moves a copy of it into the
        /// bag, empties the slot and recombines.
        /// </summary>
        public static void UnequipItem(ItemSlot itemSlot)
        {
            if (LockedInventory) return;

            var inventory = GameController.GetPlayerInventory();

            var oldItem = inventory.EquipedItems.Where(p => p == itemSlot).First();

            if (itemSlot.itemModel.Cards.Count > 0)
            {
                DeckController.RemoveFromDeck(itemSlot.itemModel.Cards.ToArray());
            }

            if (itemSlot.itemModel.Status.Count > 0)
            {
                foreach (var status in itemSlot.itemModel.Status)
                {
                    GameController.GetPlayer.status.Remove(status);
                }
            }

            // Example: HP 12 with BonusHealth 15 gives max(1, -3) = 1.
            GameController.GetPlayerObject.unitView.HP = Mathf.Max(1, GameController.GetPlayerObject.unitView.HP - itemSlot.itemModel.BonusHealth);

            // Must run before the model is nulled, since AddItemToBag copies the model and reads
            // its Slot.
            AddItemToBag(oldItem);
            oldItem.itemModel = null;

            NewCombination();
        }

        /// <summary>
        /// Adds a new bag entry rather than the given slot; the slot type comes from the model, not
        /// from the source slot.
        /// </summary>
        public static void AddItemToBag(ItemSlot itemSlot)
        {
            var inventory = GameController.GetPlayerInventory();
            inventory.InBag.Add(new ItemSlot()
            {
                itemModel = itemSlot.itemModel,
                Slot = itemSlot.itemModel.Slot,
                space = itemSlot.space
            });
        }

        /// <summary>
        /// The slot's space is left at its default here.
        /// </summary>
        public static void AddItemToBag(ItemModel itemModel)
        {
            var inventory = GameController.GetPlayerInventory();
            inventory.InBag.Add(new ItemSlot()
            {
                itemModel = itemModel,
                Slot = itemModel.Slot
            });
        }

        public static int GetAllBonusAttack(PlayerInventory inventory)
        {
            // Example: equipped items with attack 3 and 2 plus one combo with Ata 4 give 9.
            return GetEquipedSlots(inventory).Select(p => p.itemModel.BonusAttack).Sum() + inventory.itemCombos.Select(p => p.Ata).Sum();
        }

        public static int GetAllBonusDefense(PlayerInventory inventory)
        {
            return GetEquipedSlots(inventory).Select(p => p.itemModel.BonusDefense).Sum() + inventory.itemCombos.Select(p => p.Def).Sum();
        }

        public static int GetAllBonusHealth(PlayerInventory inventory)
        {
            return GetEquipedSlots(inventory).Select(p => p.itemModel.BonusHealth).Sum() + inventory.itemCombos.Select(p => p.Hp).Sum();
        }

        public static float GetAllBonusCritChance(PlayerInventory inventory)
        {
            return GetEquipedSlots(inventory).Select(p => p.itemModel.BonusCritChance).Sum() + inventory.itemCombos.Select(p => p.CritChance).Sum();
        }
    }
}
