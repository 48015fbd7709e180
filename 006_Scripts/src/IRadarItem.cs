using UnityEngine;

/// <summary>
/// A player shown on the radar, placed by distance and bearing from the radar's centre.
/// </summary>
public interface IRadarItem
{
    bool IsVisible { get; }
    float Radius { get; }
    float Latitude { get; }
    float Longitude { get; }
    RectTransform RectTransform { get; }

    void Show();
    void Hide();
    void SetPosition(float radius, float angle, bool doInstantly);
    void Blink();
    void SetAsSelected(bool value);
}
