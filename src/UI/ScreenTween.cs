/*
 * Slides a UI panel in from off screen when it is enabled and back out on request, using DOTween
 * anchored-position tweens that last PlayerManager.ScreensTweenDuration. SetupTween derives an
 * off-screen start from originPosition, and GoTween moves to the fixed (persistentX, persistentY).
 * BackTween leaves toward the start or its mirror and then deactivates the object. OnDisable snaps
 * back to the start so the next enable slides in again.
 */
using Assets.Scripts.Unit.Player;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// None leaves the start at (0,0).
/// </summary>
public enum SpawnPos { Left, Up, Right, Down, None};
namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScreenTween : MonoBehaviour
    {
        [SerializeField] RectTransform rectTransform;
        [SerializeField] float persistentY;
        [SerializeField] float persistentX;
        [SerializeField] SpawnPos originPosition;
        [SerializeField] bool endOnCounterPosition;
        [SerializeField] bool dontExitPosition;

        Vector2 initialPos;
        Vector2 counterPos;
        float tweenDuration
        {
            get { return PlayerManager.ScreensTweenDuration; }
        }
        private Vector2 finalPos
        {
            get { return new Vector2(persistentX, persistentY); }
        }
        public void OnEnable()
        {
            // Kills any running tween first, so an unfinished BackTween cannot still deactivate
            // the re-enabled panel.
            rectTransform.DOKill();
            SetupTween();
        }
        public void SetupTween()
        {
            gameObject.SetActive(true);
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            float posX = 0;
            float posY = 0;

            switch (originPosition)
            {
                case SpawnPos.Left:
                    posX = 0 - rectTransform.rect.width;
                    break;
                case SpawnPos.Up:
                    posY = Screen.height;
                    break;
                case SpawnPos.Right:
                    posX = rectTransform.rect.width;
                    break;
                case SpawnPos.Down:
                    posY = 0 - Screen.height;
                    break;
            }
            // Example: Left with a width of 400 gives a start of (-400,0) and a counter position
            // of (400,0). The position is reset only when that start changes.
            if(initialPos != new Vector2(posX, posY))
            {
                initialPos = new Vector2(posX, posY);
                counterPos = new Vector2(posX, posY) * -1f;
                rectTransform.anchoredPosition = initialPos;
            }
            GoTween();
        }
        public void GoTween()
        {
            rectTransform.DOAnchorPos(finalPos, tweenDuration);
        }
        private void OnDisable()
        {
            rectTransform.anchoredPosition = initialPos;
        }
        public void BackTween()
        {
            // Panels marked dontExitPosition keep their place and stay active.
            if (dontExitPosition) { return; }
            rectTransform.DOKill();
            rectTransform.DOAnchorPos(endOnCounterPosition ? counterPos : initialPos, tweenDuration).OnComplete(() =>
            {
                rectTransform.anchoredPosition = initialPos;
                gameObject.SetActive(false);
            });
        }
    }
}
