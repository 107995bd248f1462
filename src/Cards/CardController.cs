/*
 * Resolves a played card against the player and its targets, using static methods that share
 * per-turn and per-battle counters. UseCard is the entry point. It copies the target list and runs
 * the attack, block, healing and skill steps in that order. It then grants action points, moves
 * the card to the draw or discard pile unless it exhausts, destroys its object and raises the card
 * counters. Each step reads the card's base stats plus, when the ideal-target flag is set, its
 * ideal-target stats, and returns at once when the card has none of that step's values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.Controllers;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using Assets.Scripts.UI;
using Assets.Scripts.Hand;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Assets.Scripts.Cards {
    [System.Serializable]
    public class CardController {
        public static List<UnitModel> Targets;

        /// <summary>
        /// True from the start of UseCard until its cleanup, while the card's effects are being
        /// resolved.
        /// </summary>
        public static bool UsingCard;
        public static CardObject ActiveCard;

        /// <summary>
        /// Turn and battle usage counters. Attack counters rise at the end of AttackUsed, defend
        /// counters at the end of DefendUsed, and card counters after every effect in UseCard, so
        /// an effect reading cardUsedInTurn only sees earlier cards.
        /// </summary>
        public static int attackUsedInTurn;
        public static int attackUsedInBattle;
        public static int defendUsedInTurn;
        public static int defendUsedInBattle;
        public static int skillUsedInTurn;
        public static int skillUsedInBattle;
        public static int cardUsedInTurn;
        public static int cardUsedInBattle;

        public List<CardColorView> ColorViews;
        public List<CardTypeView> TypeViews;

        static PlayerObject playerObject => GameController.GetPlayerObject;

        /// <summary>
        /// A percentage checked against a roll from 0 to 100. For example, TotalCrit 4 gives 5, so
        /// a hit crits when the roll is 5 or lower.
        /// </summary>
        public static float critChance => 1f + playerObject.playerModel.TotalCrit;
        /// <summary>
        /// Also a percentage on the same roll. It is only checked inside the crit branch, so a
        /// sudden death is a crit roll of 0.01 or lower.
        /// </summary>
        public static float suddenDeathChance => 0.01f;

        /// <summary>
        /// Clears only the attack and card counters for the turn. The defend and skill turn
        /// counters are cleared by ResetCardsUsedInBattle.
        /// </summary>
        public static void ResetCardsUsedInTurn() {
            attackUsedInTurn = 0;
            cardUsedInTurn = 0;
        }
        
        public static void ResetCardsUsedInBattle() {
            defendUsedInTurn = 0;
            defendUsedInBattle = 0;
            skillUsedInTurn = 0;
            skillUsedInBattle = 0;
            attackUsedInTurn = 0;
            attackUsedInBattle = 0;
            cardUsedInTurn = 0;
            cardUsedInBattle = 0;
        }

        /// <summary>
        /// Adds ATA bonus to every listed target once per pass, but only if at least one target is
        /// alive. Dead targets in the list still receive the bonus.
        /// </summary>
        public static async Task GainATAUsed(CardObject usedCard, List<UnitView> _targets, bool idealTarget) {
            if (_targets == null || _targets.Count == 0 || (usedCard.Card.BaseStats.GainATA == 0 && usedCard.Card.IdealTargetStats.GainATA == 0))
                return;
            
            if (_targets == null || _targets.Count == 0 || _targets.Where(p => p.HP > 0).Count() < 1)
                // só executa o método se tiver alvos
                return;
            var playerModelView = GameController.GetPlayerObject.unitView;
            bool MultiplyByATA = usedCard.Card.BaseStats.MultiplyByATA;
            bool MultiplyByDEF = usedCard.Card.BaseStats.MultiplyByDEF;
            bool MultiplyByCardsPlayed = usedCard.Card.BaseStats.MultiplyByCardsPlayed;
            bool MultiplyByAttacksPlayed = usedCard.Card.BaseStats.MultiplyByAttacksPlayed;
            
            // The pass count starts at 1, and each enabled multiplier adds its value minus one.
            // For example, ATA 3 with MultiplyByATA gives 3 passes. MultiplyByAttacksPlayed with
            // no attacks yet this turn gives 0 passes, so nothing is applied.
            int multipleTimes = 1;
            multipleTimes += MultiplyByATA ? playerModelView.ATA - 1 : 0;
            multipleTimes += MultiplyByDEF ? playerModelView.DEF - 1 : 0;
            multipleTimes += MultiplyByAttacksPlayed ? attackUsedInTurn - 1 : 0;
            multipleTimes += MultiplyByCardsPlayed ? cardUsedInTurn - 1 : 0;
            multipleTimes = Mathf.Max(0, multipleTimes);
            
            int ataGain;
            
            for (int i = 0; i < multipleTimes; i++) {
                foreach (var item in _targets) {
                    ataGain = usedCard.Card.BaseStats.GainATA + (idealTarget ? usedCard.Card.IdealTargetStats.GainATA : 0);
                    // The gain is scaled by ATA times the chosen multiplier, with a floor of 1.
                    // For example, GainATA 2 and ATA 3 give 6 with multiplier 1, and 2 with
                    // multiplier 0. The ideal-target multiplier replaces the base one instead of
                    // adding to it.
                    item.BonusATA += ataGain * Mathf.Max(1, playerModelView.ATA * (idealTarget ? usedCard.Card.IdealTargetStats.MultiplyCurrentAttack : usedCard.Card.BaseStats.MultiplyCurrentAttack));
                };
            }
            await Task.Yield();
        }

        /// <summary>
        /// Adds the base DEF gain, plus the ideal-target gain when flagged, to every listed target
        /// once. It does not use a pass count.
        /// </summary>
        public static async Task GainDEFUsed(CardObject usedCard, List<UnitView> _targets, bool idealTarget) {
            if (_targets == null || _targets.Count == 0 || (usedCard.Card.BaseStats.GainDEF == 0 && usedCard.Card.IdealTargetStats.GainDEF == 0))
                return;

            if (_targets == null || _targets.Count == 0 || _targets.Where(p => p.HP > 0).Count() < 1)
                // só executa o método se tiver alvos
                return;

            foreach (var item in _targets) {
                item.BonusDEF += usedCard.Card.BaseStats.GainDEF;
                item.BonusDEF += idealTarget ? usedCard.Card.IdealTargetStats.GainDEF : 0;
            };
            await Task.Yield();
        }
        
        /// <summary>
        /// Deals damage once per pass to each living target. The multiply flags come only from
        /// BaseStats, and the attack counters rise only when the method runs past its early
        /// returns.
        /// </summary>
        public static async Task AttackUsed(CardObject usedCard, List<UnitView> _targets, bool idealTarget) {
            if (_targets == null || _targets.Count == 0 || (usedCard.Card.BaseStats.Damage == 0f && usedCard.Card.IdealTargetStats.Damage == 0f
                && usedCard.Card.BaseStats.FixedDamage == 0 && usedCard.Card.IdealTargetStats.FixedDamage == 0))
                return;

            var player = GameController.GetPlayer;
            var playerModelView = GameController.GetPlayerObject.unitView;
            
            CardModel _card = usedCard.Card;
            
            float damage = _card.BaseStats.Damage;
            damage += idealTarget ? _card.IdealTargetStats.Damage : 0;

            // The scaled damage is floored after multiplying. For example, ATA 5 and Damage 1.5
            // give 7, and fixed damage is then added unscaled.
            int normalDamage = Mathf.FloorToInt(playerModelView.ATA * damage);
            int fixedDamage = _card.BaseStats.FixedDamage;
            fixedDamage += idealTarget ? _card.IdealTargetStats.FixedDamage : 0;

            bool MultiplyByATA = _card.BaseStats.MultiplyByATA;
            bool MultiplyByDEF = _card.BaseStats.MultiplyByDEF;
            bool MultiplyByCardsPlayed = _card.BaseStats.MultiplyByCardsPlayed;
            bool MultiplyByAttacksPlayed = _card.BaseStats.MultiplyByAttacksPlayed;
            
            int multipleTimes = 1;
            multipleTimes += MultiplyByATA ? playerModelView.ATA - 1 : 0;
            multipleTimes += MultiplyByDEF ? playerModelView.DEF - 1 : 0;
            multipleTimes += MultiplyByAttacksPlayed ? attackUsedInTurn - 1 : 0;
            multipleTimes += MultiplyByCardsPlayed ? cardUsedInTurn - 1 : 0;
            multipleTimes = Mathf.Max(0, multipleTimes);

            // Each Lifesteal status on the player adds 1 HP per hit, whatever the damage dealt.
            var lifestealAmount = 0;
            
            if (player.status.Any(p => p == UnitStatusDatabase.GetElementByName("Lifesteal"))) {
                lifestealAmount = player.status.Where(p => p == UnitStatusDatabase.GetElementByName("Lifesteal")).Count();
            }
            
            if (_targets == null || _targets.Count == 0 || _targets.Where(p => p.HP > 0).Count() < 1)
                // só executa o método se tiver alvos vivos
                return;

            var hasDoubleHeal = player.status.Any(p => p == UnitStatusDatabase.GetElementByName("DOUBLEHEAL"));
            // Every DOUBLEHEAL status adds one to the heal multiplier. For example, two such
            // statuses triple each heal.
            var doubleHealAmount = (hasDoubleHeal ? player.status.Where(p => p == UnitStatusDatabase.GetElementByName("DOUBLEHEAL")).Count() : 0) + 1;
            
            for (int i = 0; i < multipleTimes; i++) {
                // aplica o dano nos inimigos
                foreach(var item in _targets) {
                    if(item.HP > 0) {        
                        // Reset for each target and pass so a crit or instant kill on one target
                        // doesn't carry over to the next.
                        var finalDamage = normalDamage + fixedDamage;
                        float rng = Random.Range(0f, 100f);
                        Debug.Log("Rng: " + rng);
                        
                        // A single roll decides both outcomes for this hit. A crit doubles the
                        // damage, while a sudden death sets the damage to the target's HP plus
                        // BLOCK.
                        bool isCrit = rng <= critChance;
                        bool isSuddenDeath = rng <= suddenDeathChance;

                        if (isCrit) {
                            if (isSuddenDeath) {
                                Debug.Log("Sudden Death at: " + rng);
                                finalDamage = item.HP + item.BLOCK;
                                
                                // Looks up the enemy whose view is this target, and uses its
                                // position to place the hit effect.
                                HitVFXObject.Spawn(BattleController.i.Enemies.FirstOrDefault(p => p.unitView == item).transform.position, HitVFXStates.InstantDeath, true);
                            } else {
                                Debug.Log("Crit at: " + rng);
                                finalDamage *= 2;
                                
                                HitVFXObject.Spawn(BattleController.i.Enemies.FirstOrDefault(p => p.unitView == item).transform.position, HitVFXStates.CritHit, true);
                            }
                        }

                        // Damage is taken from BLOCK.
                        item.BLOCK -= finalDamage;
                        
                        // Each SPIKES status on the hit target removes its Amount from the
                        // player's BLOCK, once per hit.
                        if (item.Statuses.Any(p => p == UnitStatusDatabase.GetElementByName("SPIKES"))) {
                            playerModelView.BLOCK -= item.Statuses.Where(p => p == UnitStatusDatabase.GetElementByName("SPIKES")).Count() * UnitStatusDatabase.GetElementByName("SPIKES").Amount;
                            AudioManager.PlayUnitSfx("Attack 01");
                        }
                        
                        // The heal is the lifesteal count plus, if the card restores health equal
                        // to damage, the damage after any crit or sudden death. That total is then
                        // multiplied by the DOUBLEHEAL factor. For example, 1 Lifesteal, 8 damage
                        // with restore on, and one DOUBLEHEAL give 18.
                        playerModelView.HP += (lifestealAmount + (_card.BaseStats.RestoreHealthEqualDamage ? finalDamage : 0)) * doubleHealAmount;
                    }    
                };
                // caso todos morram, não ataca mais
                if (_targets.Any(p => p.HP > 0)) {
                    // The attack sound and frame yield only happen while some target is still
                    // alive. Otherwise the remaining passes are skipped.
                    AudioManager.PlayUnitSfx("Attack 01");
                } else
                    break;
                
                await Task.Yield();
            }

            attackUsedInTurn++;
            attackUsedInBattle++;
        }

        /// <summary>
        /// Adds block to the player once per pass. It uses the same pass count as the other steps,
        /// with the multiply flags taken from BaseStats only.
        /// </summary>
        public static async Task DefendUsed(CardObject usedCard, bool idealTarget) {
            if (usedCard.Card.BaseStats.Block == 0f && usedCard.Card.IdealTargetStats.Block == 0f 
                && usedCard.Card.BaseStats.FixedBlock == 0 && usedCard.Card.IdealTargetStats.FixedBlock == 0
                && usedCard.Card.BaseStats.MultiplyCurrentBlock == 0 && usedCard.Card.IdealTargetStats.MultiplyCurrentBlock == 0)
                return;

            var playerModelView = GameController.GetPlayerObject.unitView;
            
            CardModel _card = usedCard.Card;
            float blockGain = _card.BaseStats.Block;
            blockGain += idealTarget ? _card.IdealTargetStats.Block : 0;
            
            bool MultiplyByATA = _card.BaseStats.MultiplyByATA;
            bool MultiplyByDEF = _card.BaseStats.MultiplyByDEF;
            bool MultiplyByCardsPlayed = _card.BaseStats.MultiplyByCardsPlayed;
            bool MultiplyByAttacksPlayed = _card.BaseStats.MultiplyByAttacksPlayed;

            int multipleTimes = 1;
            multipleTimes += MultiplyByATA ? playerModelView.ATA - 1 : 0;
            multipleTimes += MultiplyByDEF ? playerModelView.DEF - 1 : 0;
            multipleTimes += MultiplyByAttacksPlayed ? attackUsedInTurn - 1 : 0;
            multipleTimes += MultiplyByCardsPlayed ? cardUsedInTurn - 1 : 0;
            multipleTimes = Mathf.Max(0, multipleTimes);
            
            for (int i = 0; i < multipleTimes; i++) {
                // Each pass adds DEF times the block value (floored), then the fixed block. It
                // then adds the current BLOCK times the multiplier, so the multiplier also scales
                // block from earlier passes and other sources. For example, DEF 2, Block 1.5,
                // FixedBlock 2 and multiplier 1, starting from 0, give 5 and then 10.
                playerModelView.BLOCK += Mathf.FloorToInt(playerModelView.DEF * blockGain);
                playerModelView.BLOCK += _card.BaseStats.FixedBlock;
                playerModelView.BLOCK += idealTarget ? _card.IdealTargetStats.FixedBlock : 0;
                playerModelView.BLOCK += playerModelView.BLOCK * (idealTarget ? _card.IdealTargetStats.MultiplyCurrentBlock : _card.BaseStats.MultiplyCurrentBlock);
                await Task.Yield();
            }
            
            defendUsedInBattle++;
            defendUsedInTurn++;
        }
        
        /// <summary>
        /// The ATA and DEF gains run before the draw check, so a skill with no draw value still
        /// applies them.
        /// </summary>
        public static async Task SkillUsed(CardObject usedCard, List<UnitView> targets, bool idealTarget) {
            await GainATAUsed(usedCard, targets, idealTarget);
            await GainDEFUsed(usedCard, targets, idealTarget);
            
            if (usedCard.Card.BaseStats.Draw == 0 && usedCard.Card.IdealTargetStats.Draw == 0) 
                return;
            
            int drawCards = usedCard.Card.BaseStats.Draw;
            drawCards += idealTarget ? usedCard.Card.IdealTargetStats.Draw : 0;
            // Moves the played card to the root of its hierarchy, out of its current parent,
            // before new cards are drawn.
            usedCard.transform.SetParent(usedCard.transform.root);
            await GameController.GetHandController.DrawCardFromDrawPile(drawCards);
            await Task.Yield();
        }

        /// <summary>
        /// Heals the player through GainHealth once per pass. Each pass heals the card's health
        /// value times the DOUBLEHEAL factor; for example, Health 5 with one DOUBLEHEAL heals 10
        /// per pass.
        /// </summary>
        public static async Task HealthUsed(CardObject usedCard, bool idealTarget) {
            if (usedCard.Card.BaseStats.Health == 0 && usedCard.Card.IdealTargetStats.Health == 0)
                return;

            var playerModelView = GameController.GetPlayerObject.unitView;
            
            CardModel _card = usedCard.Card;
            int hpGain = _card.BaseStats.Health;
            hpGain += idealTarget ? _card.IdealTargetStats.Health : 0;
            var hasDoubleHeal = GameController.GetPlayer.status.Any(p => p == UnitStatusDatabase.GetElementByName("DOUBLEHEAL"));
            var doubleHealAmount = (hasDoubleHeal ? GameController.GetPlayer.status.Where(p => p == UnitStatusDatabase.GetElementByName("DOUBLEHEAL")).Count() : 0) + 1;
            
            bool MultiplyByATA = _card.BaseStats.MultiplyByATA;
            bool MultiplyByDEF = _card.BaseStats.MultiplyByDEF;
            bool MultiplyByCardsPlayed = _card.BaseStats.MultiplyByCardsPlayed;
            bool MultiplyByAttacksPlayed = _card.BaseStats.MultiplyByAttacksPlayed;
            
            // As in the other effects, ATA 3 gives 3 passes, and the count is never below 0.
            int multipleTimes = 1;
            multipleTimes += MultiplyByATA ? playerModelView.ATA - 1 : 0;
            multipleTimes += MultiplyByDEF ? playerModelView.DEF - 1 : 0;
            multipleTimes += MultiplyByAttacksPlayed ? attackUsedInTurn - 1 : 0;
            multipleTimes += MultiplyByCardsPlayed ? cardUsedInTurn - 1 : 0;
            multipleTimes = Mathf.Max(0, multipleTimes);
            
            for (int i = 0; i < multipleTimes; i++) {
                playerModelView.GainHealth(hpGain * doubleHealAmount);
                await Task.Yield();
            }
            await Task.Yield();
        }
        
        public static async Task UseCard(CardObject usedCard, List<UnitView> _targets, RectTransform cardRT, bool idealTarget) {
            UsingCard = true;
            ActiveCard = usedCard;

            // The effects work on a copy, so the caller's list is not the one passed on.
            List<UnitView> targets = new List<UnitView>();
            targets.AddRange(_targets);

            await AttackUsed(usedCard, targets, idealTarget);
            await DefendUsed(usedCard, idealTarget);
            await HealthUsed(usedCard, idealTarget);
            await SkillUsed(usedCard, targets, idealTarget);
            
            // Action points are granted after all effects, from the base stat plus the
            // ideal-target stat when flagged.
            playerObject.actionPoints += usedCard.Card.BaseStats.GainAP;
            playerObject.actionPoints += idealTarget ? usedCard.Card.IdealTargetStats.GainAP : 0;

            // An exhausted card goes to no pile, and its object is only destroyed. Any other card
            // is discarded from the hand and then placed on top of the draw pile or in the discard
            // pile.
            if (!usedCard.Card.exhaust) {
                await GameController.GetHandController.Hand.DiscardCard(cardRT, usedCard.Card.sendToTopOfDrawPile);
                
                if (usedCard.Card.sendToTopOfDrawPile) {
                    DeckController.AddToTopOfDrawPile(usedCard.Card);
                } else {
                    GameController.i.deckController.DiscardPile.Add(usedCard.Card);
                }
            }
                    
            Object.Destroy(usedCard.gameObject);
            HandController.ActiveCard = null;
            // The hand is reordered after the card's object is removed and the hand's active card
            // is cleared.
            HandController.ReorderHand();
            cardUsedInTurn++;
            cardUsedInBattle++;
            UsingCard = false;
            ActiveCard = null;

            // Ending the turn comes after the counters and flags are reset.
            if (usedCard.Card.endTurn) {
                BattleController.i.EndPlayerTurn();
            }
        }
        
        /// <summary>
        /// Chooses the ideal-target flag by the card's target kind. Front and last enemy compare
        /// the ideal target with the first target by reference, and biggest and smallest enemy
        /// compare HP, so a tie also counts. Any-enemy and all-enemies cards always count as ideal,
        /// and the rest never do. The compared kinds need a non-empty list, since First throws on
        /// an empty one.
        /// </summary>
        static bool IsIdealTarget(CardObject usedCard, List<UnitView> _targets) {
            bool idealTarget = false;
            switch (usedCard.Card.Target) {
                case CardTarget.FrontEnemy:
                    idealTarget = usedCard.idealTarget == _targets.First();
                    break;
                case CardTarget.AnyEnemy:
                    idealTarget = true;
                    break;
                case CardTarget.LastEnemy:
                    idealTarget = usedCard.idealTarget == _targets.First();
                    break;
                case CardTarget.BiggestEnemy:
                    idealTarget = usedCard.idealTarget.HP == _targets.First().HP;
                    break;
                case CardTarget.SmallestEnemy:
                    idealTarget = usedCard.idealTarget.HP == _targets.First().HP;
                    break;
                case CardTarget.ALLEnemies:
                    // alvo ideal é ALL
                    idealTarget = true;
                    break;
                case CardTarget.Player:
                    break;
                case CardTarget.ALL:
                    break;
                case CardTarget.None:
                    break;
            }

            return idealTarget;
        }
    }
}
