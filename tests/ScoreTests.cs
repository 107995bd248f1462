/*
 * Follows the deck viewer and the end-of-run screens in the running game. One fact counts card
 * cells against the player's deck and the draw pile. The others play a run to defeat or victory
 * and read score, highscore, room, music and save state. Score expectations are written as the
 * arithmetic the shown value should equal.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.Score;
using Assets.Scripts.UI;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using Xunit;
using Pointer = UnityEngine.Pointer;

namespace Tests
{
    public class ScoreTests : Game
    {
        [Fact]
        public void DeckViewsShowOneCellPerCardWithItsCount()
        {
            NewGame();
            Play.Click("Deck Button");
            Play.Frames(3);
            var cells = Engine.SceneObjects().Where(g => g.name == "CardCell(Clone)" && g.activeInHierarchy).Select(g => g.GetComponent<CardCellView>()).ToList();
            // Distinct over the deck gives one cell per card, so the Strike copies share a cell
            // showing x3 while Pile Count reports all 10 cards.
            Assert.Equal(GameController.GetPlayer.Deck.Distinct().Count(), cells.Count);
            var strike = cells.Single(c => c.cardModel.name == "Strike");
            Assert.Equal("x3", strike.transform.Find("Count").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(Color.red, strike.transform.Find("Background Right").GetComponent<UnityEngine.UI.Image>().color);
            Assert.Equal("x10", Text("Pile Count"));
            Pointer.Press(strike.gameObject);
            Assert.Equal("Strike", Text("PopUp Name"));
            Pointer.Release();
            Play.Click("Screen BG");
            StartBattle();
            Play.Click("Draw Pile Button");
            Play.Frames(3);
            Assert.Equal("Draw Pile", Text("Pile Title"));
            Assert.Equal($"x{DeckController.i.DrawPile.Count}", Text("Pile Count"));
            Assert.Equal(DeckController.i.DrawPile.Count.ToString(), Text("Draw Pile Count"));
        }

        [Fact]
        public void DefeatShowsAndSavesTheScoreAndDeletesTheRun()
        {
            NewBattle("Slimes", "Whirlwind", "Whirlwind", "Whirlwind");
            // Whirlwind is played on the player up to three times while enemies remain, which wins
            // the first battle; a second battle at 1 HP then ends on the enemy turn.
            for (int i = 0; i < 3 && Enemies.Count > 0; i++) PlayCard("Whirlwind", Player.gameObject);
            Until(() => BattleController.i.battleState == GameState.PreStart, 20);
            StartBattle("Slimes");
            Player.unitView.HP = 1;
            Play.Click("End Turn");
            Until(() => ScreensController.i.activeScreen == "defeat", 20);
            Play.Frames(2);
            Assert.Equal("DEFEAT", Text("Result"));
            // Trace: (1 * 10 * 1 + 2 * 7) * 10 = (10 + 14) * 10 = 240, which also becomes the
            // highscore.
            Assert.Equal(((1 * 10 * 1) + 2 * 7) * 10, int.Parse(Text("Score")));
            Assert.Equal("240", Text("Highscore"));
            Assert.Equal("2", Text("Enemies Defeated"));
            Assert.Equal("1/6", Text("Room Reached"));
            // Defeat deletes the run save and switches to the game-over music.
            Assert.False(PlayerController.HasSave());
            Assert.Equal(240, ScoreManager.GetHighscore());
            Assert.Equal("Game over LOOP", Music);
        }

        [Fact]
        public void VictoryAfterTheLastRoomAddsTheTimeBonusAndUnlocksTheNextDifficulty()
        {
            NewGame();
            GameController.GetPlayer.Room = 5;
            StartBattle("Brutes");
            int kills = BattleController.i.Enemies.Count;
            BattleController.i.DealDamageToAllEnemies(99);
            Until(() => ScreensController.i.activeScreen == "victory", 20);
            Play.Frames(2);
            Assert.Equal("VICTORY", Text("Result"));
            int score = int.Parse(Text("Score"));
            // The score less the base (6 * 10 + kills * 7) * 10 must lie between (900 - 60) * 2.75
            // = 2310 and 900 * 2.75 = 2475.
            Assert.InRange(score - (6 * 10 + kills * 7) * 10, (900 - 60) * 2.75, 900 * 2.75);
            Assert.Equal("Difficulty 1 unlocked!", Text("Unlock"));
            Assert.Equal("6/6", Text("Room Reached"));
            Assert.True(Assert.Single(ScoreManager.GetAllWinsScores()).win);
            Until(() => Music == "Victory LOOP", 5);
            Play.Click("Title");
            Play.Frames(3);
            Play.Click("Touch");
            Play.Frames(2);
            // Back at the title, Statistics appears because a score now exists, and Continue is
            // absent.
            Assert.True(Play.Find("Statistics").activeInHierarchy);
            Assert.Throws<ArgumentException>(() => Play.Find("Continue"));
        }
    }
}
