/*
 * Runs the turn-based battle loop as a state machine: ChangeBattleState stores the new GameState
 * and LoadBattleState sends it to the matching handler, each of which ends by requesting the next
 * state. StartBattle picks an enemy group, spawns and lines up its enemies, and then hands control
 * to PlayerTurn. EndPlayerTurn passes control to EnemyTurn, which runs EnemyAction for each living
 * enemy from left to right and then returns to PlayerTurn. EnemyDied shrinks the shared Enemies
 * list and moves to WinBattle once it is empty. Win advances the room counter and either returns
 * to PreStart or ends the run.
 */
using Assets.Scripts.BattleArea;
using Assets.Scripts.Cards;
using Assets.Scripts.Extensions;
using Assets.Scripts.Hand;
using Assets.Scripts.Items;
using Assets.Scripts.Map;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using Assets.Scripts.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers
{
    public class BattleController : MonoBehaviour
    {
        public static BattleController i
        {
            get
            {
                // Gives static access to the one instance that GameController holds, so every
                // static member below works on that instance's fields.
                return GameController.i.battleController;
            }
        }

        [Header("Estado do game")]
        public GameState battleState = GameState.None;

        [Header("Constantes de espera")]
        public int hideDamageDuration = 20;
        public float delayBetweenEnemiesInSeconds = 1;

        [Header("Inimigos")]
        public List<EnemyObject> Enemies;
        public EnemyGroupModel EnemyGroup;
        public float DistanceBetweenEnemyPosition;

        public static int IncomingDamageFromEnemies
        {
            get
            {
                // Reports no incoming damage outside the player's turn. For living enemies with
                // ATA 3 hitting twice and ATA 5 hitting once, the total is 3*2 + 5*1 = 11.
                if (i.battleState != GameState.PlayerTurn)
                    return 0;
                return i.Enemies.Where(p => p != null && p.unitView.HP > 0).Select(p => p.unitView.ATA * p.enemyModel.MultiAttack).Sum();
            }
        }

        [Header("Player")]
        public PlayerObject Player;
        public Button endTurnButton;

        [Header("UI Da batalha")]
        public BattleAreaObject BattleArea;
        public RectTransform GroupToHideOutOfBattle;
        public Vector2 GroupHidePosition;
        public Vector2 GroupOnScreenPosition;
        public Vector3 FirstEnemyPosition;
        public float MovementDuration = 5;

        public static int turnInBattle;
        public static bool inBattle;

        void Start()
        {
            // A loaded save resumes in its stored state; a new run begins before the first battle.
            if (PlayerController.LoadedPlayer != null)
            {
                ChangeBattleState(PlayerController.LoadedPlayer.currentState);
                return;
            }

            ChangeBattleState(GameState.PreStart);
        }

        public static bool EnemyIsInBattle(EnemyObject enemyObject)
        {
            return i.Enemies.Contains(enemyObject);
        }

        public static void EnemyDied(EnemyObject enemyObject)
        {
            int bonusATA = 0;
            int bonusDEF = 0;
            // Bonuses are carried over only when the model asks for it, and only to the enemy
            // spawned on death.
            if (enemyObject.enemyModel.PassBonusesOnDeath)
            {
                bonusATA = enemyObject.unitView.BonusATA;
                bonusDEF = enemyObject.unitView.BonusDEF;
            }
            // The replacement is added to Enemies before the dead enemy is removed, so the count
            // below does not reach zero and the battle goes on.
            if (enemyObject.enemyModel.spawnOnDeath != null)
                i.SpawnEnemy(enemyObject.enemyModel.spawnOnDeath, enemyObject, true, bonusATA, bonusDEF);

            i.Enemies.Remove(enemyObject);
            GameController.GetPlayer.MonsterDefeated++;
            if (i.Enemies.Count() < 1)
                ChangeBattleState(GameState.WinBattle);
        }

        public static void ChangeBattleState(GameState newState)
        {
            // Once the battle is won or lost, no other state is accepted, and repeating the
            // current state does nothing. PreStart gets past both checks, so it can always reset
            // the loop, even when it is already the current state.
            if ((i.battleState == GameState.WinBattle || i.battleState == GameState.Lose || i.battleState == newState) && newState != GameState.PreStart) 
                return;

            // The hand is shown only during the player's turn.
            if (newState != GameState.PlayerTurn)
            {
                HandController.HandVisibility(false);
            }
            i.battleState = newState;
            i.LoadBattleState();
        }

        private void LoadBattleState()
        {
            switch (battleState)
            {
                case GameState.StartBattle:
                    StartBattle();
                    break;
                case GameState.PlayerTurn:
                    PlayerTurn();
                    break;
                case GameState.EnemyTurn:
                    EnemyTurn();
                    break;
                case GameState.WinBattle:
                    Win();
                    break;
                case GameState.Lose:
                    Lose();
                    break;
                case GameState.PreStart:
                    PreBattle();
                    break;
            }
        }

        // Battle
        public async void StartBattle()
        {
            PlayerInventory.LockedInventory = true;
            CardController.ResetCardsUsedInBattle();
            PlayerHud.ShowHud(GroupHidePosition);
            // Rounds up the half step that Win adds, so a room value of 3.5 becomes 4 before the
            // seed is reset from it.
            GameController.GetPlayer.Room = Mathf.CeilToInt(GameController.GetPlayer.Room);
            PlayerManager.ResetAndSkipSeed((int)GameController.GetPlayer.Room);
            DeckController.StartDrawPile();

            AudioManager.PlayBgm(MapObject.i.ActiveNode.bigNode ? "Boss" : "Battle");
            inBattle = true;
            turnInBattle = 0;
            GameController.GetPlayerObject.LoadPlayerAssets();
            // Resets the seed from the room number again after the assets load, before the enemy
            // group is chosen.
            PlayerManager.ResetAndSkipSeed((int)GameController.GetPlayer.Room);

            do
            {
                // Draws again until the group differs from the previous battle's group, so the
                // same group never appears twice in a row.
                EnemyGroup = EnemyGroupDatabase.GetRandomElementByLevel();
            } 
            while (PlayerController.i.lastEnemyGroupModel == EnemyGroup);

            PlayerController.i.lastEnemyGroupModel = EnemyGroup;
            List<EnemyModel> enemies = EnemyGroup.enemies;
            for (int i = 0; i < enemies.Count; i++)
            {
                // Each enemy after the first is placed relative to the one spawned just before it,
                // building the line leftward from FirstEnemyPosition.
                SpawnEnemy(enemies[i], i == 0 ? null : Enemies[i - 1]);
            }

            // Zeroes HP of any enemy past the group's own, from enemies.Count to the end of the
            // list.
            for (int i = enemies.Count; i < Enemies.Count; i++)
            {
                Enemies[i].unitView.HP = 0;
            }

            // The group slides in and the turn starts only after the run animation has finished.
            await GameController.GetPlayerObject.ChangeAnim("Run");

            SetGroupPosition(true);
            ChangeBattleState(GameState.PlayerTurn);
        }

        private void SpawnEnemy(EnemyModel enemyModel, EnemyObject previousEnemy, bool spawnAtPreviousEnemyPosition = false, int bonusATA = 0, int bonusDEF = 0)
        {
            GameObject enemyGo = Instantiate(GameController.GetPrefabByName("Inimigo"), BattleArea.gameObjectsGroupTransform, true);
            Enemies.Add(enemyGo.GetComponent<EnemyObject>());
            EnemyObject currentEnemy = Enemies.Last();

            bool firstEnemy = previousEnemy == null;
            Vector3 offset = Vector3.zero;

            // The gap is half of each enemy's collider width plus one unit. With widths 2 and 4
            // the new enemy sits 1 + 1 + 2 = 4 units left of the previous one.
            offset.x = (currentEnemy.GetColliderBounds().x / 2) + 1;
            offset.x += firstEnemy ? 0 : previousEnemy.GetColliderBounds().x / 2;

            Vector3 position = firstEnemy ? FirstEnemyPosition + BattleArea.gameObjectsGroupTransform.position : previousEnemy.transform.position - offset;

            // Used by death spawns, so the replacement takes the dead enemy's place.
            if (spawnAtPreviousEnemyPosition)
                position = previousEnemy.transform.position;

            currentEnemy.transform.position = position;
            currentEnemy.enemyModel = enemyModel;
            currentEnemy.LoadEnemyAssets();
            // The bonuses are added after LoadEnemyAssets, so the asset load cannot overwrite
            // them.
            currentEnemy.unitView.BonusATA += bonusATA;
            currentEnemy.unitView.BonusDEF += bonusDEF;
        }

        public void DealDamageToAllEnemies(int value)
        {
            for (int i = 0; i < Enemies.Count; i++)
            {
                if (Enemies[i].unitView.HP > 0)
                {
                    // Damage is applied as a cut to BLOCK, the same way enemy attacks reduce the
                    // player's BLOCK. Enemies with no HP left are skipped.
                    Enemies[i].unitView.BLOCK -= value;
                    AudioManager.PlayUnitSfx("Attack 01");
                }
            }
        }

        // Player Actions
        private async void PlayerTurn()
        {
            if (!TutorialManager.tutorialEnded)
            {
                TutorialManager.instance.BeginTutorial();
            }

            endTurnButton.gameObject.SetActive(true);
            HandController.HandVisibility(true);
            Player.BeginPlayerTurn();
            turnInBattle++;
            CardController.ResetCardsUsedInTurn();

            // The first turn of a battle draws the opening hand size, and later turns draw the
            // per-turn amount.
            int cardsToDraw = turnInBattle == 1 ? HandController.IniHand : HandController.DrawPerTurn;
            await GameController.GetHandController.DrawCardFromDrawPile(cardsToDraw);
            await Task.Delay(500);
            // The end-turn button turns back on only after the draw and a short pause, so the turn
            // cannot end while cards are still being drawn.
            endTurnButton.interactable = true;
        }
        private async void EnemyTurn()
        {
            await Task.Yield();
            // Removes dead enemies and sorts the rest by x, so the actions run from left to right.
            Enemies = Enemies.OrderBy(p => p.transform.position.x).Where(p => p.unitView.HP > 0).ToList();
            List<EnemyObject> tempList = new List<EnemyObject>();
            // Iterates over a copy, because EnemyAction can add enemies to Enemies through
            // spawnIfAlone.
            tempList.AddRange(Enemies);
            int enemiesCount = tempList.Count();

            for (int i = 0; i < enemiesCount; i++)
            {
                await EnemyAction(tempList[i]);
            }


            // Sized after all the actions, so enemies spawned during this turn also show their
            // damage area again.
            Task[] tasks = new Task[Enemies.Count];
            foreach(EnemyObject enemyObject in Enemies)
            {
                tasks[Enemies.IndexOf(enemyObject)] = enemyObject.unitObject.ShowDamageArea(hideDamageDuration);
            }
            await Task.WhenAll(tasks);
            ChangeBattleState(GameState.PlayerTurn);
        }

        // End Battle
        private async void Win()
        {
            SetGroupPosition(false);
            AudioManager.PlayBgm("Victory Intro");

            await HandController.DiscardHand();
            endTurnButton.gameObject.SetActive(false);
            await Task.Delay(1500);
            // A won battle counts as half a room. For example, room 3 becomes 3.5, which is saved
            // here and rounded up to 4 when the next battle starts.
            GameController.GetPlayer.Room += 0.5f;
            PlayerController.SaveData(GameState.PreStart);
            // Reaching the last room ends the run with the Victory screen instead of going back to
            // PreStart.
            if (Mathf.Ceil(GameController.GetPlayer.Room) >= MapObject.i.MaxRooms)
            {
                GameController.GetPlayer.Room = MapObject.i.MaxRooms;
                await GameOver("Victory");
                // Set directly rather than through ChangeBattleState, which would refuse to leave
                // WinBattle.
                battleState = GameState.Victory;
            }
            else
                ChangeBattleState(GameState.PreStart);
        }
        private async void Lose()
        {
            SetGroupPosition(false);
            AudioManager.PlayBgm("Gameover Intro");

            await HandController.DiscardHand();
            endTurnButton.gameObject.SetActive(false);
            await GameOver("Defeat");
        }

        private async void PreBattle()
        {
            endTurnButton.interactable = false;
            PlayerInventory.LockedInventory = false;
            inBattle = false;
            ItemRewardManager.pickedItem = false;

            // Uses the rounded-up room, so the seed matches the one the next StartBattle will set.
            PlayerManager.ResetAndSkipSeed(Mathf.CeilToInt(GameController.GetPlayer.Room));
            ScreensController.ChangeScreen("PreBattle Screen");
            await Task.Yield();
        }

        private async Task GameOver(string screenToCall)
        {
            TimeManager.EndTimer();

            // Only a defeat waits for the death animation before the screen changes.
            if (screenToCall == "Defeat")
            {
                await GameController.GetPlayerObject.ChangeAnim("Dead", true);
            }

            await Task.Delay(2500);
            ScreensController.ChangeScreen(screenToCall);
        }

        public async void EndPlayerTurn()
        {
            // Ignored when no battle is running or no enemy is left alive.
            if (battleState == GameState.WinBattle || battleState == GameState.Lose || battleState == GameState.PreStart || Enemies.Where(p => p.unitView.HP > 0).Count() < 1) return;
            
            endTurnButton.interactable = false;

            // The KEEPHAND status keeps the hand in place between turns.
            if(!GameController.GetPlayer.status.Contains(UnitStatusDatabase.GetElementByName("KEEPHAND")))
                await HandController.DiscardHand();
            ChangeBattleState(GameState.EnemyTurn);
        }

        private async Task EnemyAction(EnemyObject enemyObject)
        {
            await enemyObject.unitObject.HideDamageArea(hideDamageDuration);
            // Once the player is dead, this enemy skips its attack and all of its other effects.
            if (Player.Death()) return;

            await enemyObject.unitObject.ChangeAnimIndependent("Default Attack", 0f, 1);
            int playerBlock = Player.unitView.BLOCK;
            int enemyDmg = enemyObject.unitView.ATA;
            // Each of the MultiAttack hits reads BLOCK and ATA again. The loop stops hitting once
            // the enemy's HP reaches zero, for example from spikes damage.
            for (int i = 0; i < enemyObject.enemyModel.MultiAttack; i++)
            {
                if (enemyDmg > 0 && enemyObject.unitView.HP > 0)
                {
                    playerBlock = Player.unitView.BLOCK;
                    enemyDmg = enemyObject.unitView.ATA;
                    // When the hit breaks through the block, two popups show the blocked part and
                    // the rest. For example, 3 BLOCK against 5 ATA shows 3 and 2.
                    if (playerBlock < enemyDmg)
                    {
                        Player.unitView.BLOCK -= enemyObject.unitView.ATA;
                        DamagePopUp.Spawn(Player.transform.position, Mathf.Abs(playerBlock), true);
                        DamagePopUp.Spawn(Player.transform.position, Mathf.Abs(enemyDmg - playerBlock), false);
                        HitVFXObject.Spawn(Player.transform.position, HitVFXStates.RedHit);

                        if (Player.playerModel.status.Any(p => p == UnitStatusDatabase.GetElementByName("SPIKES")))
                        {
                            // Each SPIKES entry in the status list adds its Amount, so two entries
                            // with Amount 2 cut the enemy's BLOCK by 4.
                            enemyObject.unitView.BLOCK -= Player.playerModel.status.Where(p => p == UnitStatusDatabase.GetElementByName("SPIKES")).Count() * UnitStatusDatabase.GetElementByName("SPIKES").Amount;
                            AudioManager.PlayUnitSfx("Attack 01");
                            await Task.Yield();
                        }

                        await Player.ChangeAnim("Hit", true);
                    }
                    else
                    {
                        Player.unitView.BLOCK -= enemyObject.unitView.ATA;
                        Player.PlayBlocked();
                        DamagePopUp.Spawn(Player.transform.position, Mathf.Abs(enemyDmg), true);
                        HitVFXObject.Spawn(Player.transform.position, HitVFXStates.BrightBlueHit);

                        if (Player.playerModel.status.Any(p => p == UnitStatusDatabase.GetElementByName("SPIKES")))
                        {
                            enemyObject.unitView.BLOCK -= Player.playerModel.status.Where(p => p == UnitStatusDatabase.GetElementByName("SPIKES")).Count() * UnitStatusDatabase.GetElementByName("SPIKES").Amount;
                            AudioManager.PlayUnitSfx("Attack 01");
                            await Task.Yield();
                        }

                        await Player.ChangeAnim("Guard", true);
                    }
                    await Task.Yield();
                }
            }

            CameraScripts.CameraZoom.EndZoom();
            // Spawning takes two turns: the first enemy turn alone only sets preSpawnTurn, and the
            // next one spawns the listed enemies. If the enemy is not alone, the flag is cleared.
            if (enemyObject.enemyModel.spawnIfAlone.Count > 0 && Enemies.Count == 1)
            {
                if (enemyObject.preSpawnTurn)
                {
                    for (int i = 0; i < enemyObject.enemyModel.spawnIfAlone.Count; i++)
                    {
                        SpawnEnemy(enemyObject.enemyModel.spawnIfAlone[i], Enemies.Last());
                        Enemies.Last().unitObject.HideDamageArea(1);
                        await Task.Yield();
                    }
                    enemyObject.preSpawnTurn = false;
                }
                else
                    enemyObject.preSpawnTurn = true;
            }
            else
                enemyObject.preSpawnTurn = false;

            if (enemyObject.enemyModel.transformOnTurn)
            {
                // Works the same way: transformation happens on the second eligible turn, and the
                // flag is cleared when the current model has no transformOnTurn.
                if (enemyObject.preBuffTurn)
                {
                    if (enemyObject.enemyModel.transformAnimationClip != null)
                        await enemyObject.unitObject.ChangeAnimIndependent(enemyObject.enemyModel.transformAnimationClip, 0f, 0);
                    // LoadEnemyAssets would reset the stats for the new model, so HP is saved
                    // first and put back afterwards.
                    int currentHP = enemyObject.unitView.HP;
                    enemyObject.enemyModel = enemyObject.enemyModel.transformOnTurn;
                    enemyObject.LoadEnemyAssets();
                    enemyObject.unitView.HP = currentHP;
                    enemyObject.unitObject.HideDamageArea(1);
                    await Task.Yield();
                }
                else
                    enemyObject.preBuffTurn = true;
            }
            else
                enemyObject.preBuffTurn = false;

            if (enemyObject.enemyModel.BuffTeamAttack > 0)
            {
                for (int i = 0; i < Enemies.Count; i++)
                {
                    // Includes the acting enemy itself.
                    Enemies[i].unitView.BonusATA += enemyObject.enemyModel.BuffTeamAttack;
                }
            }
            if (enemyObject.enemyModel.BuffThisAttack > 0)
            {
                enemyObject.unitView.BonusATA += enemyObject.enemyModel.BuffThisAttack;
            }

            await Task.Delay((int)(delayBetweenEnemiesInSeconds * 1000));
        }

        private void SetGroupPosition(bool Active)
        {
            Vector2 PositionTo = Active ? GroupOnScreenPosition : GroupHidePosition;
            // The HUD always moves opposite to the battle group, so one is on screen while the
            // other is hidden.
            Vector2 HudPositionTo = Active ? GroupHidePosition : GroupOnScreenPosition;
            GroupToHideOutOfBattle.DOAnchorPos(PositionTo, MovementDuration);
            PlayerHud.ShowHud(HudPositionTo);
        }
    }
}
