using TMPro;
using UnityEngine;
namespace Assets.Scripts.Controllers {
    public class TimeManager : MonoBehaviour {
        public static System.DateTime gameRealStartTime;
        public static System.DateTime gameStartTime;
        public static System.DateTime gameEndTime;
        /// <summary>
        /// While gameEndTime is at its default the clock runs to now. After EndTimer it stays
        /// frozen.
        /// </summary>
        public static System.TimeSpan gameDuration => ( gameEndTime == default ? System.DateTime.Now : gameEndTime ) - gameStartTime;
        /// <summary>
        /// Counts whole hours, so 1 day 2 h 3 m 4 s shows "26:03:04".
        /// </summary>
        public static string gameDurationString => ( (int)gameDuration.TotalHours ).ToString( "00" ) + ":" + gameDuration.Minutes.ToString( "00" ) + ":" + gameDuration.Seconds.ToString( "00" );

        public TextMeshProUGUI timerTMP;
        public string timerText;
        public string timerTextEUA = "Game Time:";
        public static void NewTimer() {
            TimeManager.gameStartTime = TimeManager.gameRealStartTime = System.DateTime.Now;
            TimeManager.gameEndTime = default;
        }
        public static void EndTimer() {
            TimeManager.gameEndTime = System.DateTime.Now;
        }
        /// <summary>
        /// Back-dates the start so the clock resumes from the saved duration. A saved 00:10:00 sets
        /// the start to now minus 10 minutes, and the clock runs again.
        /// </summary>
        public static void LoadTimer( System.TimeSpan _gameDuration ) {
            TimeManager.gameStartTime = System.DateTime.Now - _gameDuration;
            TimeManager.gameEndTime = default;
        }

        private void Update() {
            if( timerTMP == null ) return;
            timerTMP.text = ( PlayerSettingsController.language == Languages.PT_BR ? timerText : timerTextEUA) + gameDurationString;
        }
    }

}
