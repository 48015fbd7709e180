/*
 * Reply giving the caller's latitude and longitude and the nearby players as RadarOpponent
 * entries.
 */
using Evolution.Social;
using UnityEngine;

namespace Evolution.Webservice.RestModels
{
    public class GetPlayersInVicinityResponse 
    {
        public float MyLatitude;
        public float MyLongitude;
        public RadarOpponent[] Players;
    }
}
