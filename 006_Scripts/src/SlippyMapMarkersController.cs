/*
 * Places UI markers on the shared map. Each marker object is parented under ContentContainer and
 * registered with MapBehaviour.Instance. On enable, the Repositioner is handed to the map.
 */
using UnitySlippyMap;
using UnitySlippyMap.Map;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SlippyMapMarkersController : MonoBehaviour
{
    public GameObject ContentContainer;
    public RectTransformRepositioner Repositioner;

    private void OnEnable()
    {
        // If the map is not initialized yet, the repositioner is not assigned, and this class does
        // not retry later.
        if (MapBehaviour.IsInitialized)
            MapBehaviour.Instance.MarkerRepositioner = Repositioner;
    }

    public void AddMarker(string name, double[] position, GameObject go)
    {
        go.transform.SetParent(ContentContainer.transform, false);
        MapBehaviour.Instance.CreateUIMarker<UIMarkerBehaviour>(name, position, go);
    }

    public void ClearMarkers()
    {
        MapBehaviour.Instance.ClearMarkers();
    }
}
