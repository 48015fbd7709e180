/*
 * Tracks the selected tab and announces each selection through TabChanged. Awake subscribes to
 * Clicked on every ITab among its children, and Start selects StartIndex, which raises TabChanged
 * once. Every click raises TabChanged, even for the tab already selected.
 */
using System;
using Evolution.Common;
using Evolution.UI.Components;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class TabChanged : UnityEvent<int> { }

public class UITabBar : MonoBehaviour
{
    private int _selectedIndex;

    public int StartIndex;

    public TabChanged TabChanged;

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        private set
        {
            _selectedIndex = value;
            if(TabChanged != null)
                TabChanged.Invoke(value);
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
        SelectedIndex = StartIndex;
    }
}
