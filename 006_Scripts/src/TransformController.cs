/*
 * Activates or deactivates its object from a bool, inverted when InvertValue is set. The getter
 * returns hierarchy activity without inversion.
 */
using UnityEngine;

public class TransformController : MonoBehaviour
{
    public bool InvertValue;

    public bool SetActive
    {
        get { return gameObject.activeInHierarchy; }
        set
        {
            if (InvertValue)
                gameObject.SetActive(!value);
            else
                gameObject.SetActive(value);
        }
    }
}
