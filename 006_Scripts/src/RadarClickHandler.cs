/*
 * Animates an expanding, fading circle from a clicked radar point and reports which radar items
 * lie within SearchRadius of it. A new click kills any running search before starting another, and
 * the selection event fires once, before the animation starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evolution.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// Serializable so listeners can be assigned in the inspector.
/// </summary>
[System.Serializable]
public class SelectionChangedEvent : UnityEvent<IRadarItem[]>
{
}

public class RadarClickHandler : MonoBehaviour
{
    public float StartRadius = 5;
    public float SearchRadius = 50;
    public float SearchSpeed = 2.0f;

    public AnimationCurve FadeOutAnimation;

    public RadarView Radar;

    public SelectionChangedEvent SelectionChangedEvent;
    public Image SearchImage;

    private Task _searchTask = null;
    private float _currentRadius;

    private void Awake()
    {
        SearchImage.gameObject.SetActive(false);
    }

    public void OnRadarClicked(Vector2 clickPosition)
    {
        if (_searchTask != null && _searchTask.IsRunning)
            _searchTask.Kill();
        _searchTask = Task.Create(FindPlayers(clickPosition));
    }

    IEnumerator FindPlayers(Vector2 start)
    {
        SearchImage.rectTransform.localPosition = start;

        SearchImage.rectTransform.sizeDelta = new Vector2(StartRadius*2, StartRadius*2);
        _currentRadius = StartRadius;
        SearchImage.gameObject.SetActive(true);
        SearchImage.transform.SetAsLastSibling();

        List<IRadarItem> itemsInCircle = new List<IRadarItem>();

        // Selection uses the final SearchRadius, not the animated radius, and skips model entries
        // already collected so that each item appears once.
        for (int i = 0; i < Radar.Model.Count; i++)
        {
            if (itemsInCircle.Contains(Radar.Model[i]))
                continue;
            Vector3 localPos = Radar.Model[i].RectTransform.localPosition;
            if (MathExt.IsInsideCircle(localPos, SearchImage.transform.localPosition, SearchRadius))
                itemsInCircle.Add(Radar.Model[i]);
        }

        if (SelectionChangedEvent != null)
            SelectionChangedEvent.Invoke(itemsInCircle.ToArray());

        var color = SearchImage.color;
        // Each frame closes a fraction deltaTime*SearchSpeed of the remaining gap. Example: at 60
        // fps with SearchSpeed 2 the gap shrinks about 3.3% per frame, so growing from 5 to 50
        // takes roughly 116 frames before the gap is under 0.9.
        while (Math.Abs(_currentRadius - SearchRadius) > 0.9f)
        {
            _currentRadius = Mathf.Lerp(_currentRadius, SearchRadius, Time.deltaTime * SearchSpeed);
            SearchImage.rectTransform.sizeDelta = Vector2.Lerp(SearchImage.rectTransform.sizeDelta,
                new Vector2(SearchRadius * 2, SearchRadius * 2), Time.deltaTime * SearchSpeed);

            // t runs from 0 at StartRadius to 1 at SearchRadius and picks the alpha from
            // FadeOutAnimation.
            var t = Mathf.InverseLerp(StartRadius, SearchRadius, _currentRadius);
            var alpha = FadeOutAnimation.Evaluate(t);

            SearchImage.color = new Color(color.r, color.g, color.b, alpha);
            yield return null;
        }
        SearchImage.gameObject.SetActive(false);
    }
}
