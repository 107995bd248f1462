/*
 * Mirrors TMPbase's text into every label in TMPgroup each frame, writing only the labels whose
 * text differs.
 */
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.TMP
{
    public class TMPGroupText : MonoBehaviour
    {
        public TextMeshProUGUI TMPbase;
        public TextMeshProUGUI[] TMPgroup;

        TextMeshProUGUI[] TMPgroupToChange;

        public void Update()
        {
            // Rebuilt every frame; an empty result skips the write loop.
            TMPgroupToChange = TMPgroup.Where(p => p.text != TMPbase.text).ToArray();
            if (TMPgroupToChange.Length > 0)
            {
                UpdateTexts();
            }
        }

        private void UpdateTexts()
        {
            foreach (TextMeshProUGUI tmp in TMPgroupToChange)
            {
                tmp.text = TMPbase.text;
            }
        }
    }
}
