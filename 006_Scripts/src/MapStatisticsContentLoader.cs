/*
 * Shows regional statistics on a map in three steps, each started by the one before. Init builds
 * the map config, picks the statistics loader for the type, and creates the map prefab. When the
 * map reports it has loaded, a loading popup appears and the statistics are requested. When they
 * arrive, the popup is closed, the UI is shown, and the view model and legend are filled.
 * OnDestroy removes the map instance and clears the shared map.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.ViewControllers;
using Evolution;
using Evolution.Common;
using Evolution.Ranking.RestModel;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;
using UnitySlippyMap.Map;

public class MapStatisticsContentLoader : MonoBehaviour
{
    public GameObject MapLoader;
    public GameObject UiContainer;
    public RegionalMapStatsViewModel ViewModel;
    public RegionalStatsLegendViewController Legend;
    public string Title;
    private ILocalization _localization;
    private IPopup _loadingPopup;
    private GameObject _loaderInstance;
    protected string Location;

    private MapStatisticsLoader _statsLoader;

    private void Awake()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        // The UI stays hidden until the statistics arrive in OnStatisticsLoaded.
        UiContainer.SetActive(false);
    }

    public void Init(string titleKey, string location, SlippyMapPreset preset, MapStatisticsType type)
    {
        Title = _localization.GetText(titleKey);
        // Location must be set before GetLoader, because the loaders take it in their
        // constructors.
        Location = location;

        try
        {
            var config = SlippyMapConfigFactory.Get(preset);
            // The loader is created before the map, because OnMapFinishedLoading needs it as soon
            // as the map reports back.
            _statsLoader = GetLoader(type);
            LoadMap(config);
        }
        catch (Exception)
        {
            // Any exception from config, loader or map setup ends in this popup, and its button
            // takes the user back a screen.
            var popupContetnt = new Dictionary<PopupElements, string>
            {
                {PopupElements.Body, "Failed to load map. Returning to screen"},
                {PopupElements.PositiveText, _localization.GetText("Ok")},
            };

            var popup = PopupFactory.Instance.Create(popupContetnt, PopupElements.Body | PopupElements.PositiveText, response => ScreenManager.Instance.GoBack());
            PopupRequest.Send(PopupPriority.Medium, popup);
        }
    }

    private MapStatisticsLoader GetLoader(MapStatisticsType type)
    {
        switch (type)
        {
            case MapStatisticsType.State:
                return new StateStatisticsLoader(Location);
            case MapStatisticsType.Country:
                return new CountryStatisticsLoader(Location);
            case MapStatisticsType.World:
                // The world loader is the only one built without the location.
                return new WorldStatisticsLoader();
            case MapStatisticsType.CountryGroup:
                return new CountryGroupStatisticsLoader(Location);
            default:
                throw new ArgumentOutOfRangeException("type");
        }
    }

    private void LoadMap(SlippyMapConfig config)
    {
        _loaderInstance = Instantiate(MapLoader);
        var viewController = _loaderInstance.GetComponent<SlippyTileMapViewController>();
        // The statistics request waits for this event, so it never runs before the map is ready.
        viewController.MapFinishedLoading += OnMapFinishedLoading;
        viewController.Init(config);
    }

    private void OnMapFinishedLoading()
    {
        _loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.High, _loadingPopup);

        _statsLoader.Load(OnStatisticsLoaded);
    }

    private void OnStatisticsLoaded(GetRegionalMapStatsResponse stats)
    {
        _loadingPopup.Kill();
        UiContainer.SetActive(true);
        ViewModel.Init(stats);

        // The legend reads the shared map instance, which by now has finished loading.
        Legend.Init(MapBehaviour.Instance);
    }

    private void OnDestroy()
    {
        if (_loaderInstance != null)
        {
            Destroy(_loaderInstance);
        }

        if (MapBehaviour.Instance != null)
        {
            MapBehaviour.Instance.Clear();
        }
    }
}
