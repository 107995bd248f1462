/*
 * Drives whole battles through the real game, with a fresh game for each test from the Game base.
 * A test seeds which enemy group comes, puts named cards on top of the draw pile, then plays cards
 * with the simulated pointer: it presses a card, drags it onto a target and releases it.
 * NextRollBetween fixes the rolls by reseeding the game's Random just before a card is released,
 * so that its next two draws land in chosen ranges. In these tests a roll in (0, 5] is a crit and
 * one in (5, 100] is normal. Until waits on battle state and Play.Frames steps frames. The
 * assertions read HP, block, action points, the hand and the save.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Map;
using Assets.Scripts.UI;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Cards;
using Xunit;
using Pointer = UnityEngine.Pointer;

namespace Tests
{
    public class BattleTests : Game
    {
        [Fact]
        public void WinningTheLastEnemyAdvancesHalfARoomAndReturnsToPreBattle()
        {
            // The Slimes group has two enemies of 8 HP each. The three Whirlwinds go on top of the
            // draw pile, so they are in the opening hand.
            NewBattle("Slimes", "Whirlwind", "Whirlwind", "Whirlwind");
            // The first two Whirlwinds roll above 5 on both targets, so each deals 3 to every
            // slime and leaves it at 8 - 6 = 2. The third, unseeded Whirlwind then finishes both
            // slimes whether it crits or not.
            for (int i = 0; i < 2; i++) PlayCard("Whirlwind", Player.gameObject, () => NextRollBetween(5, 100, 5, 100));
            // The third card is pressed, dragged and released by hand rather than through
            // PlayCard, so the test waits on the enemy count instead of on
            // CardController.UsingCard.
            Pointer.Press(HandCards.First(c => c.Card.name == "Whirlwind").gameObject);
            Play.Frames(2);
            Pointer.DragTo(Player.gameObject);
            Play.Frames(3);
            Pointer.Release();
            Until(() => Enemies.Count == 0);
            // With every enemy dead the state is still PlayerTurn. It reaches PreStart only after
            // the press and release on the last hand object below.
            Assert.Equal(GameState.PlayerTurn, BattleController.i.battleState);
            Pointer.Press(HandCards.Last().gameObject);
            Pointer.Release();
            Until(() => BattleController.i.battleState == GameState.PreStart, 20);
            // The room goes from 0 to 0.5 and both slimes count as defeated. The save read back by
            // LoadPlayerData holds the same room.
            Assert.Equal(0.5f, GameController.GetPlayer.Room);
            Assert.Equal(2, GameController.GetPlayer.MonsterDefeated);
            Assert.Empty(HandCards);
            Assert.Equal(0.5f, PlayerController.LoadPlayerData().Room);
            Assert.Equal("prebattle screen", ScreensController.i.activeScreen);
            // Restart resets Debug.Errors to 0, so this checks that no error was logged during the
            // whole test.
            Assert.Equal(0, Debug.Errors);
        }

        [Fact]
        public void KillingTheLastEnemyWithTheLastCardInTheHandStillWins()
        {
            NewGame();
            // ACTIONPOINT raises the turn's points from 3 to 4, enough for all four top cards, so
            // the last Whirlwind empties the hand.
            GameController.GetPlayer.status.Add(Assets.Scripts.Unit.UnitStatusDatabase.GetElementByName("ACTIONPOINT"));
            StartBattle("Slimes", "Guard", "Whirlwind", "Whirlwind", "Whirlwind");
            PlayCard("Guard", Player.gameObject);
            for (int i = 0; i < 3; i++) PlayCard("Whirlwind", Player.gameObject, () => NextRollBetween(5, 100, 5, 100));
            // The battle must still reach PreStart and advance the room even though no card is
            // left in the hand.
            Until(() => BattleController.i.battleState == GameState.PreStart, 20);
            Assert.Equal(0.5f, GameController.GetPlayer.Room);
        }

        /// <summary>Seeds the game's Random so that its next roll (a card's crit roll) is within the range, and the one after within the second.</summary>
        static void NextRollBetween(float min, float max, float thenMin = -1, float thenMax = 100)
        {
            // Tries seeds from 1 upward with no upper limit, so ranges that no seed satisfies loop
            // forever. A range 0.01 wide out of 100 matches about one seed in 10,000.
            for (int seed = 1; ; seed++)
            {
                UnityEngine.Random.InitState(seed);
                // Both draws are in [0, 100). Each check excludes its lower bound and includes its
                // upper one, so the defaults of -1 and 100 accept any second roll.
                float roll = UnityEngine.Random.Range(0f, 100f), then = UnityEngine.Random.Range(0f, 100f);
                // Reseeding with the found seed rewinds the generator, so the next two draws are
                // exactly the two just checked.
                if (roll > min && roll <= max && then > thenMin && then <= thenMax) { UnityEngine.Random.InitState(seed); return; }
            }
        }

        /// <summary>
        /// Front is the living enemy with the smallest x and Back the one with the largest. Both
        /// are recomputed on every read. The Strike test shows that the smallest-x enemy gets the
        /// front-enemy bonus.
        /// </summary>
        static EnemyObject Front => Enemies.OrderBy(e => e.transform.position.x).First();
        static EnemyObject Back => Enemies.OrderBy(e => e.transform.position.x).Last();

        [Fact]
        public void StartingTheBattleSavesSpawnsTheGroupRunsAndDrawsTheHand()
        {
            NewGame();
            // These are map nodes 1 to 6. The first is highlighted yellow and only the last two
            // are big nodes.
            var nodes = Enumerable.Range(1, 6).Select(i => Play.Find($"Node {i}").GetComponent<Node>()).ToList();
            Assert.Equal(Color.yellow, nodes[0].backgroundImage.color);
            Assert.Equal(new[] { false, false, false, false, true, true }, nodes.Select(n => n.bigNode));
            Play.Click("Start");
            // The save already records StartBattle as soon as Start is clicked, while the party is
            // still running in.
            Assert.Equal(GameState.StartBattle, PlayerController.LoadPlayerData().currentState);
            Assert.DoesNotContain(BattleController.i.Enemies, e => e.unitView.HP == 0);
            Assert.True(Assets.Scripts.BattleArea.PropsArea.Moving);
            Play.Frames(2);
            var sky = Play.Find("Background 1").GetComponent<UnityEngine.UI.RawImage>();
            // Divides the sky uvRect's x movement over one frame by that frame's delta time, which
            // gives the scroll speed per second at the chosen frame rate.
            float ScrollPerSecond(int fps) { Application.targetFrameRate = fps; var x = sky.uvRect.x; Play.Frames(1); return (sky.uvRect.x - x) / Time.deltaTime; }
            // Equal speeds at 60 and 20 fps, to three decimals, show that the scroll is scaled by
            // delta time. Unscaled, 20 fps would scroll at a third of the speed.
            Assert.Equal(ScrollPerSecond(60), ScrollPerSecond(20), 3);
            // ScrollPerSecond left the frame rate at 20, so it is set back to 60 for the rest of
            // the test.
            Application.targetFrameRate = 60;
            Assert.True(Player.unitObject.unitAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run"));
            Until(() => BattleController.i.battleState == GameState.PlayerTurn);
            // Click returns false because End Turn refuses input when PlayerTurn begins; it works
            // only once the button turns interactable.
            Assert.False(Play.Click("End Turn"));
            Until(() => BattleController.i.endTurnButton.interactable);
            Assert.Equal("Battle LOOP", Music);
            Assert.True(Player.unitObject.unitAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            var row = BattleController.i.Enemies.Select(e => e.transform.position).ToList();
            // Each enemy in BattleController's list stands further left than the one before it, at
            // the same height, so the list runs right to left.
            Assert.True(row.Zip(row.Skip(1), (a, b) => a.x > b.x && a.y == b.y).All(x => x));
            // The opening hand is 4 cards with 3 action points.
            Assert.Equal(4, HandCards.Count);
            Assert.Equal(3, Player.actionPoints);
            Assert.True(Play.Find("Tutorial Step 1").activeInHierarchy);
        }

        [Fact]
        public void TheTutorialStepsForwardAndBackAndIsSavedWhenItEnds()
        {
            NewBattle();
            Play.Click("Tutorial Next");
            Assert.True(Play.Find("Tutorial Step 2").activeInHierarchy);
            Play.Click("Tutorial Previous");
            Assert.True(Play.Find("Tutorial Step 1").activeInHierarchy);
            for (int i = 0; i < 3; i++) Play.Click("Tutorial Next");
            // Three Next clicks from step 1 close the tutorial. The wait is on the Tutorial
            // object's first child going inactive.
            Until(() => !Play.Find("Tutorial").transform.GetChild(0).gameObject.activeSelf);
            Play.Frames(2);
            Assert.True(PlayerSettingsController.playerSettings.TutorialEnded);
            // Restart keeps the same save folder, so the ended tutorial must be read back from
            // disk and stay hidden in the next battle.
            Restart();
            NewBattle();
            Assert.False(Play.Find("Tutorial").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void ACritOnOneTargetLeavesTheNextAtNormalDamage()
        {
            NewBattle("Slimes", "Whirlwind");
            // The first target's roll falls in (0.01, 5], a crit, and the second's in (5, 100], a
            // normal hit.
            PlayCard("Whirlwind", Player.gameObject, () => NextRollBetween(0.01f, 5, 5, 100));
            Play.Frames(2);
            // Whirlwind deals 3 normally and 6 on a crit, so the 8 HP slimes end at 2 and 5. The
            // values are sorted so the check does not depend on which slime took the crit.
            Assert.Equal(new[] { 8 - 6, 8 - 3 }, Enemies.Select(e => e.unitView.HP).OrderBy(hp => hp));
        }

        [Fact]
        public void AnAttackAimedAtAnEnemyDealsAtaTimesDamageWithTheIdealTargetBonus()
        {
            NewBattle("Slimes", "Strike", "Strike");
            var (front, back) = (Front, Back);
            var strike = HandCards.First(c => c.Card.name == "Strike");
            Pointer.Press(strike.gameObject);
            Play.Frames(2);
            // The pop-up shows 3 base damage and 4 against the front enemy. Hovering over the
            // front enemy previews that 4 as incoming damage before release.
            Assert.Equal("Deals 3 damage. Front enemy: 4.", Text("PopUp Text"));
            Pointer.DragTo(front.gameObject);
            Play.Frames(3);
            Assert.Equal(4, front.unitView.IncomingDamage);
            // Seeded just before release, so the roll made on release is a normal hit.
            NextRollBetween(5, 100);
            Pointer.Release();
            Until(() => !CardController.UsingCard);
            Play.Frames(2);
            // The front slime takes the bonus damage: 8 - 4 = 4.
            Assert.Equal(4, front.unitView.HP);
            PlayCard("Strike", back.gameObject, () => NextRollBetween(5, 100));
            Play.Frames(2);
            // The back slime gets no bonus: 8 - 3 = 5. The two Strikes spent 2 of the 3 points and
            // both went to the discard pile.
            Assert.Equal(5, back.unitView.HP);
            Assert.Equal(1, Player.actionPoints);
            Assert.Equal(2, DeckController.i.DiscardPile.Count(c => c.name == "Strike"));
        }

        [Fact]
        public void ACritDoublesTheDamageAndTheLowestRollKillsAtOnce()
        {
            NewBattle("Slimes", "Strike", "Strike");
            var (front, back) = (Front, Back);
            // A crit doubles Strike's 3 to 6, so the back slime drops to 8 - 6 = 2.
            PlayCard("Strike", back.gameObject, () => NextRollBetween(0.01f, 5));
            Play.Frames(2);
            Assert.Equal(2, back.unitView.HP);
            // A roll in (0, 0.01] kills the 8 HP front slime outright, so the test waits until its
            // object compares equal to null.
            PlayCard("Strike", front.gameObject, () => NextRollBetween(0, 0.01f));
            Until(() => front == null);
        }

        [Fact]
        public void EachIdealTargetRuleAddsItsBonus()
        {
            NewBattle("Bats", "Finisher", "Heavy Blow", "Backstab");
            // The Bats group holds a Bat and a Slime, told apart by model name.
            var (bat, slime) = (Enemies.First(e => e.enemyModel.name == "Bat"), Enemies.First(e => e.enemyModel.name == "Slime"));
            // Finisher kills the Bat with one normal hit.
            PlayCard("Finisher", bat.gameObject, () => NextRollBetween(5, 100));
            Until(() => bat == null);
            PlayCard("Heavy Blow", slime.gameObject, () => NextRollBetween(5, 100));
            Play.Frames(2);
            // Heavy Blow takes 4 and then 2 more from the slime's 8 HP, leaving 2, which the next
            // Backstab removes to win.
            Assert.Equal(8 - 4 - 2, slime.unitView.HP);
            PlayCard("Backstab", slime.gameObject, () => NextRollBetween(5, 100));
            Until(() => BattleController.i.battleState == GameState.WinBattle);
        }

        [Fact]
        public void FlurryHitsOnceMoreForEachEarlierAttack()
        {
            NewGame();
            GameController.GetPlayer.status.Add(Assets.Scripts.Unit.UnitStatusDatabase.GetElementByName("ACTIONPOINT"));
            StartBattle("Slimes", "Strike", "Strike", "Flurry");
            var (front, back) = (Front, Back);
            PlayCard("Strike", back.gameObject, () => NextRollBetween(5, 100));
            PlayCard("Strike", back.gameObject, () => NextRollBetween(5, 100));
            // With 4 points, two Strikes land on the back slime first. Flurry on the front slime
            // then takes 2 from its 8 HP.
            PlayCard("Flurry", front.gameObject, () => NextRollBetween(5, 100));
            Play.Frames(2);
            Assert.Equal(8 - 2, front.unitView.HP);
        }

        [Fact]
        public void ActionPointsAreSpentAndACardWithoutOneIsRefused()
        {
            NewBattle("Slimes", "Guard", "Guard", "Guard", "Guard");
            // Each Guard costs a point and gives 3 block, so three Guards spend all 3 points for 9
            // block.
            for (int i = 0; i < 3; i++) PlayCard("Guard", Player.gameObject);
            Assert.Equal(0, Player.actionPoints);
            Assert.Equal(9, Player.unitView.BLOCK);
            // At 0 points the fourth Guard stays in the hand and block stays at 9. The action
            // point display plays MissingAction on animator layer 1.
            PlayCard("Guard", Player.gameObject);
            Assert.Single(HandCards, c => c.Card.name == "Guard");
            Assert.Equal(9, Player.unitView.BLOCK);
            Assert.True(Player.actionPointsAnimator.GetCurrentAnimatorStateInfo(1).IsName("MissingAction"));
        }

        [Fact]
        public void AMoveableCardReleasedBelowTheBattleAreaIsNotPlayed()
        {
            NewBattle("Slimes", "Guard");
            var guard = HandCards.First(c => c.Card.name == "Guard");
            Pointer.Press(guard.gameObject);
            Play.Frames(2);
            // Dropping Guard onto another hand card, below the battle area, sends it back to the
            // hand: no point is spent and no block is gained.
            Pointer.DragTo(HandCards.Last(c => c != guard).gameObject);
            Play.Frames(2);
            Pointer.Release();
            Play.Frames(5);
            Assert.Contains(guard, HandCards);
            Assert.Equal(3, Player.actionPoints);
            Assert.Equal(0, Player.unitView.BLOCK);
        }

        [Fact]
        public void EnemiesAttackThroughTheBlockOneAfterAnother()
        {
            NewBattle("Slimes", "Guard");
            PlayCard("Guard", Player.gameObject);
            Assert.Equal(3, Player.unitView.BLOCK);
            Play.Click("End Turn");
            Until(() => BattleController.i.battleState == GameState.EnemyTurn);
            Until(() => BattleController.i.battleState == GameState.PlayerTurn && BattleController.i.endTurnButton.interactable, 20);
            // The player started at 30 HP. The 3 block absorbed part of the slimes' attacks and 1
            // got through, so together they dealt 4.
            Assert.Equal(29, Player.unitView.HP);
            // At the next player turn block is cleared and action points are refilled to 3.
            Assert.Equal(0, Player.unitView.BLOCK);
            Assert.Equal(2, HandCards.Count);
            Assert.Equal(3, Player.actionPoints);
        }

        [Fact]
        public void BatsAttackMultipleTimes()
        {
            NewBattle("Bats");
            // The Bat's intent reads 1x3, its damage and number of hits.
            Assert.Equal("1x3", BattleController.i.Enemies.First(e => e.enemyModel.name == "Bat").DamageTMP.text);
            Play.Click("End Turn");
            Until(() => BattleController.i.battleState == GameState.EnemyTurn);
            Until(() => BattleController.i.battleState == GameState.PlayerTurn, 20);
            // From 30 HP, the Bat's 3 and the Slime's 2 leave 25.
            Assert.Equal(30 - 3 - 2, Player.unitView.HP);
        }
    }
}
