/*
 * A serializable wrapper around the array of saved run scores, which is the object ScoreManager
 * writes and reads.
 */
namespace Assets.Scripts.Score
{
    [System.Serializable]
    public class HighscoreData
    {
        public ScoreData[] scores;
    }
}
