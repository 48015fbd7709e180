/*
 * Keeps a scrollable list of detail cards in step with the radar selection. Each change stops any
 * running fill, hides the content, and starts a Task that creates missing cards one per frame; in
 * the same call it destroys cards whose items have left the selection. When the fill ends, the
 * content is shown again and the scroll snap is reset. _itemsInList maps each radar item to its
 * card and is checked on both paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evolution.Common;
using UnityEngine;

public class RadarOpponentViewPopulator : MonoBehaviour
{
    public GameObject RadarOpponentViewPrefab;
    public Transform Content;
    public HorizontalScrollSnap ScrollSnapView;
    private readonly Dictionary<IRadarItem, GameObject> _itemsInList = new Dictionary<IRadarItem, GameObject>();
    private Task _populateList;

    public void OnSelectionChanged(IRadarItem[] items)
    {
        // Copying into a list keeps the running fill and the removal check independent of the
        // caller's array.
        var newItems = new List<IRadarItem>(items);

        // A killed fill leaves the cards it already made in the map, so the new fill skips them.
        if (_populateList != null && _populateList.IsRunning)
        {
            _populateList.Kill();
        }

        Content.gameObject.SetActive(false);
        _populateList = Task.Create(PopulateList(newItems, InstantiateItem, OnPopulationCompleted));

        // Destroy items that are no longer in the list
        var itemsInListToRemove = new List<IRadarItem>();
        foreach (var item in _itemsInList)
        {
            if (!newItems.Contains(item.Key))
            {
                itemsInListToRemove.Add(item.Key);
            }
        }

        foreach (var item in itemsInListToRemove)
        {
            var go = _itemsInList[item];
            Destroy(go);
            _itemsInList.Remove(item);
        }
    }

    private void OnPopulationCompleted()
    {
        Content.gameObject.SetActive(true);
        ScrollSnapView.ResetIt();
    }

    /// <summary>
    /// Skips items that already have a card, and anything that is not a RadarItemView, since the
    /// card's model is taken from its Model.
    /// </summary>
    private void InstantiateItem(IRadarItem item)
    {
        if(_itemsInList.ContainsKey(item))
            return;

        var radarItem = item as RadarItemView;
        if(radarItem == null)
            return;

        var go = Instantiate(RadarOpponentViewPrefab);
        go.transform.SetParent(Content, false);
        _itemsInList.Add(item, go);

        var viewController = go.GetComponent<RadarOpponentViewController>();
        viewController.Model = radarItem.Model;
    }

    /// <summary>
    /// Yields after every item, so n items take about n frames; an empty list finishes at once and
    /// still calls the end callback.
    /// </summary>
    private IEnumerator PopulateList(IEnumerable<IRadarItem> list, Action<IRadarItem> callback, Action onPopuplationEnd = null)
    {
        foreach (var item in list)
        {
            if (callback != null)
                callback(item);

            yield return null;
        }

        if(onPopuplationEnd != null)
            onPopuplationEnd();
    }
}
