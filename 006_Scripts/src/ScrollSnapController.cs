/*
 * Keeps a First button and a Last button enabled only when jumping that way would move the
 * horizontal scroll snap. Awake subscribes to the snap's item-count and target events and sets the
 * starting button state. OnDestroy removes those same two handlers. The jump methods only set the
 * target, and the event handlers update the buttons.
 */
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnapController : MonoBehaviour
{
    public Button First;
    public Button Last;
    public HorizontalScrollSnap ScrollSnap;

    private void Awake()
    {
        ScrollSnap.ItemCountChanged += OnItemCountChanged;
        ScrollSnap.TargetChanged += OnTargetChanged;

        // With one item or none, both buttons stay disabled. Example: 3 items at target 0 leave
        // First disabled and Last enabled.
        First.interactable = ScrollSnap.ItemCount > 1 && ScrollSnap.Target > 0;
        Last.interactable = ScrollSnap.ItemCount > 1 && ScrollSnap.Target < ScrollSnap.ItemCount - 1;
    }

    /// <summary>
    /// Reaching one end disables that end's button and enables the opposite one while there is
    /// more than one item. Any middle index re-enables both.
    /// </summary>
    private void OnTargetChanged(int index)
    {
        if (index == 0)
        {
            First.interactable = false;
            Last.interactable = ScrollSnap.ItemCount > 1;
        }
        else if (index == ScrollSnap.ItemCount - 1)
        {
            Last.interactable = false;
            First.interactable = true;
        }
        else
        {
            First.interactable = true;
            Last.interactable = true;
        }
    }

    /// <summary>
    /// A count change ignores the current target, so with two or more items both buttons are
    /// enabled even when the target sits at an end.
    /// </summary>
    private void OnItemCountChanged(int count)
    {
        if (count <= 1)
        {
            First.interactable = false;
            Last.interactable = false;
        }
        else
        {
            First.interactable = true;
            Last.interactable = true;
        }
    }

    public void JumpToFirst()
    {
        ScrollSnap.SetTarget(0);
    }

    public void JumpToLast()
    {
        // The last item is at ItemCount - 1. Example: 5 items give target index 4.
        ScrollSnap.SetTarget(ScrollSnap.ItemCount - 1);
    }

    private void OnDestroy()
    {
        ScrollSnap.ItemCountChanged -= OnItemCountChanged;
        ScrollSnap.TargetChanged -= OnTargetChanged;
    }
}
