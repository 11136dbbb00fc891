/*
 * Small Vector2 helpers. MoveBy returns a shifted copy, and DistanceAbs returns the per-axis
 * absolute differences; for example, (1,5) and (4,2) give (3,3).
 */
using System;
using Microsoft.Xna.Framework;

namespace Commons
{
    public static class Vector2Ext
    {
        public static Vector2 MoveBy(this Vector2 position, float x, float y)
        {
            return new Vector2(position.X + x, position.Y + y);
        }

        /// <summary>Distance on each axis, without sign.</summary>
        public static Vector2 DistanceAbs(Vector2 a, Vector2 b)
        {
            return new Vector2(Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));
        }
    }
}
