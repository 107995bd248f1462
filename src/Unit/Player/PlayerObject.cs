/*
 * Drives the player's unit in battle. Start loads the model from GameController.GetPlayer into the
 * UnitView and UnitObject, and Update refreshes block, sliders, the loss check and texts every
 * frame. BeginPlayerTurn applies turn-start statuses and sets action points. UpdateSliders derives
 * the displayed stats and the incoming-damage previews against block, and IsTargeted fills
 * previews for the held card. ChangeAnim plays an animation, drives parallax for Walk and Run, and
 * awaits frames until the animation and prop movement end, then returns to Idle.
 */
using System.Threading.Tasks;
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BackGround;
using Assets.Scripts.BattleArea;
using System;

namespace Assets.Scripts.Unit.Player
{
    public class PlayerObject : MonoBehaviour
    {
        public PlayerModel playerModel;

        public UnitObject unitObject = null;

        public UnitView unitView = new UnitView();

        /// <summary>
        /// Set by BeginPlayerTurn and shown in actionPointsTMP every frame.
        /// </summary>
        public int actionPoints;

        //Ect
        public TextMeshProUGUI actionPointsTMP;
        public Animator actionPointsAnimator;
        public TextMeshProUGUI DamageTMP;
        public TextMeshProUGUI DefenseTMP;

        private void Start()
        {
            LoadPlayerAssets(); 
        }

        private void Update()
        {
            unitView.UpdateHealthBlock();
            UpdateSliders();
            // Death runs every frame, so while HP is 0 or less it requests GameState.Lose on each
            // frame.
            Death();

            UpdateTexts();

            actionPointsTMP.text = actionPoints.ToString();
        }
        public Vector3 GetColliderBounds()
        {
            return unitObject.boxCollider.bounds.size;
        }

        public bool Death()
        {
            if (unitView.HP <= 0)
            {
                BattleController.ChangeBattleState(GameState.Lose);
                return true;
            }
            return false;
        }

        public void UpdateTexts()
        {

            bool incomingDamageOnBlock = unitView.IncomingDamage > unitView.HP;
            bool blockOverHP = unitView.BlockView + unitView.BlockPreview > unitView.HP;
            bool damageOverBlock = unitView.IncomingDamage > unitView.BlockView + unitView.BlockPreview;
            int beforeDamageDealth = 0;

            if (blockOverHP && incomingDamageOnBlock)
            {
                beforeDamageDealth = damageOverBlock ? unitView.IncomingDamage : unitView.BlockView + unitView.BlockPreview;
            }
            else if (incomingDamageOnBlock)
            {
                beforeDamageDealth = unitView.IncomingDamage;
            }
            else if (blockOverHP)
            {
                beforeDamageDealth = unitView.BlockView + unitView.BlockPreview;
            }

            // The unit canvas shows only during PlayerTurn or EnemyTurn.
            unitObject.ComponentCanvas.enabled = BattleController.i.battleState == GameState.PlayerTurn || BattleController.i.battleState == GameState.EnemyTurn;

            beforeDamageDealth -= unitView.HP;

            DamageTMP.text = $"{unitView.ATA}";
            DefenseTMP.text = $"{unitView.DEF}";
        }

        public void LoadPlayerAssets()
        {
            // When MissingReference reports true for unitObject, nothing loads and playerModel
            // stays unset.
            if (unitObject.MissingReference())
                return;

            playerModel = GameController.GetPlayer;
            unitView.isPlayer = true;
            PlayerModel model = playerModel;
            // BeginPlayerTurn reads unitView.HP before LoadUnit writes the saved HP, and it
            // returns early if that HP is below 1.
            BeginPlayerTurn();
            LoadUnit();
            UpdateSliders();
            unitObject.LoadUnitAssets(model);
            unitView.healthPointBar.ResetAnimatedSlider();
            unitObject.InitializeStatusManager(model.status);
            unitView.ResetBonuses();
        }
        public void BeginPlayerTurn()
        {
            if (unitView.HP < 1)
                return;

            // Each flag only checks for at least one copy of the named status. Copies are counted
            // below to scale the effects.
            bool keepDefense = playerModel.status.Any(p => p == UnitStatusDatabase.GetElementByName("KEEPBLOCK"));
            bool keepAction = playerModel.status.Any(p => p == UnitStatusDatabase.GetElementByName("KEEPACTION"));
            bool bonusAction = playerModel.status.Any(p => p == UnitStatusDatabase.GetElementByName("ACTIONPOINT"));
            bool bonusDefense = playerModel.status.Any(p => p == UnitStatusDatabase.GetElementByName("INIBLOCKX10"));
            bool AOEatBeginningOfTurn = playerModel.status.Any(p => p == UnitStatusDatabase.GetElementByName("AOEBEGINTURN"));

            // KEEPACTION carries over the remaining points only from turn 1 on, so the count
            // starts at 0 on turn 0.
            int gainedActions = keepAction && (BattleController.turnInBattle >= 1) ? actionPoints : 0;

            if(AOEatBeginningOfTurn && BattleController.i.battleState == GameState.PlayerTurn)
            {
                // Damage is the number of copies times the status Amount, dealt only during
                // PlayerTurn. Two copies with Amount 3 deal 6 to every enemy.
                BattleController.i.DealDamageToAllEnemies(
                    playerModel.status.Where(p => p == UnitStatusDatabase.GetElementByName("AOEBEGINTURN")).Count() *
                    UnitStatusDatabase.GetElementByName("AOEBEGINTURN").Amount
                );
            }
            // Block resets each turn unless KEEPBLOCK is held. INIBLOCKX10 then overrides it on
            // turn 0 with 10 per copy, for example 20 for two copies.
            if (!keepDefense)
            {
                unitView.BLOCK = 0;
            }
            if (bonusDefense && BattleController.turnInBattle < 1)
            {
                unitView.BLOCK = playerModel.status.Where(p => p == UnitStatusDatabase.GetElementByName("INIBLOCKX10")).Count() * 10;
            }
            if (bonusAction)
            {
                gainedActions += playerModel.status.Where(p => p == UnitStatusDatabase.GetElementByName("ACTIONPOINT")).Count();
            }
            // With 2 points left under KEEPACTION on turn 2, one ACTIONPOINT copy and a base of 3,
            // the total is 6.
            gainedActions += playerModel.actionPoints;
            actionPoints = gainedActions;
        }

        private void LoadUnit()
        {
            PlayerModel model = playerModel;
            //Busca a vida salva em algum save da fase anterior, se não acha nenhuma usa a vida máxima
            int savedHP = PlayerController.LoadedPlayer != null ? PlayerController.LoadedPlayer.playerHP : model.TotalMaxHealth;


            unitView.HP = savedHP;
            unitView.healthPointBar.UpdateAnimatedSlider();
            unitView.MHP = model.TotalMaxHealth;

            unitView.ATA = model.TotalAttack;
            unitView.DEF = model.TotalDefense;

            UpdateTexts();
        }

        void UpdateSliders()
        {
            PlayerModel model = playerModel;
            // Outside battle, block is cleared every frame.
            if (!BattleController.inBattle)
            {
                unitView.BLOCK = 0;
            }
            unitView.MHP = model.TotalMaxHealth;
            // Bonuses from unitView are added and floored at 0. Under ATA=>DEF, attack copies the
            // displayed defense, bonuses included.
            unitView.DEF = Mathf.Max(0, model.TotalDefense + unitView.BonusDEF);
            if (!model.status.Contains(UnitStatusDatabase.GetElementByName("ATA=>DEF")))
                unitView.ATA = Mathf.Max(0, model.TotalAttack + unitView.BonusATA);
            else
                unitView.ATA = unitView.DEF;

            // Without GameController.i, the incoming-damage previews below are not updated.
            if (GameController.i == null)
                return;

            //Dano causado pelo inimigo para depois da defesa do player
            int incDamage = BattleController.IncomingDamageFromEnemies - unitView.BLOCK;
            unitView.IncomingDamage = incDamage < 0 ? 0 : incDamage;

            //Quanto de defesa o player terá ao final do turno do inimigo
            int block_view = unitView.BLOCK- BattleController.IncomingDamageFromEnemies;
            // With 8 incoming and 5 block, IncomingDamage is 3 and BlockView 0. With 4 incoming,
            // they are 0 and 1.
            unitView.BlockView = block_view < 0 ? 0 : block_view;
        }

        public void IsTargeted(bool TrueFalse)
        {
            if (TrueFalse)
            {
                // Adding to GameController.Targets pairs with the removal in the false branch.
                // ActiveHoldingCard is used without a null check, so a card must be held when this
                // is called with true.
                GameController.Targets.Add(unitView);

                CardObject activeHoldingCard = GameController.ActiveHoldingCard;

                if (activeHoldingCard.Card.ActionType == CardActionType.Defend)
                {
                    // The card's Block factor scales TotalDefense and the result is floored.
                    // Defense 5 with a factor of 2 previews 10.
                    unitView.BlockPreview = Mathf.FloorToInt(playerModel.TotalDefense * activeHoldingCard.Card.BaseStats.Block);
                }
                if (activeHoldingCard.Card.ActionType == CardActionType.Health)
                {
                    unitView.HealPreview = activeHoldingCard.Card.BaseStats.Health;
                }
            }
            else
            {
                // Both previews are cleared whatever kind of card was held.
                unitView.HealPreview = 0;
                unitView.BlockPreview = 0;
                GameController.Targets.Remove(unitView);
            }
        }

        public async Task ChangeAnim(string animStateName, bool waitTillFinished = false, int seconds = 0)
        {
            unitObject.ChangeAnim(animStateName);

            // Run and Walk set their matching scroll speed and turn parallax on. Any other state
            // turns it off.
            if (animStateName == "Run")
            {
                ParallaxManager.i.scrollVelocity = ParallaxManager.i.runVelocity;
                ParallaxManager.Active = true;
            }
            if (animStateName == "Walk")
            {
                ParallaxManager.i.scrollVelocity = ParallaxManager.i.walkVelocity;
                ParallaxManager.Active = true;
            }
            if (animStateName != "Walk" && animStateName != "Run")
            {
                ParallaxManager.Active = false;
            }


            // Yields once before the animator is polled, so the state change requested above can
            // apply first.
            await Task.Yield();
            if (waitTillFinished)
            {
                // normalizedTime reaches 1 when layer 0's current state finishes its first play,
                // and the loop resumes once per yield until then.
                while (unitObject.unitAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) 
                {
                    await Task.Yield();
                }
            }
            // PropsArea.Moving is waited out even when waitTillFinished is false, before the
            // return to Idle and the parallax stop.
            while (PropsArea.Moving)
            {
                await Task.Yield();
            }

            unitObject.ChangeAnim("Idle");
            ParallaxManager.Active = false;

            // The optional delay comes after the return to Idle, and seconds 0 gives
            // Task.Delay(0).
            await Task.Delay(seconds * 1000);
        }

        public void PlayMissingAction()
        {
            // Both plays use layer 1 at start time 0, so MissingAction begins from its start on
            // every call.
            actionPointsAnimator.Play("None", 1, 0f);
            actionPointsAnimator.Play("MissingAction", 1, 0f);
        }

        #region Animations Events
        /// <summary>
        /// Called from animation events. Each method plays a named unit sound through AudioManager.
        /// </summary>
        public void PlayFootsteps() 
        {
            AudioManager.PlayUnitSfx("Footsteps");
        }
        public void PlayBlocked() 
        {
            AudioManager.PlayUnitSfx("Blocked 01");
        }
        public void PlayDamageTaken()
        {
            AudioManager.PlayUnitSfx("Attack 02");
        }
        #endregion
    }
}
