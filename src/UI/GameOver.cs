/*
 * Builds the end-of-run screen when enabled. It scores the run, saves that score with difficulty,
 * rooms reached, duration, win flag and end time, deletes the player's save, and then fills the
 * labels in the current language. The score is rooms reached scaled by difficulty plus enemies
 * defeated, times ten, with a time bonus added only on a win.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Map;
using Assets.Scripts.Score;
using Assets.Scripts.Unit.Player;
using System;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class GameOver : MonoBehaviour
    {
        [SerializeField] private string victoryString = "VITÓRIA";
        [SerializeField] private string victoryStringEUA = "VICTORY";
        [SerializeField] private string defeatString = "DERROTA";
        [SerializeField] private string defeatStringEUA = "DEFEAT";
        [SerializeField] private TextMeshProUGUI enemiesDefeatedTMP;
        [SerializeField] private TextMeshProUGUI levelReachedTMP;
        [SerializeField] private TextMeshProUGUI scoreTMP;
        [SerializeField] private TextMeshProUGUI highscoreTMP;
        [SerializeField] private TextMeshProUGUI gameDurationTMP;
        [SerializeField] private TextMeshProUGUI unlockTMP;
        [SerializeField] private TextMeshProUGUI victoryDefeatTMP;
        [SerializeField] private string unlockBaseString;
        [SerializeField] private string unlockBaseStringEUA;
        [SerializeField] private string unlockCharacterToReplace;

        private int enemiesDefeated => GameController.GetPlayer.MonsterDefeated;

        private int levelReached => Mathf.FloorToInt(GameController.GetPlayer.Room);

        private int dificultLevel => PlayerController.i.Player.DificultLevel;
        private int maxUnlockedDificultLevel => ScoreManager.GetAllWinsScores().Max(p => p.difficult);

        private bool win => levelReached >= MapObject.i.MaxRooms;

        #region Init
        private void OnEnable()
        {
			var score = ScoreCalc();
            ScoreManager.SaveData(new ScoreData(score, dificultLevel, levelReached, TimeManager.gameDuration, win, TimeManager.gameEndTime));
            PlayerController.DeleteSave();

			// Portuguese picks the PT_BR strings; any other language gets the English ones.
			var victoryDefeatText = (win) ? (PlayerSettingsController.language == Languages.PT_BR) ? victoryString : victoryStringEUA
							   : (PlayerSettingsController.language == Languages.PT_BR) ? defeatString : defeatStringEUA;
			victoryDefeatTMP.text = victoryDefeatText;

			// The unlock note shows only on a win below the maximum difficulty, at the highest
			// difficulty won so far; the win history is read only when the first two checks pass.
			unlockTMP.gameObject.SetActive(win && dificultLevel < PlayerManager.instance.maxDifficult && dificultLevel == maxUnlockedDificultLevel);
			var unlockBaseText = PlayerSettingsController.language == Languages.PT_BR ? unlockBaseString : unlockBaseStringEUA;
			// The placeholder becomes the next difficulty, so a win at difficulty 2 reads 3; the
			// text is set even while the label is hidden.
			unlockTMP.text = unlockBaseText.Replace(unlockCharacterToReplace, $"{dificultLevel + 1}");

			enemiesDefeatedTMP.text = enemiesDefeated.ToString();
            levelReachedTMP.text = $"{levelReached}/{MapObject.i.MaxRooms}";
            scoreTMP.text = score.ToString();

            gameDurationTMP.text = TimeManager.gameDurationString ?? "";

            highscoreTMP.text = (score > ScoreManager.GetHighscore()) ? score.ToString() : ScoreManager.GetHighscore().ToString();
		}
        #endregion

        private int ScoreCalc()
        {
            int score = 0;

            score += levelReached * 10 * (dificultLevel + 1);
            score += enemiesDefeated * 7;

            double seconds = TimeManager.gameDuration.TotalSeconds;
            double maxTimeSeconds = new TimeSpan(0, 15, 0).TotalSeconds;
            double timeBonusMultiplier = 2.75;
            double timeBonus = Math.Max(0, maxTimeSeconds - seconds) * timeBonusMultiplier;

            // Example: 5 rooms at difficulty 1 and 10 enemies give 5*10*2 + 10*7 = 170, which
            // becomes 1700 after the times-ten step; a winning 10-minute run adds (900 - 600) *
            // 2.75 = 825, for 2525. Runs of 15 minutes or more get no bonus.
            return score * 10 + ((win) ? (int)timeBonus : 0);
        }
	}
}
