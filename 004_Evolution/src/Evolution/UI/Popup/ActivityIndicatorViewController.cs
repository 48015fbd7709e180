/*
 * Spins an image around its Z axis every frame; RotationSpeed 5 gives 500 degrees per second.
 */
using UnityEngine;

namespace Evolution.UI.Popup
{
    public class ActivityIndicatorViewController : MonoBehaviour
    {
        public float RotationSpeed = 5f;

        public Transform Image;
        public string Text = "Lädt...";

        protected virtual void Update()
        {
            Image.Rotate(Vector3.forward * RotationSpeed * 100.0f * Time.deltaTime);
        }
    }
}
