/*
 * Tracks which radar items are selected: it clears the marker on the old set before marking the
 * new one, then reports the new count through a serializable UnityEvent that can be wired in the
 * Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RadarItemSelection : MonoBehaviour
{
    public List<IRadarItem> SelectedItems = new List<IRadarItem>();
    public SelectionCountChanged SelectionCountChanged;

    public void OnSelectionChanged(IRadarItem[] selection)
    {
        for (var i = 0; i < SelectedItems.Count; i++)
        {
            SelectedItems[i].SetAsSelected(false);
        }

        SelectedItems.Clear();
        // Duplicates in the incoming selection are kept, so they count twice in the reported
        // number.
        SelectedItems.AddRange(selection);
        for (var i = 0; i < SelectedItems.Count; i++)
        {
            SelectedItems[i].SetAsSelected(true);
        }

        if (SelectionCountChanged != null)
            SelectionCountChanged.Invoke(SelectedItems.Count);
    }

    public void ClearSelection()
    {
        SelectedItems.ForEach(item => item.SetAsSelected(false));
        SelectedItems.Clear();

        if (SelectionCountChanged != null)
            SelectionCountChanged.Invoke(0);
    }
}

[Serializable]
public class SelectionCountChanged : UnityEvent<int>
{
}
