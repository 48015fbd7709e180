/*
 * Passes begin-drag, drag and end-drag events from this object on to the nearest ScrollRect found
 * by GetComponentInParent. The event system delivers a drag to this component's handlers, so
 * without forwarding the ScrollRect would not move. If no ScrollRect is found, it logs an error
 * and removes itself in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollContentHelper :  MonoBehaviour, IDragHandler, IBeginDragHandler,
    IEndDragHandler
{
    private UnityEngine.UI.ScrollRect _scrollRect;

    private void Awake()
    {
        _scrollRect = GetComponentInParent<UnityEngine.UI.ScrollRect>();

        if (_scrollRect == null)
        {
            Debug.LogError("Could not find ScrollRect in parent! Removing component");
            Destroy(this);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        _scrollRect.OnDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _scrollRect.OnBeginDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _scrollRect.OnEndDrag(eventData);
    }
}
