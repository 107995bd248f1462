/*
 * Moves a UI element back and forth forever: Start records its current anchored position, then
 * each leg tweens to the other end over duration seconds and starts the next leg when it
 * completes.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.UI
{
    public class ObjectTween : MonoBehaviour
    {
        public RectTransform target;
        public Vector2 startPosition;
        public Vector2 endPosition;

        public float duration = 1.25f;

        private void Start()
        {
            startPosition = target.anchoredPosition;

            BeginAnim();
        }

        private void BeginAnim()
        {
            target.DOAnchorPos(endPosition, duration, true).OnComplete(() => EndAnim());
        }
        private void EndAnim()
        {
            target.DOAnchorPos(startPosition, duration, true).OnComplete(() => BeginAnim());
        }
    }
}
