/*
 * Switches among named screen GameObjects. ChangeScreen matches a name case-insensitively and
 * remembers the previous screen. SetScreenVisibility then activates the match and either tweens
 * back or deactivates every other active screen. The safeString name returns to the previous
 * screen, and only the first instance survives Awake.
 */
using System.Linq;
using Assets.Scripts.Items;
using UnityEngine;

namespace Assets.Scripts.TitleScreen
{
    public class TitleScreensController : UnityEngine.MonoBehaviour
    {
        public static TitleScreensController i;
        public GameObject[] screens;
        public GameObject[] notificationIcons;
        public string safeString = "return";
        public string activeScreen;
        public string previousActiveScreen;
        public GameObject[] screensWithNoBg;

        void Awake()
        {
            // A later copy destroys itself, so the static i keeps pointing at the first
            // controller.
            if (i != null)
            {
                Destroy(gameObject);
                return;
            }
            i = this;
        }

        public static void ChangeScreen(string NameOfGameObject)
        {
            // Once ItemRewardManager.pickedItem is set, a request for "Reward Item" opens
            // "Inventory" instead.
            if (NameOfGameObject == "Reward Item")
            {
                if (ItemRewardManager.pickedItem)
                {
                    NameOfGameObject = "Inventory";
                }
            }
            NameOfGameObject = NameOfGameObject.ToLower();
            // A name that matches no screen and is not safeString leaves activeScreen empty.
            var activeScreenExists = (i.screens.Select(p => p.name.ToLower()).Contains(NameOfGameObject) || NameOfGameObject == i.safeString);
            // A return request keeps the stored previous screen. For example, going from inventory
            // to statistics sets previous to inventory, and a later return then reopens inventory.
            i.previousActiveScreen = NameOfGameObject == i.safeString ? i.previousActiveScreen : i.activeScreen;
            i.activeScreen = activeScreenExists ? NameOfGameObject : "";
            i.SetScreenVisibility();
        }

        void SetScreenVisibility()
        {
            // A return is resolved by calling ChangeScreen again. If the stored previous screen is
            // itself the safe string, it changes to "none" instead.
            if (activeScreen == i.safeString)
            {
                if (i.activeScreen == i.previousActiveScreen)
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
                var toBeActive = screens.Where(p => p.name.ToLower() == activeScreen).FirstOrDefault();
                toBeActive.SetActive(true);
                toBeActive.GetComponent<UI.ScreenTween>().OnEnable();
            }
            else
            {
                var toBeActive = screens.Where(p => p.name.ToLower() == activeScreen).FirstOrDefault();
                toBeActive.SetActive(true);
                var screenTween = toBeActive.GetComponent<UI.ScreenTween>();
                if (screenTween != null)
                {
                    screenTween.OnEnable();
                }
            }
            // Every other screen that is still active either plays its back tween or, when it has
            // no ScreenTween, is deactivated directly.
            foreach (var screentToBack in screens.Where(p => p.name.ToLower() != activeScreen && p.activeInHierarchy).ToList())
            {
                var screenTween = screentToBack.GetComponent<UI.ScreenTween>();
                if (screenTween == null)
                {
                    screentToBack.SetActive(false);
                    continue;
                }
                screenTween.BackTween();
            }
        }
    }
}
