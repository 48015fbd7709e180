/*
 * Projects a location onto pixel coordinates of a Mercator map, given the map's left and right
 * longitudes and bottom latitude, with y measured upward from the bottom edge.
 */
using UnityEngine;
namespace Evolution.Geo
{
    public class MercatorMapper : IGeoPointMapper
    {
        public Point ToPixels(float width, float height, float longLeft, float longRight, float latBottom, Location location)
        {
            var mapLonDelta = longRight - longLeft;
            var mapLatBottomRad = latBottom * Mathf.PI / 180f;
            var x = (float)(location.Longitude - longLeft) * (width / mapLonDelta);
            var latitude = (float) location.Latitude * Mathf.PI / 180f;

            // This is the map width scaled up to the full 360° and divided by 2π, which gives the
            // projection radius R in pixels.
            var worldWidth = width / mapLonDelta * 360f / (Mathf.PI * 2f);
            var mapOffsetY = worldWidth / 2f * Mathf.Log((1f + Mathf.Sin(mapLatBottomRad)) / (1f - Mathf.Sin(mapLatBottomRad)));
            // Mercator y = R/2·ln((1+sin φ)/(1−sin φ)); subtracting the bottom edge's value puts
            // latBottom at y = 0.
            var y = worldWidth / 2f * Mathf.Log((1f + Mathf.Sin(latitude)) / (1f - Mathf.Sin(latitude))) - mapOffsetY;

            return new Point(x, y);
        }
    }
}
