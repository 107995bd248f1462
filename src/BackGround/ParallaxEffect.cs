/*
 * Scrolls a RawImage's texture sideways by shifting its uvRect x each frame. It uses
 * ParallaxManager's speed while parallax is active, or its own continuousVelocity when inactive
 * and keepMoving is set, and it tints the image with the manager's current colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.BackGround
{
    public class ParallaxEffect : MonoBehaviour
    {
        [SerializeField] float ScrollFactor;
        [SerializeField] float PixelValue;

        [SerializeField] float continuousVelocity = 1f;

        [SerializeField] RawImage img;

        [SerializeField] bool dontChangeColor = false;
        [SerializeField] bool keepMoving = false;

        private bool active => ParallaxManager.Active;
        private float velocity => ParallaxManager.i.scrollVelocity;


        private void Update()
        {
            // The colour is copied even on frames where the scrolling below is skipped.
            if(!dontChangeColor) img.color = ParallaxManager.i.currentColor;

            if (!active | !gameObject.activeInHierarchy)
                return;

            float x = ScrollFactor * PixelValue * velocity * Time.deltaTime;

            if (img != null)
                img.uvRect = new Rect(new Vector2(img.uvRect.x + x, img.uvRect.y), new Vector2(img.uvRect.width, img.uvRect.height));
        }
        private void LateUpdate()
        {
            // This runs only when Update skipped scrolling because parallax is inactive, so the
            // two never scroll in the same frame.
            if (!keepMoving | active)
                return;

            float x = ScrollFactor * PixelValue * continuousVelocity * Time.deltaTime;

            if (img != null)
                img.uvRect = new Rect(new Vector2(img.uvRect.x + x, img.uvRect.y), new Vector2(img.uvRect.width, img.uvRect.height));
        }
    }
}
