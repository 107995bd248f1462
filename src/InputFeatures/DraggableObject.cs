/*
 * Base behaviour for UI elements dragged with the pointer. Pointer down marks the object in the
 * static ActiveDraggableObject, and a drag moves only that marked object. Pointer up restores its
 * sibling order and clears the marker. Objects whose name contains "card" are also brought to the
 * front and lifted to the hand's active card height.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Hand;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.InputFeatures
{
    public abstract class DraggableObject : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler, IDragHandler, IDropHandler
    {
        public static GameObject ActiveDraggableObject;
        [SerializeField]
        private bool Draggable = true;
        public bool Moveable = true;
        public RectTransform rectTransform;
        [SerializeField] private int indexID;

        Canvas canvasParent { get => GameController.i.MainCanvas; }

        public void Awake()
        {
            if (rectTransform == null)
            {
                rectTransform = gameObject.GetComponent<RectTransform>();
            }
            // Starting sibling index; objects not named as cards never refresh it, so pointer up
            // restores this value.
            indexID = rectTransform.GetSiblingIndex();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (ActiveDraggableObject == null || ActiveDraggableObject != gameObject) return;
            if (!Moveable) return;

            // The pointer delta is in screen pixels, so it is divided by the canvas scale; a 10 px
            // move at scale 2 moves 5 units.
            Vector2 moveAmount = eventData.delta / canvasParent.scaleFactor;
            rectTransform.anchoredPosition += moveAmount;
        }
        public virtual void OnDrop(PointerEventData eventData)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (Draggable == false) return;
            ActiveDraggableObject = gameObject;
            if (gameObject.name.ToLower().Contains("card"))
            {
                indexID = rectTransform.GetSiblingIndex();
                // The last sibling draws on top of the other cards.
                rectTransform.SetAsLastSibling();
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, HandController.ActiveCardPosY);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            rectTransform.SetSiblingIndex(indexID);
            ActiveDraggableObject = null;
            GameController.ActiveHoldingCard = null;
        }
        public void ChangeMoveable(bool state)
        {
            Moveable = state;
        }
    }
}
