/*
 * Holds the selected tab index. Awake subscribes to Clicked on every ITab in the children, and
 * each click, plus the call in Start, sets SelectedIndex, which broadcasts the index through
 * TabChangedEvent.
 */
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;

namespace Evolution.UI.Components
{
    public class UITabBar : MonoBehaviour
    {
        private int _selectedIndex;

        public int StartIndex = 0;

        public TabChangedEvent TabChangedEvent;

        public int SelectedIndex
        {
            get { return _selectedIndex; }

            private set
            {
                _selectedIndex = value;
                // Fires even when the index is unchanged, so clicking the current tab notifies
                // listeners again.
                TabChangedEvent?.Invoke(value);
            }
        }

        private void Awake()
        {
            var tabs = gameObject.GetInterfacesInChildren<ITab>();
            foreach (var tab in tabs)
            {
                tab.Clicked += OnTabClicked;
            }
        }

        private void OnTabClicked(int index)
        {
            SelectedIndex = index;
        }

        private void Start()
        {
            // Start runs after every Awake, so tabs that add listeners in their Awake receive the
            // initial index.
            SelectedIndex = StartIndex;
        }
    }
}
