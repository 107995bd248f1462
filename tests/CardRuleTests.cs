/*
 * Checks card rules, player statuses and enemy behaviour through full battles. BattleInRoom starts
 * a new game, sets the room, gives statuses and stacks named cards on top of the draw pile before
 * battle. EndTurnAndWait ends a turn and waits through the enemy turn until the player can act
 * again. Enemies are looked up by model name among the living ones, so each test expects one enemy
 * of that model.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Host;
using UnityEngine;
using Xunit;
using Pointer = UnityEngine.Pointer;

namespace Tests
{
    public class CardRuleTests : Game
    {
        /// <summary>
        /// Looks a status up by its name in UnitStatusDatabase.
        /// </summary>
        static UnitStatus Status(string name) => UnitStatusDatabase.GetElementByName(name);
        /// <summary>
        /// Returns the first living enemy of that model. First throws if there is none.
        /// </summary>
        static EnemyObject Enemy(string model) => Enemies.First(e => e.enemyModel.name == model);

        /// <summary>A battle in the given room; statuses are given to the player before it starts.</summary>
        void BattleInRoom(int room, string group, string[] statuses, params string[] topCards)
        {
            NewGame();
            // The room is set before StartBattle because SeedFor chooses among the groups whose
            // level range holds the room rounded up.
            GameController.GetPlayer.Room = room;
            // Statuses are added before Start so that their turn-start effects already apply on
            // the first turn.
            foreach (var s in statuses) GameController.GetPlayer.status.Add(Status(s));
            StartBattle(group, topCards);
        }

        /// <summary>
        /// Waits for EnemyTurn first, so that the second condition is met on the next player turn
        /// rather than the one just ended.
        /// </summary>
        static void EndTurnAndWait()
        {
            Play.Click("End Turn");
            Until(() => BattleController.i.battleState == GameState.EnemyTurn);
            Until(() => BattleController.i.battleState == GameState.PlayerTurn && BattleController.i.endTurnButton.interactable, 20);
        }

        [Fact]
        public void TauntNarrowsTheAimUnlessTheCardIgnoresItAndSpikesHitBack()
        {
            // Room 2 offers the Fortress group, with a Porcupine and a Guardian.
            BattleInRoom(2, "Fortress", new string[0], "Strike", "Backstab");
            var porcupine = Enemy("Porcupine");
            var guardian = Enemy("Guardian");
            // Strike cannot be aimed at the Porcupine: its HP stays 8 and the card goes back to
            // the hand.
            PlayCard("Strike", porcupine.gameObject);
            Assert.Equal(8, porcupine.unitView.HP);
            Assert.Contains(HandCards, c => c.Card.name == "Strike");
            Assert.True(porcupine.unitObject.boxCollider.enabled);
            // Backstab hits the Porcupine anyway. Seed 3 only makes the roll repeat from run to
            // run.
            PlayCard("Backstab", porcupine.gameObject, () => Random.InitState(3));
            Play.Frames(2);
            Assert.True(porcupine.unitView.HP < 8);
            // Hitting the Porcupine costs the player 2 of their 30 HP.
            Assert.Equal(30 - 2, Player.unitView.HP);
            PlayCard("Strike", guardian.gameObject, () => Random.InitState(3));
            Play.Frames(2);
            // The Guardian accepts Strike and loses HP from its 12.
            Assert.True(guardian.unitView.HP < 12);
        }

        [Fact]
        public void HealingLifestealAndDamageRestoringHealth()
        {
            BattleInRoom(0, "Slimes", new[] { "Lifesteal", "DOUBLEHEAL" }, "Potion", "Leech");
            Player.unitView.HP = 10;
            PlayCard("Potion", Player.gameObject);
            Play.Frames(2);
            // Potion heals 4, doubled by DOUBLEHEAL: 10 + 8 = 18. The Potion then sits on top of
            // the draw pile rather than in the discard pile.
            Assert.Equal(10 + 4 * 2, Player.unitView.HP);
            Assert.Equal("Potion", DeckController.i.DrawPile[0].name);
            var slime = Enemies.First();
            PlayCard("Leech", slime.gameObject, () => Random.InitState(3));
            Play.Frames(2);
            int dealt = 8 - slime.unitView.HP;
            // Leech restores 1 plus the damage it dealt, doubled. If it dealt 3, HP becomes 18 +
            // (1 + 3) * 2 = 26. The Leech card does not go to the discard pile.
            Assert.Equal(18 + (1 + dealt) * 2, Player.unitView.HP);
            Assert.DoesNotContain(DeckController.i.DiscardPile, c => c.name == "Leech");
        }

        [Fact]
        public void SkillsGainStatsDrawCardsAndActionPoints()
        {
            BattleInRoom(0, "Slimes", new string[0], "Rally", "Fortify", "Insight", "Curse");
            PlayCard("Rally", Player.gameObject);
            PlayCard("Fortify", Player.gameObject);
            Play.Frames(2);
            // Rally and Fortify raise ATA and DEF to 4 and spend 2 of the 3 points.
            Assert.Equal(4, Player.unitView.ATA);
            Assert.Equal(4, Player.unitView.DEF);
            Assert.Equal(1, Player.actionPoints);
            PlayCard("Insight", Player.gameObject);
            Play.Frames(2);
            // Insight leaves 2 points and refills the hand from the one remaining Curse to 3
            // cards.
            Assert.Equal(2, Player.actionPoints);
            Until(() => HandCards.Count == 3);
            PlayCard("Curse", Player.gameObject);
            // The Curse is refused and stays in the hand.
            Assert.Contains(HandCards, c => c.Card.name == "Curse");
        }

        [Fact]
        public void ExhaustDoublesBlockAndEndTurnEndsTheTurn()
        {
            BattleInRoom(0, "Slimes", new string[0], "Guard", "Shield Wall", "Last Stand");
            PlayCard("Guard", Player.gameObject);
            PlayCard("Shield Wall", Player.gameObject);
            // Guard gives 3 and Shield Wall adds 3 and doubles the total: (3 + 3) * 2 = 12. Shield
            // Wall is exhausted rather than discarded.
            Assert.Equal((3 + 3) * 2, Player.unitView.BLOCK);
            Assert.DoesNotContain(DeckController.i.DiscardPile, c => c.name == "Shield Wall");
            PlayCard("Last Stand", Player.gameObject);
            // Last Stand ends the turn itself: the button locks and the enemy turn begins.
            Assert.False(BattleController.i.endTurnButton.interactable);
            Until(() => BattleController.i.battleState == GameState.EnemyTurn);
        }

        [Fact]
        public void TurnStartStatuses()
        {
            BattleInRoom(0, "Slimes", new[] { "INIBLOCKX10", "ACTIONPOINT", "KEEPACTION", "INIDRAW", "DRAWPTURN", "AOEBEGINTURN", "KEEPHAND" });
            // The opening values are 10 block, 4 points and 6 cards, and each 8 HP slime is
            // already down to 7.
            Assert.Equal(10, Player.unitView.BLOCK);
            Assert.Equal(3 + 1, Player.actionPoints);
            Assert.Equal(4 + 2, HandCards.Count);
            Assert.All(Enemies, e => Assert.Equal(7, e.unitView.HP));
            EndTurnAndWait();
            // The 4 unspent points carry over onto the new 4, the hand holds 7 cards, and the
            // slimes lose another point.
            Assert.Equal(4 + 4, Player.actionPoints);
            Assert.Equal(7, HandCards.Count);
            Assert.All(Enemies, e => Assert.Equal(6, e.unitView.HP));
        }

        [Fact]
        public void KeepBlockCarriesTheBlockAndAtaFollowsDef()
        {
            BattleInRoom(0, "Slimes", new[] { "KEEPBLOCK", "ATA=>DEF" }, "Guard", "Fortify");
            PlayCard("Fortify", Player.gameObject);
            Play.Frames(2);
            // After Fortify, ATA matches DEF.
            Assert.Equal(Player.unitView.DEF, Player.unitView.ATA);
            PlayCard("Guard", Player.gameObject);
            int block = Player.unitView.BLOCK;
            EndTurnAndWait();
            // KEEPBLOCK carries the block over, and the slimes' 4 damage comes off it.
            Assert.Equal(block - 4, Player.unitView.BLOCK);
        }

        [Fact]
        public void EnemiesBuffTheTeamOrThemselves()
        {
            BattleInRoom(1, "Goblins", new string[0]);
            EndTurnAndWait();
            // After one enemy turn the Goblin's ATA goes from 3 to 4 and the Shaman's from 1 to 2,
            // and the Shaman shows its buff intent.
            Assert.Equal(3 + 1, Enemy("Goblin").unitView.ATA);
            Assert.Equal(1 + 1, Enemy("Shaman").unitView.ATA);
            Assert.True(Enemy("Shaman").buffIntentObject.activeSelf);
        }

        [Fact]
        public void AnEggHatchesOnItsSecondTurnKeepingItsHealth()
        {
            BattleInRoom(2, "Hatchery", new string[0], "Strike");
            var egg = Enemy("Egg");
            // The Egg shows no intent, and hitting it does not end the battle.
            Assert.True(egg.noneIntentObject.activeSelf);
            PlayCard("Strike", egg.gameObject, () => Random.InitState(3));
            Assert.Equal(GameState.PlayerTurn, BattleController.i.battleState);
            int hp = egg.unitView.HP;
            EndTurnAndWait();
            // After the first enemy turn the Egg is in its pre-buff turn. After the second it
            // becomes a Dragonling with the HP it had and 10 max HP.
            Assert.True(egg.preBuffTurn);
            EndTurnAndWait();
            Assert.Equal("Dragonling", egg.enemyModel.name);
            Assert.Equal(hp, egg.unitView.HP);
            Assert.Equal(10, egg.unitView.MHP);
        }

        [Fact]
        public void ALoneNecromancerSummonsOnItsSecondTurn()
        {
            BattleInRoom(3, "Necromancer", new string[0]);
            EndTurnAndWait();
            // After one turn the lone Necromancer shows its spawn intent. After the next, a Bat
            // follows it in the enemy list.
            Assert.True(Enemy("Necromancer").spawnIntentObject.activeSelf);
            EndTurnAndWait();
            Assert.Equal(new[] { "Necromancer", "Bat" }, BattleController.i.Enemies.Select(e => e.enemyModel.name));
        }

        [Fact]
        public void TheMotherSlimeSplitsOnDeathPassingItsBonuses()
        {
            BattleInRoom(4, "Mother Slime", new string[0]);
            // Room 4 is the boss room and plays the boss music.
            Assert.Equal("Boss LOOP", Music);
            EndTurnAndWait();
            var mother = Enemy("Mother Slime");
            Assert.Equal(1, mother.unitView.BonusATA);
            // 99 damage to all enemies kills the Mother Slime. The Slime it leaves behind inherits
            // its bonus ATA: 2 + 1 = 3.
            BattleController.i.DealDamageToAllEnemies(99);
            Until(() => mother == null);
            Play.Frames(2);
            var slime = Assert.Single(Enemies);
            Assert.Equal("Slime", slime.enemyModel.name);
            Assert.Equal(2 + 1, slime.unitView.ATA);
            // The battle carries on at PlayerTurn, and only the Mother Slime counts as defeated so
            // far.
            Assert.Equal(GameState.PlayerTurn, BattleController.i.battleState);
            Assert.Equal(1, GameController.GetPlayer.MonsterDefeated);
        }
    }
}
