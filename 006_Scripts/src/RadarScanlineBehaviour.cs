/*
 * Makes radar dots blink as the rotating scanline passes over them. It keeps a copy of the radar's
 * items from ItemsChanged and, each frame, compares the scanline's up direction with the direction
 * from the radar centre to each visible item.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadarScanlineBehaviour : MonoBehaviour
{
    public RadarView Radar;
    private List<IRadarItem> _items; 
    private RectTransform _rectTransform;

    private void Awake()
    {
        Radar.ItemsChanged += OnRadarItemsChanged;
        _rectTransform = GetComponent<RectTransform>();
    }

    private void OnRadarItemsChanged(IRadarItem[] items)
    {
        _items = new List<IRadarItem>(items);
    }

    private void Update()
    {
        if (_items == null)
            return;

        var targetVector = _rectTransform.rotation * Vector3.up;
        targetVector.Normalize();

        for (int i = 0; i < _items.Count; i++)
        {
            if(!_items[i].IsVisible)
                continue;
            
            var dir = _items[i].RectTransform.position - Radar.transform.position;
            dir.Normalize();

            float dot = Vector3.Dot(targetVector, dir);

            // A dot product of 0.99 between unit vectors is a cone of about 8 degrees on either
            // side. Blink ignores calls while its glow is running, so the many frames spent inside
            // the cone start only one blink.
            if (dot >= 0.99f) 
            {
                _items[i].Blink();
            }
        }
    }

    private void OnDestroy()
    {
        if (Radar != null)
        {
            Radar.ItemsChanged -= OnRadarItemsChanged;
        }
    }
}
