/*
 * Exposes the GameObject's active state as a bool that can be inverted when set.
 */
using UnityEngine;

namespace Evolution.UI
{
    public class TransformController : MonoBehaviour
    {
        public bool InvertValue = false;

        public bool SetActive
        {
            get
            {
                // Not inverted: with InvertValue on, setting true deactivates the object, and
                // reading then gives false.
                return gameObject.activeInHierarchy;
            }

            set 
            {
                if (InvertValue)
                    gameObject.SetActive(!value);
                else 
                    gameObject.SetActive(value);
            }
        }
    }
}
