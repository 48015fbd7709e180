/*
 * Resets a ScrollRect to its top each time the view appears; in Unity a vertical normalized
 * position of 1 is the top.
 */
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollBackToTop : MonoBehaviour, IViewController
    {
        private ScrollRect _scrollRect;


        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
        }

        public void OnViewDidAppear()
        {
            _scrollRect.verticalNormalizedPosition = 1;
        }

        public void OnViewDidDisappear()
        {
        }
    }
}
