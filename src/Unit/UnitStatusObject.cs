/*
 * Displays one status icon and its amount. OnEnable and Update run the same refresh, so changes to
 * statusModel or amount show on the next frame without other calls.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Unit
{
    public class UnitStatusObject : MonoBehaviour
    {
        public UnitStatus statusModel;
        public Image artwork;
        public int amount;
        public TextMeshProUGUI amountTMP;
       

        /// <summary>
        /// Runs when activated, so statusModel must already be set. UnitStatusManager assigns it
        /// before calling SetActive(true).
        /// </summary>
        public void OnEnable()
        {
            artwork.sprite = statusModel.Artwork;

            // The amount text is shown only for statuses flagged ShowAmount. The text is written
            // either way.
            if (statusModel.ShowAmount)
            {
                amountTMP.gameObject.SetActive(true);
            }
            else
            {
                amountTMP.gameObject.SetActive(false);
            }

            amountTMP.text = amount.ToString();
        }

        public void Update()
        {
            artwork.sprite = statusModel.Artwork;

            if (statusModel.ShowAmount)
            {
                amountTMP.gameObject.SetActive(true);
            }
            else
            {
                amountTMP.gameObject.SetActive(false);
            }

            amountTMP.text = amount.ToString();
        }
    }

}
