/*
 * Mutable 2D float point, returned in pixels by MercatorMapper and printable for debugging.
 */
namespace Evolution.Geo
{
    public class Point
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Point(float x, float y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return $"Point (X:{X}, Y:{Y})";
        }
    }
}
