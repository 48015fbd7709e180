using UnityEngine;

[RequireComponent (typeof(RectTransform))]
public class RotateAroundPivot : MonoBehaviour
{
    private RectTransform _t;
    public float Speed;

    private void Awake()
    {
        _t = GetComponent<RectTransform>();
    }

    private void Update()
    {
        _t.Rotate(Vector3.forward, Time.deltaTime * Speed);
    }
}
