/*
 * Snaps a horizontal ScrollRect to evenly spaced items. Each LateUpdate rounds the normalized
 * position to the nearest item index, publishes it as Target, and, while the user is not dragging,
 * eases the position toward that item. The items are the content's children; Update re-reads their
 * count and raises ItemCountChanged when it changes. Next, Previous, SetTarget and ResetIt jump by
 * setting the position one frame later, with snapping paused by _blocked until then.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class HorizontalScrollSnap : UIBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Larger values snap more slowly, since the lerp factor divides by this duration times the
    /// remaining distance.
    /// </summary>
    [Range(0.01f, 2f)]
    public float FullSnapDuration = 0.2f;

    public int ItemCount;

    private bool _customTarget;
    private int _target;

    public float CurrentNormalPos;

    public int Target
    {
        get { return _target; }
        set
        {
            // TargetChanged is raised only when the value actually changes.
            if (_target != value)
            {
                _target = value;
                OnTargetChanged(_target);
            }
        }
    }
    public bool Draggin { get; set; }

    public event System.Action<int> TargetChanged ;

    private System.Action<int> _itemCountChanged;

    public event System.Action<int> ItemCountChanged
    {
        add { _itemCountChanged += value; }
        remove { _itemCountChanged -= value; }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Draggin = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Draggin = false;
    }

    public void Next()
    {
        // Stops at the last child.
        if (Target == _scrollRect.content.childCount-1)
        {
            return;
        }

        SetTarget(_target + 1);
    }

    public void Previous()
    {
        if (Target == 0)
        {
            return;
        }

        SetTarget(_target - 1);
    }

    public void SetTarget (int i)
    {
        // _blocked keeps LateUpdate from rounding and pulling the position back before the
        // coroutine sets it.
        _blocked = true;
        StartCoroutine(SetTargetNextFrame(i));
    }
    
    public IEnumerator SetTargetNextFrame (int i)
    {
        yield return null;
        Target = i;

        // Items sit at evenly spaced normalized positions: with 5 items the delta is 0.25, so item
        // 2 is at 0.5.
        float delta = 1f / (ItemCount - 1);
        float targetNormal = delta * i;

        _scrollRect.horizontalNormalizedPosition = targetNormal;

        _blocked = false;
    }

    private void OnTargetChanged(int target)
    {
        var handler = TargetChanged;
        if (handler != null)
        {
            handler(target);
        }
    }

    private ScrollRect _scrollRect;

    protected override void Start()
    {
        _scrollRect = GetComponent<ScrollRect>();
        ItemCount = _scrollRect.content.childCount;

        UpdateItemCount();

        base.Start();
    }

    private void UpdateItemCount()
    {
        System.Action<int> handler = _itemCountChanged;
        if (handler != null)
        {
            handler(ItemCount);
        }
    }

    public void ResetIt()
    {
        
        ItemCount = _scrollRect.content.childCount;
        UpdateItemCount();

        SetTarget(0);
    }

    public void ShowItem(int index)
    {
        // Sets only the field: it neither raises TargetChanged nor moves the scroll position.
        _target = index;
    }

    private void Update()
    {
        if (_scrollRect.content.childCount != ItemCount)
        {
            ItemCount = _scrollRect.content.childCount;
            // TargetChanged is raised again with the unchanged target, so listeners refresh after
            // children are added or removed.
            OnTargetChanged(_target);
            UpdateItemCount();
        }
    }

    private bool _blocked;

    public void LateUpdate()
    {
        if (_blocked)
        {
            return;
        }
        
        if (_scrollRect == null)
        {
            throw new System.Exception("Scroll Rect can not be null");
        }

        if (ItemCount == 0)
        {
            return;
        }

        float currentNormalPos = _scrollRect.horizontalNormalizedPosition;

        CurrentNormalPos = currentNormalPos;

        float delta = 1f / (ItemCount - 1);

        // With 5 items and position 0.6: 0.6 / 0.25 = 2.4, which rounds to item 2.
        int tmpTarget = Mathf.RoundToInt(currentNormalPos / delta);

        if (tmpTarget < 0 || tmpTarget > ItemCount)
        {
            return;
        }

        Target = tmpTarget;

        float targetDelta = delta * tmpTarget;
        float distance = Mathf.Abs(targetDelta - currentNormalPos);

        float t = Time.deltaTime;

        if (distance > 0f && !Draggin)
        {
            // With duration 0.2, distance 0.1 and a 0.016 s frame, the factor is 0.016 / 0.02 =
            // 0.8, so small gaps close proportionally faster. Mathf.Lerp clamps a factor above 1
            // to land exactly on the item.
            float newNormalPos = Mathf.Lerp(currentNormalPos, targetDelta, t / (FullSnapDuration * distance));
            _scrollRect.horizontalNormalizedPosition = newNormalPos;
        }

    }

}
