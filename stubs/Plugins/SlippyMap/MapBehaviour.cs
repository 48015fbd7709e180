// Stand-in for the game's fork of UnitySlippyMap: a map that keeps its settings, layers and markers (no tile rendering).
using System.Collections.Generic;
using SlippyMaps.Interfaces;
using UnityEngine;
using UnitySlippyMap.Layers;
using UnitySlippyMap.Markers;

namespace UnitySlippyMap
{
    public delegate void MapInputDelegate(Map.MapBehaviour map, bool wasInputInterceptedByGUI);
}

namespace SlippyMaps.Interfaces
{
    public interface IMarkerReposition { void Reposition(List<MarkerBehaviourBase> markers); }
}

namespace UnitySlippyMap.Markers
{
    public class MarkerBehaviourBase : MonoBehaviour { public double[] CoordinatesWGS84; }
}

namespace UnitySlippyMap.Layers
{
    public class LayerBehaviour : MonoBehaviour { public Map.MapBehaviour Map; }
    public class MBTilesLayerBehaviour : LayerBehaviour { public string Filepath; }
}

namespace UnitySlippyMap.Input
{
    public static class MapInput
    {
        /// <summary>
        /// Does nothing, so input never pans or zooms the map here, whereas UnitySlippyMap's
        /// version moves and zooms it from touch, mouse and keyboard input.
        /// </summary>
        public static void BasicTouchAndKeyboard(Map.MapBehaviour map, bool wasInputInterceptedByGUI)
        {
        }
    }
}

namespace UnitySlippyMap.Map
{
    public class UIMarkerBehaviour : MarkerBehaviourBase { }

    public class MapBehaviour : MonoBehaviour
    {
        static MapBehaviour _instance;
        readonly List<LayerBehaviour> _layers = new List<LayerBehaviour>();
        readonly List<MarkerBehaviourBase> _markers = new List<MarkerBehaviourBase>();
        float _zoom;
        double[] _center = { 0, 0 };
        Rect? _bounds;

        public static bool IsInitialized => _instance != null;
        public static MapBehaviour Instance => _instance != null ? _instance : _instance = new GameObject("[Map]").AddComponent<MapBehaviour>();

        public Camera CurrentCamera;
        /// <summary>
        /// UsesLocation and UpdatesCenterWithLocation are only stored and nothing here reads them,
        /// so the center never follows the device location as it does in UnitySlippyMap.
        /// </summary>
        public bool UpdatesCenterWithLocation, UsesLocation, InputsEnabled, ShowsGUIControls, IsDirty;
        public float MaxZoom = 19, MinZoom = 1;
        public IMarkerReposition MarkerRepositioner;
        public MapInputDelegate InputDelegate;

        public float CurrentZoom { get => _zoom; set { _zoom = Mathf.Clamp(value, MinZoom, MaxZoom); IsDirty = true; } }

        public double[] CenterWGS84
        {
            get => _center;
            set
            {
                _center = new[] { value[0], value[1] };
                if (_bounds is Rect b)
                {
                    _center[0] = System.Math.Clamp(_center[0], b.x, b.width);
                    _center[1] = System.Math.Clamp(_center[1], b.y, b.height);
                }
                IsDirty = true;
            }
        }

        public List<LayerBehaviour> Layers => _layers;
        public List<MarkerBehaviourBase> Markers => _markers;

        public void SetCustomBounds(Rect lonLatMinMax) { _bounds = lonLatMinMax; CenterWGS84 = _center; }

        public T CreateLayer<T>(string name) where T : LayerBehaviour
        {
            var go = new GameObject(name);
            go.transform.SetParent(transform, false);
            var layer = go.AddComponent<T>();
            layer.Map = this;
            _layers.Add(layer);
            IsDirty = true;
            return layer;
        }

        public T CreateUIMarker<T>(string name, double[] coordinatesWGS84, GameObject go) where T : MarkerBehaviourBase
        {
            go.name = name;
            var marker = go.AddComponent<T>();
            marker.CoordinatesWGS84 = coordinatesWGS84;
            _markers.Add(marker);
            IsDirty = true;
            return marker;
        }

        public void ClearMarkers()
        {
            foreach (var m in _markers) if (m != null) Destroy(m.gameObject);
            _markers.Clear();
            IsDirty = true;
        }

        public void Clear()
        {
            ClearMarkers();
            foreach (var l in _layers) if (l != null) Destroy(l.gameObject);
            _layers.Clear();
        }

        void Awake() { if (_instance == null) _instance = this; }
        void OnDestroy() { if (_instance == this) _instance = null; }

        void Update()
        {
            if (InputsEnabled && InputDelegate != null) InputDelegate(this, false);
        }

        void LateUpdate()
        {
            if (!IsDirty) return;
            _markers.RemoveAll(m => m == null);
            if (MarkerRepositioner != null) MarkerRepositioner.Reposition(_markers);
            IsDirty = false;
        }
    }
}
