/*
 * Instantiates a prefab on demand or on Awake, optionally parenting it under this object and
 * placing its RectTransform at Position. Only the latest instance is remembered. The two-argument
 * Execute can destroy that instance before creating another, while the one-argument overload
 * leaves earlier copies in place.
 */
using UnityEngine;

namespace Evolution.UI.Popup
{
    public class InstantiatePrefab : MonoBehaviour
    {
        public bool ExecuteOnAwake = false;
        public bool ModifyPosition = false;
        public GameObject Prefab;
        public Vector2 Position = Vector2.zero;

        private GameObject _instance;

        private void Awake()
        {
            if (ExecuteOnAwake)
                Execute(true);
        }

        public GameObject Execute(bool parentToTransform = true)
        {
            return DoWork(parentToTransform);
        }

        public GameObject Execute(bool destroyExistingInstance, bool parentToTransform = true)
        {
            // Because _instance holds only the latest object, copies made by earlier
            // single-argument calls are not reached here.
            if (destroyExistingInstance && _instance != null)
                Destroy(_instance);

            return DoWork(parentToTransform);
        }

        private GameObject DoWork(bool parentToTransform)
        {
            if (parentToTransform)
            {
                _instance = Instantiate(Prefab);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position, which is what UI under a Canvas needs.
                _instance.transform.SetParent(transform, false);
                
                if (ModifyPosition)
                {
                    var rect = _instance.GetComponent<RectTransform>();
                    if (rect != null)
                    {
                        rect.anchoredPosition = Position;
                    }
                }
            }
            else
                _instance = Instantiate(Prefab);

            return _instance;
        }
    }
}
