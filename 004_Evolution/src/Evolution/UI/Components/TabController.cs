/*
 * Defines a serializable int UnityEvent for tab changes, a component that activates only the
 * content object matching a tab index, and a progress bar that stretches two RectTransforms to a
 * 0–1 value.
 */
using System;
using System.Runtime.CompilerServices;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Evolution.UI.Components
{
    [Serializable]
    public class TabChangedEvent : UnityEvent<int> { }
    public class TabContentController : MonoBehaviour
    {
        public GameObject[] Content;

        public void OnTabIndexChanged(int index)
        {
            for (var i = 0; i < Content.Length; i++)
            {
                // An index matching no slot, such as -1, deactivates every content object.
                Content[i].SetActive(i == index);
            }
        }
    }

    [ExecuteInEditMode]
    public class UIProgressBar : MonoBehaviour
    {
        [Range(0, 1)]
        public float Progress;
        public RectTransform ProgressBar;
        public RectTransform Thumb;

        private void Update()
        {
            // Progress is the right anchor as a fraction of the parent width, so 0.25 ends both
            // rects a quarter of the way across; edit mode updates preview the slider live.
            ProgressBar.anchorMax = new Vector2(Progress, ProgressBar.anchorMax.y);
            Thumb.anchorMax = new Vector2(Progress, Thumb.anchorMax.y);
        }
    }
}
