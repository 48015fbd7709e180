/*
 * Spins the attached RectTransform around its forward axis every frame, by Speed degrees per
 * second regardless of frame rate.
 */
using UnityEngine;

[RequireComponent (typeof(RectTransform))]
public class RotateAroundPivot : MonoBehaviour
{
    private RectTransform _rectTransform;
    public float Speed;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        _rectTransform.Rotate(Vector3.forward, Time.deltaTime * Speed);
    }
}
