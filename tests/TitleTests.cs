/*
 * Drives the title screen and its menus: the touch prompt, continuing a saved run, new-game
 * options, statistics, settings and resetting a run. Facts that need earlier runs first write
 * score data and call Restart so that the title reads it on load. Others win a first battle to
 * create a save. OpenNewGameOptions bundles the setup for the options screen.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Score;
using Assets.Scripts.TitleScreen;
using Assets.Scripts.UI;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TitleTests : Game
    {
        [Fact]
        public void TitleOpensOnTouchToContinueWithTheTitleMusicAndHidesMissingSaves()
        {
            Assert.Equal("touch to continue", TitleScreensController.i.activeScreen);
            Assert.Equal("Title LOOP", Music);
            Play.Click("Touch");
            Play.Frames(2);
            Assert.Equal("main menu", TitleScreensController.i.activeScreen);
            // With no save and no score on file, Continue and Statistics are both hidden.
            Assert.Throws<ArgumentException>(() => Play.Find("Continue"));
            Assert.Throws<ArgumentException>(() => Play.Find("Statistics"));
        }

        [Fact]
        public void ContinueRestoresTheSavedRun()
        {
            NewBattle("Slimes", "Whirlwind", "Whirlwind", "Whirlwind");
            for (int i = 0; i < 3 && Enemies.Count > 0; i++) PlayCard("Whirlwind", Player.gameObject);
            Until(() => BattleController.i.battleState == GameState.PreStart, 20);
            // The save is read before leaving, so the run restored by Continue can be compared
            // with it.
            var saved = PlayerController.LoadPlayerData();
            Play.Click("Settings Button");
            Play.Click("Title");
            Play.Frames(3);
            Play.Click("Touch");
            Play.Click("Continue");
            Until(() => GameController.i != null && BattleController.i.battleState == GameState.PreStart);
            Play.Frames(3);
            var player = GameController.GetPlayer;
            Assert.Equal(0.5f, player.Room);
            Assert.Equal(saved.Deck, player.Deck.Select(c => c.Name));
            // Items are compared by Name here, which gives the expected Espada Curta, unlike the
            // name field used elsewhere.
            Assert.Equal(new[] { "Espada Curta", null, null }, player.Inventory.EquipedItems.Select(s => s.itemModel?.Name));
            Assert.Empty(player.Inventory.InBag);
            Assert.Equal(saved.playerHP, Player.unitView.HP);
            Assert.Equal(saved.lastEnemyGroupName, PlayerController.i.lastEnemyGroupModel.name);
            Assert.Equal("prebattle screen", ScreensController.i.activeScreen);
        }

        [Fact]
        public void NewGameOptionsBoundTheDifficultyAndStartTheChosenClass()
        {
            OpenNewGameOptions(new ScoreData(900, 0, 6, TimeSpan.FromMinutes(12), true, DateTime.Now));
            // With a won score on file, difficulty 1 is preselected and Right is refused, so Click
            // returns false.
            Assert.Equal(1, PlayerManager.instance.dificultLevel);
            Assert.False(Play.Click("Dificult Right"));
            Assert.Equal("Hard: tougher enemies and a curse.", Text("Dificult Description"));
            Play.Click("Dificult Left");
            Play.Frames(2);
            Assert.Equal(0, PlayerManager.instance.dificultLevel);
            // Left is refused at 0; the next Right brings the difficulty back to 1 before the
            // class is chosen.
            Assert.False(Play.Click("Dificult Left"));
            Play.Click("Dificult Right");
            Play.Click("Class Left");
            Play.Frames(2);
            Assert.Equal("Ladino", Text("Class Name"));
            Assert.Equal("24", Text("Class HP"));
            Play.Click("Class Right");
            Play.Click("Class Right");
            Play.Frames(2);
            Assert.Equal("Rogue", PlayerManager.instance.PlayerClassTemplate.name);
            Play.Click("Start");
            Until(() => GameController.i != null && BattleController.i.battleState == GameState.PreStart);
            var player = GameController.GetPlayer;
            Assert.Equal(1, player.DificultLevel);
            // The started deck is the template deck followed by Insight and Curse, with DRAWPTURN
            // as the only status, a Wooden Shield in the bag and a maximum attack of 6.
            Assert.Equal(PlayerManager.instance.PlayerClassTemplate.Deck.Select(c => c.name).Concat(new[] { "Insight", "Curse" }), player.Deck.Select(c => c.name));
            Assert.Equal(new[] { "DRAWPTURN" }, player.status.Select(s => s.Name));
            Assert.Equal("Wooden Shield", Assert.Single(player.Inventory.InBag).itemModel.name);
            Assert.Equal(6, player.maxATAStats);
        }

        [Fact]
        public void NewGameOptionsAfterOnlyADefeatStayAtTheFirstDifficulty()
        {
            OpenNewGameOptions(new ScoreData(300, 0, 2, TimeSpan.FromMinutes(3), false, DateTime.Now));
            // With only a defeat on file the difficulty label reads 0 and cannot rise.
            Assert.Equal("0", Text("Dificult"));
            Assert.False(Play.Click("Dificult Right"));
            Assert.Equal(0, Debug.Errors);
        }

        void OpenNewGameOptions(ScoreData score)
        {
            // The score is saved before Restart, so the title loads it when building the options.
            ScoreManager.SaveData(score);
            Restart();
            Play.Click("Touch");
            Play.Click("New Game");
            Play.Frames(2);
            Assert.Equal("newgame options", TitleScreensController.i.activeScreen);
        }

        [Fact]
        public void StatisticsSumUpTheScoreFile()
        {
            ScoreManager.SaveData(new ScoreData(900, 0, 6, TimeSpan.FromMinutes(12), true, DateTime.Now));
            ScoreManager.SaveData(new ScoreData(300, 0, 2, TimeSpan.FromMinutes(3), false, DateTime.Now));
            Restart();
            Play.Click("Touch");
            Play.Click("Statistics");
            Play.Frames(2);
            // Trace: two runs played, highscore 900, one win and one defeat. Longest and Fastest
            // both show the 12-minute win rather than the 3-minute defeat, and Total Time is 12 +
            // 3 = 15 minutes.
            Assert.Equal(new[] { "2", "900", "1", "1", "00:12:00", "00:12:00", "00:15:00" },
                new[] { "Games Played", "Highscore", "Victories", "Defeats", "Longest Run", "Fastest Run", "Total Time" }.Select(Text));
            Play.Click("Back");
            Assert.Equal("main menu", TitleScreensController.i.activeScreen);
        }

        [Fact]
        public void LanguageMuteAndZoomSettingsAreKept()
        {
            Play.Click("Touch");
            Play.Click("Language");
            Play.Click("Mute");
            Play.Frames(3);
            // The Language click switches the text and logo to Portuguese; Mute silences the audio
            // source and swaps its icon.
            Assert.Equal("PORTUGUÊS", Text("Language Text"));
            Assert.Equal("Logo PT", Play.Find("Logo").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.True(AudioManager.instance.GetComponentInChildren<AudioSource>().mute);
            Assert.Equal("Sound Off", Play.Find("Mute").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Play.Click("New Game");
            Until(() => GameController.i != null && BattleController.i.battleState == GameState.PreStart);
            Play.Click("Settings Button");
            Play.Click("Zoom");
            // Zoom is toggled during the run, so after Restart both the language and the cleared
            // cameraZoom must come back from settings.
            Restart();
            Assert.Equal(Languages.PT_BR, PlayerManager.instance.language);
            Assert.False(PlayerSettingsController.playerSettings.cameraZoom);
            Play.Click("Touch");
            Play.Frames(2);
            Assert.Equal("PORTUGUÊS", Text("Language Text"));
        }

        [Fact]
        public void ResetGameRestartsTheRunAtTheFirstRoom()
        {
            NewBattle("Slimes", "Whirlwind", "Whirlwind", "Whirlwind");
            for (int i = 0; i < 3 && Enemies.Count > 0; i++) PlayCard("Whirlwind", Player.gameObject);
            Until(() => BattleController.i.battleState == GameState.PreStart, 20);
            var before = GameController.i;
            Play.Click("Settings Button");
            Play.Click("Restart");
            // Requiring a different GameController instance keeps the old run's controller from
            // ending the wait.
            Until(() => GameController.i != before && GameController.i != null && BattleController.i.battleState == GameState.PreStart);
            Assert.Equal(0, GameController.GetPlayer.Room);
            Assert.Equal(0, GameController.GetPlayer.MonsterDefeated);
            Assert.Equal(0, GameController.GetPlayer.DificultLevel);
            Assert.Equal("prebattle screen", ScreensController.i.activeScreen);
        }
    }
}
