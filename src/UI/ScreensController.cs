/*
 * Switches between named UI screens through the singleton i. ChangeScreen normalizes the name and
 * records the active and previous screen. SetScreenVisibility then shows the chosen screen with or
 * without the background image, starts the battle when all screens close during PreStart, and
 * tweens out or deactivates the others. Names are compared in lowercase, and the name in
 * safeString means go back.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Items;
using Assets.Scripts.Unit.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ScreensController : MonoBehaviour
    {
        public static ScreensController i;
        public GameObject[] screens;
        public GameObject[] notificationIcons;

        public Image imageBG;

        public Button imageButton;

        public string activeScreen;
        public string previousActiveScreen;
        public string safeString = "return";
        public GameObject[] screensWithNoBg;

        void Awake()
        {
            // Keeps the first instance; any later copy destroys its own GameObject.
            if (i != null)
            {
                Destroy(gameObject);
            }
            else
            {
                i = this;
            }
        }
        public static void ChangeScreen(string NameOfGameObject)
        {
            // This check runs before lowercasing, so only the exact "Reward Item" spelling is
            // redirected.
            if (NameOfGameObject == "Reward Item" && ItemRewardManager.pickedItem) { NameOfGameObject = "Inventory"; }

            NameOfGameObject = NameOfGameObject.ToLower();

            // An unknown name becomes "", which closes every screen; going back does not overwrite
            // previousActiveScreen.
            bool activeScreenExists = i.screens.Select(p => p.name.ToLower()).Contains(NameOfGameObject) || NameOfGameObject == i.safeString;
            i.previousActiveScreen = NameOfGameObject == i.safeString ? i.previousActiveScreen : i.activeScreen;
            i.activeScreen = activeScreenExists ? NameOfGameObject : "";
            i.SetScreenVisibility();
        }
        private void SetScreenVisibility()
        {
            imageButton.interactable = true;
            // After a loss, every request except the defeat screen is ignored.
            if (BattleController.i.battleState == GameState.Lose && activeScreen != "defeat") { return; }

            if (string.IsNullOrEmpty(activeScreen))
            {
                imageBG.enabled = false;
                // Closing all screens during PreStart saves, starts the battle and shows the
                // notification icons.
                if (BattleController.i.battleState == GameState.PreStart)
                {
                    PlayerController.SaveData(GameState.StartBattle);
                    BattleController.ChangeBattleState(GameState.StartBattle);
                    foreach (var icon in notificationIcons)
                    {
                        icon.SetActive(true);
                    }
                }
            }
            else
            {
                // The back action resolves to a real screen and calls ChangeScreen again, which
                // updates activeScreen before the loop below runs for this call. Example: on
                // inventory with previous map, return opens map and stores "return" as previous. A
                // second return then finds both equal and closes everything through "none".
                if(activeScreen == i.safeString)
                {
                    if (BattleController.i.battleState == GameState.PreStart && previousActiveScreen != "reward item")
                    {
                        ChangeScreen("PreBattle Screen");
                    }
                    else if (BattleController.i.battleState == GameState.Victory)
                    {
                        ChangeScreen("Victory");
                    }
                    else if(i.activeScreen == i.previousActiveScreen)
                    {
                        ChangeScreen("none");
                    }
                    else
                    {
                        ChangeScreen(previousActiveScreen);
                    }
                }
                else if (screensWithNoBg.Select(p => p.name.ToLower()).Contains(activeScreen))
                {
                    imageBG.enabled = false;
                    imageButton.interactable = false;
                    var toBeActive = screens.Where(p => p.name.ToLower() == activeScreen).FirstOrDefault();
                    toBeActive.SetActive(true);
                    toBeActive.GetComponent<ScreenTween>().OnEnable();
                }
                else
                {
                    imageBG.enabled = true;
                    var toBeActive = screens.Where(p => p.name.ToLower() == activeScreen).FirstOrDefault();
                    toBeActive.SetActive(true);

                    ScreenTween st = toBeActive.GetComponent<ScreenTween>();
                    if (st != null)
                    {
                        st.OnEnable();
                    }
                }
            }

            // Every other visible screen exits: it is tweened out if it has a ScreenTween,
            // otherwise deactivated at once.
            foreach (var otherScreen in screens.Where(p => p.name.ToLower() != activeScreen && p.activeInHierarchy).ToList())
            {
                ScreenTween st = otherScreen.GetComponent<ScreenTween>();
                if (st == null)
                {
                    otherScreen.SetActive(false);
                }
                else
                {
                    st.BackTween();
                }
            }
        }
    }
}
