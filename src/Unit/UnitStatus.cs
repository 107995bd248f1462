/*
 * Asset for one status effect, with a name and description in two languages, an icon and an
 * amount. Its flags decide whether the icon and the amount are displayed.
 */
using UnityEngine;


namespace Assets.Scripts.Unit
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Novo Status", menuName = "Unit/Status")]
    public class UnitStatus : ScriptableObject
    {
        public string Name;
        public string NameEUA;
        [TextArea]
        public string Description;
        [TextArea]
        public string DescriptionEUA;
        public Sprite Artwork;
        public int Amount;
        public bool ShowIcon;
        public bool ShowAmount;

    }
}
