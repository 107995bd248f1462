/*
 * The statistics panel. Each time it is enabled it reloads the saved scores if a save exists,
 * derives counts and durations from them, and writes the results to its text fields. Longest and
 * fastest run use only won runs, while total time sums every run.
 */
using System;
using System.Linq;
using Assets.Scripts.Score;
using TMPro;

namespace Assets.Scripts.TitleScreen
{
    public class StatisticsOptions : UnityEngine.MonoBehaviour
    {
        public TextMeshProUGUI gamesPlayedTMP;
        public TextMeshProUGUI highscoreTMP;
        public TextMeshProUGUI victoryCountTMP;
        public TextMeshProUGUI defeatCountTMP;
        public TextMeshProUGUI longestRunTMP;
        public TextMeshProUGUI fastestRunTMP;
        public TextMeshProUGUI totalTimePlayedTMP;

        private int gamesPlayed;
        private int highscore;
        private int victoryCount;
        private int defeatCount;
        private TimeSpan longestRun;
        private TimeSpan fastestRun;

        private TimeSpan totalTimePlayed;
        private void OnEnable()
        {
            if (ScoreManager.HasSave())
                ScoreManager.LoadData();

            var all = ScoreManager.GetAllScores();
            var wins = ScoreManager.GetAllWinsScores();

            gamesPlayed = all.Count;
            // GetHighscore needs at least one stored score.
            highscore = ScoreManager.GetHighscore();
            victoryCount = wins.Count();
            // Every run that is not a win counts as a defeat.
            defeatCount = gamesPlayed - victoryCount;
            // With no wins, both the longest and the fastest run show 00:00:00.
            longestRun = wins.Any() ? TimeSpan.FromMilliseconds(wins.Max(p => p.gameDuration.TotalMilliseconds)) : TimeSpan.Zero;
            fastestRun = wins.Any() ? TimeSpan.FromMilliseconds(wins.Min(p => p.gameDuration.TotalMilliseconds)) : TimeSpan.Zero;
            // Durations are summed in milliseconds and rebuilt into a TimeSpan. For example, runs
            // of 1.5 h and 2 h give 03:30:00.
            totalTimePlayed = TimeSpan.FromMilliseconds(all.Sum(p => p.gameDuration.TotalMilliseconds));

            SetTexts();
        }

        public void SetTexts()
        {
            gamesPlayedTMP.text = gamesPlayed.ToString();
            highscoreTMP.text = highscore.ToString();
            victoryCountTMP.text = victoryCount.ToString();
            defeatCountTMP.text = defeatCount.ToString();
            longestRunTMP.text = TimeSpanToString(longestRun);
            fastestRunTMP.text = TimeSpanToString(fastestRun);
            totalTimePlayedTMP.text = TimeSpanToString(totalTimePlayed);
        }

        /// <summary>
        /// Formats whole hours, minutes and seconds as two digits at least. For example, 1h 5m 3s
        /// becomes 01:05:03 and 25h becomes 25:00:00.
        /// </summary>
        public string TimeSpanToString(TimeSpan timeSpan)
        {
            return ((int)timeSpan.TotalHours).ToString("00") + ":"
                   + timeSpan.Minutes.ToString("00") + ":"
                   + timeSpan.Seconds.ToString("00");
        }
    }
}
