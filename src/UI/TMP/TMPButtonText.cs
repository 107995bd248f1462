/*
 * Keeps a button's label in the current language every frame: PT_BR uses activeText and
 * inactiveText, and any other language uses the EUA variants. With a button set, the label's text
 * and color follow its interactable state; without one, the active text is always shown.
 */
using Assets.Scripts.Unit.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.TMP
{
    public class TMPButtonText : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] TextMeshProUGUI buttonTMP;

        [TextArea][SerializeField] string activeText;
        [TextArea][SerializeField] string inactiveText;

        [TextArea][SerializeField] string activeTextEUA;
        [TextArea][SerializeField] string inactiveTextEUA;
        private void Update()
        {
            var activeTextLanguage = PlayerSettingsController.language == Languages.PT_BR ? activeText : activeTextEUA;
            var inactiveTextLanguage = PlayerSettingsController.language == Languages.PT_BR ? inactiveText : inactiveTextEUA;
            if (button != null)
            {
                buttonTMP.color = button.interactable ? button.colors.normalColor : button.colors.disabledColor;
                buttonTMP.text = button.interactable ? activeTextLanguage : inactiveTextLanguage;
            }
            else
            {
                buttonTMP.text = activeTextLanguage;
            }
        }

        /// <summary>
        /// Delegates the language switch to PlayerManager; the next Update shows the new text.
        /// </summary>
        public void ChangeLanguage()
        {
            PlayerManager.instance.ChangeLanguage();
        }
    }
}
