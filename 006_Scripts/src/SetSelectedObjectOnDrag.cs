/*
 * Makes its object the event system's selected object while it is dragged, and clears the
 * selection when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetSelectedObjectOnDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
        EventSystem.current.SetSelectedGameObject(gameObject, eventData);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EventSystem.current.SetSelectedGameObject(null, eventData);
    }
}
