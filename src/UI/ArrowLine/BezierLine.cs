/*
 * Builds a quadratic Bézier curve between the first and third given points. The control point is
 * raised by up to maxPoint2Yposition, depending on the horizontal distance, and the sampled points
 * are returned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.ArrowLine
{
    public class BezierLine
    {
        public static float vertexCount = 12;
        public static float point2Yposition = 2;
        public static float maxPoint2Yposition = 2;

        public static Vector3[] GetBezierLine(Vector3[] linePositions)
        {
            var positions = linePositions;

            // Uses magnitudes of x. Example: start x 1 and end x 1.5 give 0.5, so the control y is
            // 1 with a maximum of 2. Start x -3 and end x 2 give 2 - 3 = -1, which is clamped to
            // 0.
            var distance = Mathf.Clamp01(Mathf.Abs(positions[2].x) - Mathf.Abs(positions[0].x));
            point2Yposition = Mathf.Lerp(0, maxPoint2Yposition, distance);

            // Writes the control point into the caller's array.
            positions[1] = new Vector3((positions[0].x + positions[2].x) / 2, point2Yposition, 0);

            var pointList = new List<Vector3>();

            // Samples t in steps of 1/vertexCount; each point blends the two lerped tangents.
            for (float ratio = 0; ratio <= 1; ratio += 1 / vertexCount)
            {
                var tangent1 = Vector3.Lerp(positions[0], positions[1], ratio);
                var tangent2 = Vector3.Lerp(positions[1], positions[2], ratio);
                var curve = Vector3.Lerp(tangent1, tangent2, ratio);

                pointList.Add(curve);
            }

            return pointList.ToArray();
        }
    }
}
