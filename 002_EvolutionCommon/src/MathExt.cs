using UnityEngine;

namespace Evolution.Common
{
    public static class MathExt
    {
        /// <summary>
        /// The point at radius r and angle rad (radians, counter-clockwise from the x axis).
        /// </summary>
        public static Vector2 PolarToCartesian(float r, float rad)
        {
            return new Vector2(r * Mathf.Cos(rad), r * Mathf.Sin(rad));
        }

        public static bool IsInsideCircle(Vector2 point, Vector2 center, float radius)
        {
            var dx = point.x - center.x;
            var dy = point.y - center.y;
            return dx * dx + dy * dy <= radius * radius;
        }
    }
}
