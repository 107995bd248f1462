// Stand-in for Unity's UI, event system and TextMeshPro (not their code): written from the calls
// the game and its host make.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class MaskableGraphic : Graphic { public bool maskable = true; }
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size; }
    }
    public class RawImage : MaskableGraphic { public Rect uvRect = new Rect(0, 0, 1, 1); }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
    }
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class Slider : Selectable
    {
        float min, max = 1, current;
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// horizontal starts false here, whereas Unity's ScrollRect starts with both horizontal and
        /// vertical true.
        /// </summary>
        public bool horizontal, vertical = true;
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// Moves content by the raw delta with no limits. Unity's ScrollRect only drags after
        /// OnBeginDrag, which is empty here, and by default pulls content back inside its viewport.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var canvas = content.GetComponentInParent<Canvas>();
            var d = eventData.delta / (canvas != null ? canvas.scaleFactor : 1);
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
        }
    }
    /// <summary>
    /// The default is opaque black here, whereas Unity's Shadow starts at half alpha.
    /// </summary>
    public class Shadow : MonoBehaviour { public Color effectColor = new Color(0, 0, 0, 1); }
    public class Outline : Shadow { }
    public class LayoutElement : MonoBehaviour { }
    public class RectOffset { public int left, right, top, bottom; }
    public class GridLayoutGroup : MonoBehaviour
    {
        public int constraintCount;
        public Vector2 cellSize;
        public RectOffset padding = new RectOffset();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.MaskableGraphic { public string text = ""; }
}
