/*
 * The title menu. On Start it shows Continue only when a player save exists and Statistics only
 * when a score save exists, then opens the touch-to-continue screen and starts the title music.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Score;
using Assets.Scripts.Unit.Player;

namespace Assets.Scripts.TitleScreen
{
    public class TitleMenu : UnityEngine.MonoBehaviour
    {
        public UnityEngine.GameObject newGameObject;
        public UnityEngine.GameObject continueObject;
        public UnityEngine.GameObject statisticsObject;
        void Start()
        {
            continueObject.SetActive(PlayerController.HasSave());
            statisticsObject.SetActive(ScoreManager.HasSave());
            TitleScreensController.ChangeScreen("Touch to continue");
            AudioManager.PlayBgm("Title");
        }

        public void NewGame()
        {
            // With no score history, a new game starts at once: the player save is deleted, a new
            // seed is set and the game scene loads. Otherwise the new-game options screen opens.
            if (!ScoreManager.HasSave())
            {
                PlayerController.DeleteSave();
                PlayerManager.SetNewSeed();
                SceneController.ChangeScene("Game_Scene");
            }
            else
            {
                TitleScreensController.ChangeScreen("NewGame Options");
            }
        }

        public void Continue()
        {
            PlayerManager.instance.Start();
            SceneController.ChangeScene("Game_Scene");
        }

        public void Statistics()
        {
            TitleScreensController.ChangeScreen("Statistics");
        }
    }
}
