/*
 * Draws the curved targeting arrow from OriginObject to the pointer while the mouse button or a
 * touch is held. Update prefers touch over mouse and converts the screen point into the shared
 * pointerPos and pointerDir. It then rebuilds the LineRenderer through BezierLine when the
 * endpoints move and rotates the head along the last segment. Releasing input, or a null
 * OriginObject, hides the line and clears OriginObject, so other code must set it again before the
 * next drag shows anything.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.ArrowLine
{
    public class ArrowLineObject : MonoBehaviour
    {
        public static GameObject OriginObject;
        [SerializeField] LineRenderer lineRenderer;
        [SerializeField] GameObject ArrowHead;
        [SerializeField] SpriteRenderer ArrowHeadSpriteRenderer;
        [SerializeField] int positionZ;

        [SerializeField] Vector3 startPos;
        [SerializeField] Vector3 endPos;

        public static Vector3 pointerPos;
        /// <summary>
        /// Unit direction in the XY plane from this object to the pointer, exposed for other code.
        /// </summary>
        public static Vector3 pointerDir;
        Camera cam { get { return Camera.main;} }

        private void Update()
        {
            bool clickMouse = Input.GetMouseButton(0);
            bool touching = Input.touchCount > 0;

            if ((!touching && !clickMouse) || OriginObject == null) { ChangeVisibilityOfLine(false); return; }

            if (touching)
            {
                TouchInputMethod();
            }
            else if (clickMouse)
            {
                MouseInputMethod();
            }
            else
            {
                ChangeVisibilityOfLine(false);
            }
            // The start colour keeps its current alpha; only the end and the head take the full
            // tint, which is red for an ideal target and white otherwise with the default statics.
            Color color = GameController.ActiveHoldingCard.isIdealTarget ? SelectElement.idealTargetColor : SelectElement.defaultColor;
            lineRenderer.startColor = new Color(color.r, color.g, color.b, lineRenderer.startColor.a); 
            lineRenderer.endColor = ArrowHeadSpriteRenderer.color = color;
        }

        private void TouchInputMethod()
        {
            Touch t = Input.GetTouch(0);
            UpdatePointerPos(t.position);
            ChangeVisibilityOfLine();
            if (startPos != OriginObject.transform.position) { UpdateStartPosition(); }
            if (endPos != pointerPos) { UpdateEndPosition(); }
        }

        private void MouseInputMethod()
        {
            Vector3 mPos = Input.mousePosition;
            UpdatePointerPos(mPos);
            ChangeVisibilityOfLine();
            if (startPos != OriginObject.transform.position) { UpdateStartPosition(); }
            if (endPos != pointerPos) { UpdateEndPosition(); }
        }

        void UpdatePointerPos(Vector2 position)
        {
            pointerPos = cam.ScreenToWorldPoint(position);
            pointerDir = pointerPos - this.transform.position;
            pointerDir.z = 0;
            pointerDir = pointerDir.normalized;
        }

        private void UpdateStartPosition()
        {
            // Sets a three-point line first; UpdateEndPosition then replaces it with the sampled
            // curve.
            lineRenderer.positionCount = 3;
            startPos = OriginObject.transform.position;
            startPos.z = positionZ;
            lineRenderer.SetPosition(0, startPos);
        }

        private void UpdateEndPosition()
        {
            endPos = pointerPos;
            // The end is flattened to z 0, while the start uses positionZ.
            endPos.z = 0;
            ArrowHead.transform.position = endPos;

            // The empty middle vector is a placeholder that GetBezierLine overwrites with the
            // control point.
            var newPositions = BezierLine.GetBezierLine(new Vector3[] { startPos, new Vector3(), endPos });

            lineRenderer.positionCount = newPositions.Length;
            lineRenderer.SetPositions(newPositions);
            ChangeAngleOfHead();
        }

        private void ChangeAngleOfHead()
        {
            // Uses the last two curve points, so the head follows the curve's final direction
            // rather than the straight start-to-end line.
            var fY = lineRenderer.GetPosition(lineRenderer.positionCount - 1).y - lineRenderer.GetPosition(lineRenderer.positionCount - 2).y;
            var fX = lineRenderer.GetPosition(lineRenderer.positionCount - 1).x - lineRenderer.GetPosition(lineRenderer.positionCount - 2).x;
            // Atan2 gives degrees from +X, and subtracting 90 makes an upward segment 0. Example:
            // a segment heading right gives 0 - 90 = -90.
            var angle = Mathf.Atan2(fY, fX) * 180 / Mathf.PI - 90;
            ArrowHead.transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        private void ChangeVisibilityOfLine()
        {
            // The line shows only while the held card is not Moveable.
            var value = !GameController.ActiveHoldingCard.Moveable;
            lineRenderer.enabled = value;
            ArrowHead.SetActive(value);
        }
        private void ChangeVisibilityOfLine(bool visibility)
        {
            OriginObject = visibility ? OriginObject : null;
            lineRenderer.enabled = visibility;
            ArrowHead.SetActive(visibility);
        }
    }
}
