/*
 * Keeps the score history in a static HighscoreData and persists it through SaveSystem under one
 * key. SaveData appends one run and writes the whole array, while LoadData replaces the in-memory
 * copy.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Score
{
    public static class ScoreManager
    {
        private const string SCORE_KEY = "/scores.dat";

        /// <summary>
        /// scores starts out null, so the read methods below need LoadData or SaveData to have run
        /// first.
        /// </summary>
        public static HighscoreData highscoreData = new HighscoreData();

        public static void SaveData(ScoreData scoreData)
        {
            var scores = new List<ScoreData>();
            // With no save on disk, the list starts empty and ignores whatever is in memory.
            if (HasSave())
                scores = highscoreData.scores.ToList();

            scores.Add(scoreData);

            highscoreData.scores = scores.ToArray();

            SaveSystem.Save(highscoreData, SCORE_KEY);
        }

        public static void LoadData()
        {
            highscoreData = SaveSystem.Load<HighscoreData>(SCORE_KEY);
        }

        public static List<ScoreData> GetAllScores()
        {
            return highscoreData.scores.ToList();
        }

        public static List<ScoreData> GetAllWinsScores()
        {
            return highscoreData.scores.Where(p => p.win).ToList();
        }

        public static int GetHighscore()
        {
            // Max throws on an empty sequence, so at least one score must exist.
            return GetAllScores().Max(p => p.score);
        }

        public static bool HasSave()
        {
            return SaveSystem.SaveExists(SCORE_KEY);
        }
    }
}
