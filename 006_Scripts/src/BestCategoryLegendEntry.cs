/*
 * One category entry in the legend. Init stores the id, fetches the localized name for that id's
 * key and joins the shared toggle group. OnValueChanged raises CategoryChanged with the id only
 * when the toggle turns on, so within a group just the newly chosen entry reports.
 */
using System;
using Evolution;
using Evolution.Common;
using UnityEngine;
using UnityEngine.UI;

public class BestCategoryLegendEntry : MonoBehaviour {
    private int _categoryId;
    private Action<int> _categoryChanged;
    public event Action<int> CategoryChanged
    {
        add { _categoryChanged += value; }
        remove { _categoryChanged -= value; }
    }
    public Toggle Toggle;
    public string CategoryName;

    public void Init(int categoryId, ToggleGroup group)
    {
        _categoryId = categoryId;
        CategoryName = ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<Evolution.ILocalization>().GetText(QuizCore.CategoryIdToString.GetKey(categoryId));
        Toggle.group = group;
    }

    public void OnValueChanged(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (_categoryChanged != null)
        {
            _categoryChanged(_categoryId);
        }
    }
}
