/*
 * Spawns a touch effect prefab under this object at the world point of each new first touch or
 * left mouse press.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class TouchAnimationController : MonoBehaviour
    {

        public Camera cam;
        public GameObject touchAnimationObjectPrefab;

        public void Update()
        {
            bool clickMouse = Input.GetMouseButtonDown(0);
            bool touching = Input.touchCount > 0;
            if (!touching && !clickMouse) { return; }

            if (touching)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    CreateTouchVFX(Input.GetTouch(0).position);
                }
            }
            // This is not an else, so a frame with both a new touch and a mouse press creates two
            // effects.
            if (clickMouse)
            {
                CreateTouchVFX(Input.mousePosition);
            }
        }

        public void CreateTouchVFX(Vector3 originPosition)
        {
            var pos = cam.ScreenToWorldPoint(originPosition);
            // Flattened to z 0, so the effect sits on the 2D plane instead of at the camera's own
            // z.
            pos.z = 0;
            Instantiate(touchAnimationObjectPrefab, pos, Quaternion.identity, this.transform);
        }

    }
}
