/*
 * One map dot. Every frame it copies its state fields into the UI: the index text, one content
 * colour shared by the text and the icon, the big or small background sprite, and whether the icon
 * is visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Map
{
    public class Node : UnityEngine.MonoBehaviour
    {
        public Image backgroundImage;
        public Image nodeIcon;
        public bool showIcon;
        public bool bigNode;
        public Color contentColor = Color.white;

        [SerializeField]
        private Sprite bigNodeBGSprite;
        [SerializeField]
        private Sprite smallNodeBGSprite;
        [SerializeField]
        private TextMeshProUGUI lvlTMP;
        public int nodeIndex;

        void Update()
        {
            lvlTMP.text = nodeIndex.ToString();
            lvlTMP.color = nodeIcon.color = contentColor;
            backgroundImage.sprite = bigNode ? bigNodeBGSprite : smallNodeBGSprite;
            // The two background sprites can differ in size, so the image is resized to the sprite
            // just assigned.
            backgroundImage.SetNativeSize();
            nodeIcon.gameObject.SetActive(showIcon);
        }
    }
}
