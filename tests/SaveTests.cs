/*
 * Checks that score records and player settings survive a save and load through their controllers'
 * files. Each fact writes data, replaces the in-memory copy with an empty or default one so that
 * only the file can restore it, then loads and compares.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Score;
using Xunit;

namespace Tests
{
    public class SaveTests : Game
    {
        [Fact]
        public void ScoreManagerKeepsFinishedRunsInItsFile()
        {
            ScoreManager.SaveData(new ScoreData(900, 1, 6, TimeSpan.FromMinutes(12), true, DateTime.Now));
            ScoreManager.SaveData(new ScoreData(300, 0, 2, TimeSpan.FromMinutes(3), false, DateTime.Now));
            // Clearing highscoreData before LoadData makes the counts below come from the file,
            // not from memory.
            ScoreManager.highscoreData = new HighscoreData();
            ScoreManager.LoadData();
            Assert.Equal(2, ScoreManager.GetAllScores().Count);
            Assert.Equal(900, ScoreManager.GetHighscore());
            Assert.Equal(TimeSpan.FromMinutes(12), Assert.Single(ScoreManager.GetAllWinsScores()).gameDuration);
        }

        [Fact]
        public void PlayerSettingsKeepLanguageAndTutorialState()
        {
            PlayerSettingsController.playerSettings = new PlayerSettings(Languages.PT_BR, 1, false, true);
            PlayerSettingsController.SaveData();
            PlayerSettingsController.playerSettings = new PlayerSettings(Languages.none);
            PlayerSettingsController.LoadData();
            Assert.Equal(Languages.PT_BR, PlayerSettingsController.language);
            Assert.True(PlayerSettingsController.playerSettings.TutorialEnded);
            Assert.False(PlayerSettingsController.playerSettings.cameraZoom);
        }
    }
}
