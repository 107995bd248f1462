/*
 * A record of one finished run: its score, difficulty, rooms completed, duration, finish time and
 * whether it was won.
 */
using System;

namespace Assets.Scripts.Score
{
    [System.Serializable]
    public class ScoreData
    {
        public int score;
        public int difficult;
        public int completedRooms;
        public TimeSpan gameDuration;
        public DateTime finishedAt;
        public bool win;

        /// <summary>
        /// The parameter order puts win before finishedAt, which differs from the field order, so
        /// callers must pass arguments in this order.
        /// </summary>
        public ScoreData(int score,
                         int difficult,
                         int completedRooms,
                         TimeSpan gameDuration,
                         bool win,
                         DateTime finishedAt)
        {
            this.score = score;
            this.difficult = difficult;
            this.completedRooms = completedRooms;
            this.gameDuration = gameDuration;
            this.win = win;
            this.finishedAt = finishedAt;
        }
    }
}
