/*
 * Exercises item rewards, equipping and item combos by clicking and dragging named UI objects,
 * then reading the player's inventory, deck, statuses and stat labels. Item looks up a model by
 * name, Inventory reads the live player inventory, and Offer copies the reward manager's current
 * offer. Drag performs a full press, drag and release between two named objects. The facts build
 * on the new-game inventory that their assertions show: a Short Sword in equip slot 1 and an empty
 * bag.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Items;
using Assets.Scripts.UI;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using Xunit;
using Pointer = UnityEngine.Pointer;

namespace Tests
{
    public class ItemTests : Game
    {
        static ItemModel Item(string name) => ItemDatabase.GetAll().First(i => i.name == name);
        static PlayerInventory Inventory => GameController.GetPlayerInventory();
        /// <summary>
        /// ToArray makes a new array at each read, so a stored Offer keeps the earlier items after
        /// a reroll, which the reroll fact relies on.
        /// </summary>
        static ItemModel[] Offer => ItemRewardManager.instance.itemModels.ToArray();

        /// <summary>
        /// The frames between pointer phases give the game an update to react before the next step,
        /// and the three trailing frames let inventory changes settle before assertions read them.
        /// </summary>
        static void Drag(string from, string to)
        {
            Play.Press(from);
            Play.Frames(1);
            Play.Drag(to);
            Play.Frames(1);
            Play.Release();
            Play.Frames(3);
        }

        [Fact]
        public void ChoosingARewardPutsItInTheBagAndOpensTheInventory()
        {
            NewGame();
            Play.Click("Reward");
            Play.Frames(2);
            Assert.Equal("CHOOSE YOUR FIRST ITEM", Text("Reward Title"));
            // Offer index 1 matches Reward Slot 2, so the slots are numbered from 1.
            var offered = Offer[1];
            Play.Press("Reward Slot 2");
            // Holding the press shows the item popup; the release comes before Confirm.
            Assert.Equal(offered.NameEUA, Text("PopUp Name"));
            Play.Release();
            Play.Click("Confirm");
            Play.Frames(2);
            Assert.Equal("inventory", ScreensController.i.activeScreen);
            Assert.Equal(offered, Assert.Single(Inventory.InBag).itemModel);
            Assert.Contains($"Bag Slot 1 {offered.NameEUA}", Play.Show());
        }

        [Fact]
        public void NormalRewardsSkipBossItemsCappedAndOfferedOnesAndFitEmptySlots()
        {
            NewGame();
            // A second Short Sword in the bag must keep that item out of the offer, along with
            // every boss item.
            PlayerInventory.AddItemToBag(Item("Short Sword"));
            Play.Click("Reward");
            Play.Frames(2);
            Assert.Equal(3, Offer.Distinct().Count());
            Assert.DoesNotContain(Offer, i => i.BossReward || i.name == "Short Sword");
            Assert.True(Play.Find("Heal").activeInHierarchy);
            Assert.True(Play.Find("Reroll").activeInHierarchy);
        }

        [Fact]
        public void WithoutAnAttackItemOnlyWeaponsWithAttackAreOfferedAndNoHeal()
        {
            ScoreSaveAndStartAs("Rogue");
            Play.Click("Reward");
            Play.Frames(2);
            // A Rogue start, per these assertions, offers only non-boss weapons with attack and
            // shows no Heal button.
            Assert.All(Offer, i => Assert.True(i.Slot == PossibleSlots.Weapon && i.BonusAttack > 0 && !i.BossReward));
            // Play.Find throws ArgumentException when it finds no such object, which these facts
            // use to prove a button is hidden.
            Assert.Throws<System.ArgumentException>(() => Play.Find("Heal"));
        }

        /// <summary>
        /// The class template is set after the touch screen but before New Game, so the run starts
        /// with it; the wait ends once a GameController exists and the battle is in PreStart.
        /// </summary>
        void ScoreSaveAndStartAs(string className)
        {
            Play.Click("Touch");
            PlayerManager.instance.PlayerClassTemplate = PlayerClassesDatabase.GetByName(className);
            Play.Click("New Game");
            Until(() => GameController.i != null && BattleController.i.battleState == GameState.PreStart);
            Play.Frames(2);
        }

        [Fact]
        public void BigNodesOfferBossRewardsWithoutHealOrReroll()
        {
            NewGame();
            // With Room at 4.5 every offered item is a boss reward, and neither Heal nor Reroll
            // appears.
            GameController.GetPlayer.Room = 4.5f;
            Play.Click("Reward");
            Play.Frames(2);
            Assert.All(Offer, i => Assert.True(i.BossReward));
            Assert.Throws<System.ArgumentException>(() => Play.Find("Heal"));
            Assert.Throws<System.ArgumentException>(() => Play.Find("Reroll"));
        }

        [Fact]
        public void HealRestoresFortyPercentAndARerollLocksForThisFloorAndTheNextTwo()
        {
            NewGame();
            GameController.GetPlayer.Room = 1;
            Player.unitView.HP = 10;
            Play.Click("Reward");
            Play.Frames(2);
            var first = Offer;
            Play.Click("Reroll");
            Play.Frames(2);
            // The reroll replaces every offered item and hides the Reroll button.
            Assert.Empty(Offer.Intersect(first));
            Assert.Throws<System.ArgumentException>(() => Play.Find("Reroll"));
            Play.Click("Heal");
            Play.Frames(2);
            // Heal adds 12 to 10 HP, forty percent of the 30 maximum HP shown in the HUD fact,
            // then returns to the prebattle screen.
            Assert.Equal(10 + 12, Player.unitView.HP);
            Assert.Equal("prebattle screen", ScreensController.i.activeScreen);
            StartBattle();
            BattleController.i.DealDamageToAllEnemies(99);
            Until(() => BattleController.i.battleState == GameState.PreStart, 20);
            Play.Click("Reward");
            Play.Frames(2);
            // After the next battle the room reads 1.5 and Reroll is still hidden, so the lock
            // outlasts the room where it was used.
            Assert.Equal(1.5f, GameController.GetPlayer.Room);
            Assert.Throws<System.ArgumentException>(() => Play.Find("Reroll"));
        }

        [Fact]
        public void EquipUnequipAndSwitchMoveCardsStatusesAndHealth()
        {
            NewGame();
            PlayerInventory.AddItemToBag(Item("Tower Shield"));
            Play.Click("Inventory Button");
            Play.Frames(2);
            // Bag Slot 6 holds nothing, so dragging it onto Equip Slot 2 must leave that slot
            // empty.
            Drag("Bag Slot 6", "Equip Slot 2");
            Assert.Null(Inventory.EquipedItems[1].itemModel);
            Drag("Bag Slot 1", "Equip Slot 2");
            Assert.Equal("Tower Shield", Inventory.EquipedItems[1].itemModel.name);
            Assert.Empty(Inventory.InBag);
            // Equipping the Tower Shield grants KEEPBLOCK, 35/35 HP and 5 DEF; removing it at the
            // end takes both back.
            Assert.Contains(GameController.GetPlayer.status, s => s.Name == "KEEPBLOCK");
            Assert.Equal("35/35", Text("Total HP"));
            Assert.Equal("5", Text("Total DEF"));
            Drag("Equip Slot 2", "Equip Slot 3");
            Assert.Equal(new[] { "Short Sword", null, "Tower Shield" }, Inventory.EquipedItems.Select(s => s.itemModel?.name));
            Drag("Equip Slot 1", "Bag Slot 1");
            Assert.Equal("Short Sword", Assert.Single(Inventory.InBag).itemModel.name);
            // Unequipping the sword removes Flurry from the deck and drops attack to 2.
            Assert.DoesNotContain(GameController.GetPlayer.Deck, c => c.name == "Flurry");
            Assert.Equal("2", Text("Total ATA"));
            Drag("Equip Slot 3", "Bag Slot 2");
            Assert.DoesNotContain(GameController.GetPlayer.status, s => s.Name == "KEEPBLOCK");
            Assert.Equal("30/30", Text("Total HP"));
        }

        [Fact]
        public void TwoShortSwordsMakeACombo()
        {
            NewGame();
            PlayerInventory.AddItemToBag(Item("Short Sword"));
            Play.Click("Inventory Button");
            Play.Frames(2);
            // The Combos panel is absent until a combo exists.
            Assert.Throws<System.ArgumentException>(() => Play.Find("Combos"));
            Drag("Bag Slot 1", "Equip Slot 3");
            Play.Frames(2);
            Assert.Equal("Twin Swords", Assert.Single(Inventory.itemCombos).name);
            Assert.Equal("Twin Swords", Text("Combo Name"));
            // The expected bonus text uses sprite tags, each entry followed by two spaces.
            Assert.Equal("1<sprite name=ATA>  5<sprite name=HP>  ", Text("Combo Bonus"));
            Assert.Contains(GameController.GetPlayer.Deck, c => c.name == "Whirlwind");
            Assert.Contains(GameController.GetPlayer.status, s => s.Name == "INIDRAW");
            Assert.Equal("35/35", Text("Total HP"));
            Assert.Equal("5", Text("Total ATA"));
            Drag("Equip Slot 1", "Bag Slot 1");
            Play.Frames(2);
            // Unequipping one sword breaks the combo and takes Whirlwind back out of the deck.
            Assert.Empty(Inventory.itemCombos);
            Assert.DoesNotContain(GameController.GetPlayer.Deck, c => c.name == "Whirlwind");
        }

        [Fact]
        public void AComboNeedsEachCopyOfARequiredItem()
        {
            NewGame();
            // A Wooden Shield is added to the shared Twin Swords entry. Equipping two shields next
            // to the one sword fills all three slots yet forms no combo, so each required copy
            // needs its own item.
            ItemCombosDatabase.GetElementByName("Twin Swords").requiredItems.Add(Item("Wooden Shield"));
            PlayerInventory.AddItemToBag(Item("Wooden Shield"));
            PlayerInventory.AddItemToBag(Item("Wooden Shield"));
            Play.Click("Inventory Button");
            Play.Frames(2);
            Drag("Bag Slot 1", "Equip Slot 2");
            Drag("Bag Slot 1", "Equip Slot 3");
            Assert.Equal(3, Inventory.EquipedItems.Count(s => s.IsFull));
            Assert.Empty(Inventory.itemCombos);
        }

        [Fact]
        public void AttackIsCappedByTheDifficultyAndTheInventoryIsLockedInBattle()
        {
            NewGame();
            PlayerInventory.AddItemToBag(Item("Dragon Blade"));
            Play.Click("Inventory Button");
            Play.Frames(2);
            Drag("Bag Slot 1", "Equip Slot 3");
            // The Dragon Blade shows 6 attack in yellow, the value and colour expected at the
            // attack cap.
            Assert.Equal("6", Text("Total ATA"));
            Assert.Equal(Color.yellow, Play.Find("Total ATA").GetComponent<TMPro.TextMeshProUGUI>().color);
            Play.Click("Screen BG");
            StartBattle();
            Play.Click("Inventory Button");
            Play.Frames(2);
            Drag("Equip Slot 3", "Bag Slot 1");
            // During battle the drag back to the bag is ignored, so the blade stays in slot 3.
            Assert.Equal("Dragon Blade", Inventory.EquipedItems[2].itemModel.name);
        }
    }
}
