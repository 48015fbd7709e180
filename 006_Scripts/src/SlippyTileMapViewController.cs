/*
 * Loads a map tile set through an MbTileMapLoader created in Init and reflects the loader's events
 * in popups. A download start opens a progress popup, and progress updates it. A completed file
 * closes it and raises MapFinishedLoading. A failure replaces it with an error popup whose button
 * navigates back, and low storage shows a notice. Init relies on Awake having fetched
 * localization. The failure, progress and storage handlers are attached only once a download
 * starts, and OnDestroy detaches all five.
 */
using Evolution;
using Evolution.Common;
using Evolution.UI.Popup;
using UnityEngine;

public class SlippyTileMapViewController : MonoBehaviour
{
    public Camera Camera;
    public GameObject DownloadPopup;

    private MbTileMapLoader _loader;
    private ILocalization _localization;
    private DownloadInProgressViewController _downloadProgressPopup;

    /// <summary>
    /// The explicit accessors forward subscribers to the private _loaded delegate that OnFileLoaded
    /// invokes.
    /// </summary>
    public event System.Action MapFinishedLoading
    {
        add { _loaded += value; }
        remove { _loaded -= value; }
    }

    private System.Action _loaded;

    private void Awake()
    {
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public void Init(SlippyMapConfig config)
    {
        _loader = new MbTileMapLoader();
        _loader.DownloadStartedHandler += OnDownloadStarted;
        _loader.FileLoadedHandler += OnFileLoaded;
        // The start and loaded handlers are attached before Load, so events raised while Load runs
        // are still received.
        _loader.Load(config, Camera);
    }

    private void OnFileLoaded()
    {
        // The popup is null when the file loads without a download having started.
        if (_downloadProgressPopup != null)
            _downloadProgressPopup.Kill();

        if (_loaded != null)
            _loaded();
    }

    private void OnDownloadStarted()
    {
        // These are attached only once a download begins, so a load that never downloads never
        // reaches these handlers.
        _loader.DownloadFailedHandler += OnDownloadFailed;
        _loader.DownloadProgressChangedHandler += OnDownloadProgressChanged;
        _loader.InsufficientStorageHandler += OnInsufficientStorage;

        var instance = Instantiate(DownloadPopup);
        _downloadProgressPopup = instance.GetComponent<DownloadInProgressViewController>();
        _downloadProgressPopup.Model = _localization.GetText("DownloadInProgressDesc");

        PopupRequest.Send(PopupPriority.NORMAL, _downloadProgressPopup);
    }

    private void OnDownloadFailed()
    {
        // This handler is attached only in OnDownloadStarted, which also creates the progress
        // popup being closed here.
        _downloadProgressPopup.Kill();
        var setup = new System.Collections.Generic.Dictionary<PopupElements, string>
        {
            {PopupElements.TITLE, _localization.GetText("DownloadFailedTitle")},
            {PopupElements.DESCRIPTION, _localization.GetText("DownloadFailedDesc")},
            {PopupElements.RIGHT_BUTTON, _localization.GetText("Ok")}
        };

        // The response value is ignored; any answer navigates back one screen.
        var popup = MonoSingleton<PopupFactory>.Instance.Create(setup, PopupElements.TITLE | PopupElements.DESCRIPTION | PopupElements.RIGHT_BUTTON, response => MonoSingleton<ScreenManager>.Instance.GoBack());
        PopupRequest.Send(PopupPriority.NORMAL, popup);
    }

    private void OnInsufficientStorage()
    {
        var setup = new System.Collections.Generic.Dictionary<PopupElements, string>
        {
            {PopupElements.TITLE, _localization.GetText("InsufficientStorageTitle")},
            {PopupElements.DESCRIPTION, _localization.GetText("InsufficientStorageDesc")},
            {PopupElements.RIGHT_BUTTON, _localization.GetText("Ok")}
        };

        // Unlike the failure popup, this one has no response callback, so dismissing it triggers
        // no navigation from this class.
        var popup = MonoSingleton<PopupFactory>.Instance.Create(setup, PopupElements.TITLE | PopupElements.DESCRIPTION | PopupElements.RIGHT_BUTTON, null);
        PopupRequest.Send(PopupPriority.NORMAL, popup);
    }

    private void OnDownloadProgressChanged(float progress)
    {
        // Progress may be reported while no progress popup exists.
        if (_downloadProgressPopup == null)
            return;

        _downloadProgressPopup.Progress = progress;
    }

    private void OnDestroy()
    {
        // Without Init there is no loader, so there is nothing to detach.
        if (_loader == null)
            return;

        _loader.DownloadStartedHandler -= OnDownloadStarted;
        _loader.DownloadProgressChangedHandler -= OnDownloadProgressChanged;
        _loader.FileLoadedHandler -= OnFileLoaded;
        _loader.InsufficientStorageHandler -= OnInsufficientStorage;
        _loader.DownloadFailedHandler -= OnDownloadFailed;
    }
}
