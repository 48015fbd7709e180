using System;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI.Components
{
    /// <summary>
    /// A tab's index is its position under the nearest UITabBar, not its own sibling index, so tabs
    /// may sit inside wrapper objects.
    /// </summary>
    public class UITab : MonoBehaviour, ITab, IClickable
    {
        private Action<int> _clicked;
        private Graphic _image;
        private bool _isSelected;

        public Color Selected;
        public Color Unselected;

        public int Index { get; private set; }

        public void OnClick()
        {
            _clicked?.Invoke(Index);
        }

        public event Action<int> Clicked
        {
            add { _clicked += value; }
            remove { _clicked -= value; }
        }

        private void Awake()
        {
            var parent = GetComponentInParent<UITabBar>();

            // Without a parent bar the index is -1 and the tab never turns selected.
            Index = parent != null ? GetSiblingIndexRelativeTo(parent.transform, transform) : -1;

            _image = GetComponent<Graphic>();

            if (parent != null)
            {
                // Sets the starting colour here because the bar's Start event fires later and
                // would otherwise show a fade.
                _isSelected = parent.StartIndex == Index;
                parent.TabChangedEvent.AddListener(OnTabChanged);
            }

            _image.color = _isSelected ? Selected : Unselected;
        }

        private void OnTabChanged(int selectedIndex)
        {
            _isSelected = selectedIndex == Index;
        }

        private void Update()
        {
            // Eases towards the target colour each frame; a factor of 3 times deltaTime closes
            // most of the gap within about a second.
            _image.color = Color.Lerp(_image.color,
                _isSelected ? Selected : Unselected, Time.deltaTime * 3);
        }

        /// <summary>
        /// Which Child of parent contains target also?
        /// That Child Index is return!
        /// If parent is not contain target also Return is minus Value!
        /// </summary>
        /// <param name="parent">Parent of Children in Hierarchy</param>
        /// <param name="toFind">Find Target GameObject</param>
        /// <returns>If parent is not contain target also Return is minus Value</returns>
        private int GetSiblingIndexRelativeTo(Transform parent, Transform toFind)
        {
            // Checks each direct child of the bar and returns the one that is the target or
            // contains it.
            for (var i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);

                if (child == toFind)
                    return i;

                // IsChildOf is also true when the two are equal, so this also covers the check
                // above.
                if (toFind.IsChildOf(child))
                    return i;
            }

            return -1;
        }
    }
}
