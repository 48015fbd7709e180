/*
 * Exposes one static ILog, created as an IHLogger before its first access.
 */
using UnityEngine;

namespace Evolution.EVODebug
{
    public class GaltaRio : MonoBehaviour
    {



        public static ILog Logger;


        static GaltaRio()
        {
            Logger = new IHLogger();
        }
    }
}
