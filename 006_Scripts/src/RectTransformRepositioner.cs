/*
 * Pushes overlapping marker rectangles apart so that map labels stay readable. Reposition collects
 * the RectTransforms of the given markers; once in Awake and then every LateUpdate, the list is
 * sorted left to right and each later rect that overlaps an earlier one is shifted right and down
 * by the overlap size. Each pass makes a single sweep over the pairs, so a move that creates a new
 * overlap is only resolved in a later frame.
 */
using System;
using System.Collections.Generic;
using UnitySlippyMap.Markers;
using SlippyMaps.Interfaces;
using UnityEngine;

public class RectTransformRepositioner : MonoBehaviour, IMarkerReposition
{
    public List<RectTransform> _rects = new List<RectTransform>();

    private void Awake()
    {
        if (_rects == null)
            return;

        SortUpperLeftToLowerRight();
        Solve();
    }

    private void SortUpperLeftToLowerRight()
    {
        // Sorts by x ascending; rects that share an x are then reordered so the one with the
        // higher y comes first.
        _rects.Sort((a, b) => a.anchoredPosition.x.CompareTo(b.anchoredPosition.x));

        for (int i=0; i<_rects.Count; i++) {
            for (int j=i+1; j<_rects.Count; j++) {
                if (Math.Abs(_rects[i].anchoredPosition.x - _rects[j].anchoredPosition.x) <= 0.0001f) {  //2 rects at identical x positions: switch them if they dont have yet  the right order
                    if (_rects[i].anchoredPosition.y < _rects[j].anchoredPosition.y) {
                        Swap(ref _rects, i, j);
                    }
                }
            }
        }
    }

    private void Solve()
    {
        for(int i=0; i<_rects.Count; i++) {
            for(int j=i+1; j<_rects.Count; j++) {
                Vector2 overlap = GetOverlap(_rects[i], _rects[j]);
                if (overlap.x > 0 && overlap.y > 0) { //then fix it!
                    _rects[j].anchoredPosition += new Vector2(overlap.x, -overlap.y);    //set anchored position garantees that all childs are moved relatively also!
                }
            }
        }
    }

    private Vector2 GetOverlap(RectTransform a, RectTransform b)
    {
        float ax1 = a.anchoredPosition.x + a.rect.xMin;
        float ax2 = ax1 + a.rect.width;
        float ay1 = a.anchoredPosition.y + a.rect.yMin;
        float ay2 = ay1 + a.rect.height;
        float bx1 = b.anchoredPosition.x + b.rect.xMin;
        float bx2 = bx1 + b.rect.width;
        float by1 = b.anchoredPosition.y + b.rect.yMin;
        float by2 = by1 + b.rect.height;
        
        // Overlap on each axis is clamped at zero; for example, a spanning x 0..10 and b spanning
        // x 6..20 gives dx = 10 - 6 = 4.
        float dx = Mathf.Max(0, Mathf.Min(ax2, bx2) - Mathf.Max(ax1, bx1));
        float dy = Mathf.Max(0, Mathf.Min(ay2, by2) - Mathf.Max(ay1, by1));

        return new Vector2(dx, dy);
    }

    private void Swap(ref List<RectTransform> array, int a, int b)
    {
        RectTransform t = array[a];
        array[a] = array[b];
        array[b] = t;
    }

    public void Reposition(List<MarkerBehaviourBase> markers)
    {
        // Replaces the list rather than appending to it; markers without a RectTransform are
        // skipped.
        _rects.Clear();

        for (int i = 0; i < markers.Count; i++) {
            RectTransform rect = markers[i].GetComponent<RectTransform>();
            if (rect != null) {
                _rects.Add(rect);
            }
        }
    }

    private void LateUpdate()
    {
        SortUpperLeftToLowerRight();
        Solve();
    }
}
