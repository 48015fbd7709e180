/*
 * Serializable latitude/longitude pair in degrees, converted to pixels by MercatorMapper.
 */
using System;
namespace Evolution.Geo
{
    [Serializable]
    public class Location
    {
        public double Latitude;
        public double Longitude;

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
