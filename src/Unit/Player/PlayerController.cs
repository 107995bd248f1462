/*
 * Manages the player's run state and its save file. ResetPlayer rebuilds the runtime Player from
 * the class template chosen in PlayerManager for a fresh run. SaveData flattens the Player into a
 * PlayerData of plain names and numbers and writes it under one fixed key. LoadData reads that
 * file back, resolves each name through its database and refills the existing Player in place.
 * LoadedPlayer holds the most recent PlayerData that was saved or loaded.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.Items;
using Assets.Scripts.Unit.Enemy;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Unit.Player
{

    [Serializable]
    public class PlayerController
    {
        private const string PLAYER_KEY = "/player.dat";
        public static PlayerData LoadedPlayer;
        /// <summary>
        /// Resolves through GameController on every access, so static methods here always act on
        /// the controller that GameController currently holds.
        /// </summary>
        public static PlayerController i
        {
            get
            {
                return GameController.i.playerController;
            }
        }
        public PlayerModel Player;
        public PlayerModel PlayerTemplate;
        public PlayerObject PlayerGameObject;
        public EnemyGroupModel lastEnemyGroupModel;
        /// <summary>
        /// Attack is the total of bonus attack across the player's inventory, not the attack field
        /// copied from the template.
        /// </summary>
        public int GetPlayerAttack()
        {
            return PlayerInventory.GetAllBonusAttack(Player.Inventory);
        }


        /// <summary>
        /// Each collection is cleared before it is refilled, so calling this again on the same
        /// Player resets the run instead of adding to the old items, cards and statuses.
        /// </summary>
        public static void ResetPlayer(PlayerController playerController,int dificultLevel = 0)
        {
            var runtimePlayer = playerController.Player;
            var playerTemplate = playerController.PlayerTemplate = PlayerManager.instance.PlayerClassTemplate;

            runtimePlayer.Inventory.EquipedItems.Clear();
            runtimePlayer.Inventory.InBag.Clear();
            runtimePlayer.Deck.Clear();
            runtimePlayer.status.Clear();
            runtimePlayer.Inventory.itemCombos.Clear();
            runtimePlayer.critChance = playerTemplate.critChance;
            runtimePlayer.animatorController = playerTemplate.animatorController;
            runtimePlayer.Artwork = playerTemplate.Artwork;


            runtimePlayer.health = playerTemplate.health;
            runtimePlayer.maxHealth = playerTemplate.maxHealth;
            runtimePlayer.block = playerTemplate.block;
            runtimePlayer.attack = playerTemplate.attack;
            runtimePlayer.Room = 0;
            runtimePlayer.MonsterDefeated = 0;
            
            // The difficulty goes into PlayerManager before the PlayerManager stat-limit calls
            // below run.
            PlayerManager.instance.dificultLevel = dificultLevel;
            runtimePlayer.DificultLevel = dificultLevel;
            runtimePlayer.maxATAStats = playerTemplate.maxATAStats;
            runtimePlayer.maxDEFStats = playerTemplate.maxDEFStats;
            runtimePlayer.minStats = playerTemplate.minStats;

            // These results replace the template's stat limits that were copied just above.
            runtimePlayer.minStats = PlayerManager.PlayerMinStats();
            runtimePlayer.maxATAStats = PlayerManager.PlayerMaxATAStats();
            runtimePlayer.maxDEFStats = PlayerManager.PlayerMaxDEFStats();
            

            // Each slot is copied into a new ItemSlot, so equipping or unequipping during the run
            // changes the runtime slots and leaves the template's slots untouched.
            foreach (var itemSlot in playerTemplate.Inventory.EquipedItems)
            {
                runtimePlayer.Inventory.EquipedItems.Add(new ItemSlot() { itemModel = itemSlot.itemModel, Slot = itemSlot.Slot, space = itemSlot.space });
            }

            foreach (var itemSlot in playerTemplate.Inventory.InBag)
            {
                runtimePlayer.Inventory.InBag.Add(new ItemSlot() { itemModel = itemSlot.itemModel, Slot = itemSlot.Slot, space = itemSlot.space});
            }

            // The deck starts with the template's cards, and the basic deck is appended after
            // them.
            foreach (var cardModel in playerTemplate.Deck)
            {
                runtimePlayer.Deck.Add(cardModel);
            }


            runtimePlayer.Deck.AddRange(PlayerManager.PlayerBasicDeck());
            foreach (var status in playerTemplate.status)
            {
                runtimePlayer.status.Add(status);
            }

            // Reset passes false here, and LoadData passes true after restoring a save.
            PlayerInventory.NewCombination(false);


            TimeManager.NewTimer();
        }

        public static void SaveData(GameState battleState = GameState.PreStart)
        {
            // The PlayerData constructor reads className from PlayerTemplate, which ResetPlayer
            // assigns.
            var playerData = new PlayerData(i, TimeManager.gameDuration,TimeManager.gameRealStartTime, battleState,PlayerManager.randomSeed);
            LoadedPlayer = playerData;
            Debug.Log(playerData.randomSeed);
            SaveSystem.Save(playerData, PLAYER_KEY);
        }

        /// <summary>
        /// Restores a run onto the existing Player. Deck, status, equipment and bag are cleared and
        /// refilled. Any saved name with no match in its database makes First throw.
        /// </summary>
        public static void LoadData()
        {
            // The template-derived fields are not touched, apart from the animator and artwork,
            // which come from the saved class.
            var playerData = SaveSystem.Load<PlayerData>(PLAYER_KEY);
            LoadedPlayer = playerData;

            var playerClass = PlayerClassesDatabase.GetByName(playerData.className);
            i.Player.animatorController = playerClass.animatorController;
            i.Player.Artwork = playerClass.Artwork;

            // When no group name was saved, lastEnemyGroupModel keeps its current value. When a
            // name has no match, FirstOrDefault leaves it null.
            if(!string.IsNullOrEmpty(playerData.lastEnemyGroupName))
            {
                i.lastEnemyGroupModel = EnemyGroupDatabase.GetAll().FirstOrDefault(p => p.name == playerData.lastEnemyGroupName);
            }

            PlayerManager.instance.dificultLevel = playerData.dificultLevel;
            i.Player.DificultLevel = playerData.dificultLevel;
            i.Player.Deck.Clear();
            i.Player.status.Clear();
            // Equipped slots are emptied rather than removed, so the existing slot layout survives
            // and is then filled again.
            i.Player.Inventory.EquipedItems.ForEach(p => p.itemModel = null);
            i.Player.Inventory.InBag.Clear();
            var equipedItems = playerData.EquipedItems.Select(p => ItemDatabase.GetAll().First(q => q.Name == p)).ToList();

            var inBagItems = playerData.InBag.Select(p => ItemDatabase.GetAll().First(q => q.Name == p)).ToList();
            var deckEntries = playerData.Deck.Select(p => CardDatabase.GetAll().First(q => q.Name == p)).ToList();
            var statusEntries = playerData.Status.Select(p => UnitStatusDatabase.GetAll().First(q => q.Name == p)).ToList();

            // Each item goes into the first non-full slot of its own type. A weapon or shield with
            // no free slot of its type can fall back to the other hand slot.
            foreach (var item in equipedItems)
            {
                var itemSlot = new ItemSlot();
                if (i.Player.Inventory.EquipedItems.Any(p => p.Slot == item.Slot && !p.IsFull))
                {
                    itemSlot = i.Player.Inventory.EquipedItems.First(p => p.Slot == item.Slot && !p.IsFull);
                }
                else if (item.Slot == PossibleSlots.Weapon | item.Slot == PossibleSlots.Shield)
                {
                    itemSlot = i.Player.Inventory.EquipedItems.OrderBy(p => p.Slot == item.Slot).First(p => p.Slot == PossibleSlots.Weapon | p.Slot == PossibleSlots.Shield && !p.IsFull);
                }
               
                itemSlot.itemModel = item;
            }

            foreach (var item in inBagItems)
            {
                // Bag items get new slots that carry only the item, with no Slot or space value.
                i.Player.Inventory.InBag.Add(new ItemSlot() { itemModel = item });
            }

            foreach (var card in deckEntries)
            {
                i.Player.Deck.Add(card);
            }

            foreach (var status in statusEntries)
            {
                i.Player.status.Add(status);
            }

            i.Player.Room = playerData.Room;
            i.Player.MonsterDefeated = playerData.monsterDefeated;
            // HP is restored onto the scene object's view, which is also where the constructor of
            // PlayerData read it from.
            i.PlayerGameObject.unitView.HP = playerData.playerHP;

            i.Player.minStats = PlayerManager.PlayerMinStats();
            i.Player.maxATAStats = PlayerManager.PlayerMaxATAStats();
            i.Player.maxDEFStats = PlayerManager.PlayerMaxDEFStats();
            i.Player.critChance = playerData.playerCritChance;

            PlayerInventory.NewCombination(true);


            // Room is a float, and its floor is passed as an int. For example, a Room of 3.5 gives
            // 3.
            PlayerManager.SetSeed(playerData.randomSeed, (int)Math.Floor(i.Player.Room));
            TimeManager.LoadTimer(playerData.GameDuration);
        }

        public static PlayerData LoadPlayerData()
        {
            return SaveSystem.Load<PlayerData>(PLAYER_KEY);
        }

        public static bool HasSave()
        {
            return SaveSystem.SaveExists(PLAYER_KEY);
        }

        public static void DeleteSave()
        {
            LoadedPlayer = null;
            SaveSystem.DeleteFile(PLAYER_KEY);
        }
    }

    /// <summary>
    /// A serializable snapshot that stores content as name strings. LoadData maps those names back
    /// to database entries by matching them exactly.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public string className;
        public float Room;
        public int monsterDefeated;
        public int dificultLevel;

        public int randomSeed;

        public int playerATA;
        public int playerDEF;
        public int playerHP;
        public int playerMHP;
        public float playerCritChance;
        public string lastEnemyGroupName;

        public List<string> EquipedItems = new List<string>();
        public List<string> InBag = new List<string>();
        public List<string> Deck = new List<string>();
        public List<string> Status = new List<string>();
        public TimeSpan GameDuration;
        public DateTime startedAt;
        public GameState currentState;

        public PlayerData (PlayerController playerController,TimeSpan gameDuration, DateTime startedAt, GameState currentState, int randomSeed)
        {
            // Empty slots are skipped, so only occupied slots are saved. LoadData then places the
            // items again by their own Slot type, not by their original positions.
            EquipedItems = playerController.Player.Inventory.EquipedItems.Where(p => p.itemModel != null).Select(p => p.itemModel.Name).ToList();
            InBag = playerController.Player.Inventory.InBag.Where(p => p.itemModel != null).Select(p => p.itemModel.Name).ToList();
            Deck = playerController.Player.Deck.Select(p => p.Name).ToList();
            Status = playerController.Player.status.Select(p => p.Name).ToList();
            GameDuration = gameDuration;
            Room = playerController.Player.Room;
            // When there is no last enemy group, lastEnemyGroupName stays null, and LoadData skips
            // restoring it.
            if (playerController.lastEnemyGroupModel != null)
            {
                lastEnemyGroupName = playerController.lastEnemyGroupModel.name;
            }
            className = playerController.PlayerTemplate.name;
            playerCritChance = playerController.Player.critChance;
            playerHP = playerController.PlayerGameObject.unitView.HP;
            this.startedAt = startedAt;
            monsterDefeated = playerController.Player.MonsterDefeated;
            this.currentState = currentState;
            this.dificultLevel = playerController.Player.DificultLevel;
            this.randomSeed = randomSeed;
        }
    }
}
