/*
 * One tab button of a tab bar, identified by its sibling index. Awake reads the start index from
 * the parent UITabBar and subscribes to its TabChanged event. OnClick raises Clicked with the
 * index. Each frame the image color eases toward Selected or Unselected.
 */
using System;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITab : MonoBehaviour, ITab, IClickable
{
    private Action<int> _clicked;

    private Image _image;

    private bool _isSelected;

    public Color Selected;

    public Color Unselected;

    public int Index { get; private set; }

    public event Action<int> Clicked
    {
        add { _clicked = _clicked + value; }
        remove { _clicked = _clicked - value; }
    }

    public void OnClick()
    {
        if (_clicked != null)
        {
            _clicked(Index);
        }
    }

    private void Awake()
    {
        // The index comes from position among siblings, so reordering tabs changes which index
        // each one reports.
        Index = transform.GetSiblingIndex();
        _image = GetComponent<Image>();
        var tabBar = GetComponentInParent<UITabBar>();
        if (tabBar != null)
        {
            _isSelected = tabBar.StartIndex == Index;
            tabBar.TabChanged.AddListener(OnTabChanged);
        }
        _image.color = _isSelected ? Selected : Unselected;
    }

    private void OnTabChanged(int selectedIndex)
    {
        _isSelected = selectedIndex == Index;
    }

    private void Update()
    {
        // Each frame covers 3 times deltaTime of the remaining gap. At 60 fps that is about 5% of
        // the gap per frame.
        _image.color = Color.Lerp(_image.color, _isSelected ? Selected : Unselected, Time.deltaTime*3f);
    }
}
