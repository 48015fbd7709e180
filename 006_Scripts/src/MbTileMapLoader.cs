/*
 * Loads an MBTiles map file into the slippy map, first downloading and caching it under the app's
 * persistent data folder when no ready copy exists. Load stores the config and camera, then either
 * builds the tile layer at once or starts two tasks: one downloads the file, the other reports its
 * progress each frame while it loads. The cached file's completion, failure and low-disk callbacks
 * are passed on to subscribers through the public events, and on completion the same layer setup
 * runs as for a cached file. The fields set in Load are read later by those callbacks, so Load
 * must run before any of them fire.
 */
using System.Collections;
using System.IO;
using Evolution.Common;
using Evolution.Implementations;
using UnityEngine;

public class MbTileMapLoader
{
    public delegate void DownloadStarted();

    public delegate void DownloadProgressChanged(float progress);

    public delegate void InsufficientStorage();

    public delegate void FileLoaded();

    public delegate void DownloadFailed();

    /// <summary>
    /// The file name is appended to this base as is, so the base must end with a slash.
    /// </summary>
    private const string Url = "https://www.highscore.example/soccerquiz_ws/Maps/";

    private const string RelativeDir = "Maps";

    /// <summary>
    /// Load overwrites this with the config's Filename before it is used.
    /// </summary>
    private string _fileName = "WorldMap.mbtiles";

    private DownloadStarted _downloadStarted;
    private DownloadProgressChanged _downloadProgressChanged;
    private InsufficientStorage _insufficientStorage;
    private FileLoaded _fileLoaded;
    private DownloadFailed _downloadFailed;

    private string _fullPath;

    private SlippyMapConfig _config;
    private Camera _cam;
    private UnitySlippyMap.Map.MapBehaviour _map;

    public event DownloadFailed DownloadFailedHandler
    {
        add { _downloadFailed += value; }
        remove { _downloadFailed -= value; }
    }

    public event DownloadStarted DownloadStartedHandler
    {
        add { _downloadStarted += value; }
        remove { _downloadStarted -= value; }
    }

    public event DownloadProgressChanged DownloadProgressChangedHandler
    {
        add { _downloadProgressChanged += value; }
        remove { _downloadProgressChanged -= value; }
    }

    public event FileLoaded FileLoadedHandler
    {
        add { _fileLoaded += value; }
        remove { _fileLoaded -= value; }
    }

    public event InsufficientStorage InsufficientStorageHandler
    {
        add { _insufficientStorage += value; }
        remove { _insufficientStorage -= value; }
    }

    public void Load(SlippyMapConfig mapConfig, Camera cam)
    {
        _fileName = mapConfig.Filename;
        _cam = cam;
        _config = mapConfig;
        var dir = Path.Combine(Application.persistentDataPath, RelativeDir);
        var cachedFile = new CachedGenericFile(dir, _fileName);
        // Kept in a field because OnDownloadComplete takes no arguments and still needs the path.
        _fullPath = cachedFile.FullPath;

        if (cachedFile.IsReady)
        {
            LoadLayer(_fullPath);
        }
        else
        {
            // Fires only on the download path; an already cached file goes straight to the layer
            // setup and FileLoaded.
            if (_downloadStarted != null)
                _downloadStarted();

            cachedFile.DownloadFailed += OnDownloadFailed;
            cachedFile.InsufficentDiskSpace += OnInsufficientDiskSpaceError;
            cachedFile.Loaded += OnDownloadComplete;

            // A MAP_URL environment variable, when set, replaces the built-in base; for example,
            // the file name World.mbtiles is appended directly to whichever base is chosen.
            var url = string.Format("{0}{1}", System.Environment.GetEnvironmentVariable("MAP_URL") ?? Url, _fileName);
            Task.Create(cachedFile.DownloadAndCache(url));
            // The progress task loops on IsLoading, so it ends by itself once the download stops,
            // whether it succeeded or failed.
            Task.Create(UpdateProgress(cachedFile));
        }
    }

    private void OnDownloadFailed()
    {
        if (_downloadFailed != null)
            _downloadFailed();
    }

    private void OnInsufficientDiskSpaceError()
    {
        if (_insufficientStorage != null)
            _insufficientStorage();
    }

    /// <summary>
    /// Sends one progress report per frame while loading; once IsLoading turns false it returns
    /// without a further report.
    /// </summary>
    private IEnumerator UpdateProgress(Evolution.Interfaces.ICachedData cachedData)
    {
        while (cachedData.IsLoading)
        {
            if (_downloadProgressChanged != null)
                _downloadProgressChanged(cachedData.Progress);

            yield return null;
        }
    }

    /// <summary>
    /// Configures the shared map instance: location tracking off, touch and keyboard input on,
    /// built-in GUI controls hidden, then the zoom limits, center and optional bounds are set
    /// before CurrentZoom, and IsDirty is set last.
    /// </summary>
    private void SetupMap(SlippyMapConfig config, Camera cam)
    {
        _map.CurrentCamera = cam;
        _map.UpdatesCenterWithLocation = false;
        _map.InputDelegate += UnitySlippyMap.Input.MapInput.BasicTouchAndKeyboard;
        _map.UsesLocation = false;
        _map.InputsEnabled = true;
        _map.ShowsGUIControls = false;
        _map.MaxZoom = config.MaxZoom;
        _map.MinZoom = config.MinZoom;
        _map.CenterWGS84 = config.CenterWgs84;

        // With null Bounds, SetCustomBounds is not called.
        if (config.Bounds != null)
            _map.SetCustomBounds(config.Bounds.Value);

        _map.CurrentZoom = config.CurrentZoom;
        Debug.Log("Current zoom: " + _map.CurrentZoom);
        _map.IsDirty = true;
    }

    private void LoadLayer(string path)
    {
        // Uses the map singleton; each call adds another MBTiles layer to it.
        _map = UnitySlippyMap.Map.MapBehaviour.Instance;
        var mbTilesLayer = _map.CreateLayer<UnitySlippyMap.Layers.MBTilesLayerBehaviour>("MBTiles");
        mbTilesLayer.Filepath = path;
        mbTilesLayer.gameObject.SetActive(true);
        SetupMap(_config, _cam);

        if (_fileLoaded != null)
            _fileLoaded();
    }

    private void OnDownloadComplete()
    {
        LoadLayer(_fullPath);
    }

    private void OnApplicationQuit()
    {
        _map = null;
    }
}
