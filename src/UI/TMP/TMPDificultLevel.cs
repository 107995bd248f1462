/*
 * Shows the chosen difficulty when enabled and removes itself at level 0 or below.
 */
using Assets.Scripts.Unit.Player;
using TMPro;
using UnityEngine;
namespace Assets.Scripts.UI.TMP
{
    public class TMPDificultLevel : MonoBehaviour
    {
        public TextMeshProUGUI textTMP;

        int level
        {
            get { return PlayerManager.instance.dificultLevel; }
        }
        private void OnEnable()
        {
            if (level < 1)
            {
                // Destroy takes effect at the end of the frame, so the text line below still runs.
                Destroy(gameObject);
            }
            textTMP.text = level.ToString();
        }
    }
}
