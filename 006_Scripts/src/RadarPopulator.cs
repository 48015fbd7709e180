/*
 * Fills the radar with nearby players. Awake first checks for a stored postcode: without one, it
 * offers to open the profile screen and stops there. With one, it shows a loading popup and asks
 * the game-session service for players around that postcode within the radar's maximum radius. The
 * response callback closes the popup, centres the radar on the player's own coordinates, creates a
 * radar item for each returned player with a slightly randomised position, and hands the whole
 * list to the radar.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

public class RadarPopulator : MonoBehaviour
{
    public RadarView Radar;
    public GameObject RadarItemPrefab;

    private ILocalization _loc;
    private IGameSessionService _gameSessionService;
    private IUserAuthorization _userAuth;
    private IPopup _loadingPopup;

    private void Awake()
    {
        _loc = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
        _gameSessionService = WebserviceLocator.Instance.GetService<IGameSessionService>();
        _userAuth = WebserviceLocator.Instance.GetService<IUserAuthorization>();

        if (string.IsNullOrEmpty(_userAuth.Zipcode))
        {
            // The left button is Yes and the right is No; only a Yes response leads to the profile
            // screen.
            var elements = new Dictionary<PopupElements, string>
            {
                {PopupElements.Title, _loc.GetText("NoPostCodeFoundTitle")},
                {PopupElements.Description, _loc.GetText("NoPostCodeFoundDesc")},
                {PopupElements.RightButton, _loc.GetText("No")},
                {PopupElements.LeftButton, _loc.GetText("Yes")}
            };

            var popup = MonoSingleton<PopupFactory>.Instance.Create(elements,
                PopupElements.Title | PopupElements.Description | PopupElements.LeftButton | PopupElements.RightButton,
                response =>
                {
                    if (response == PopupElements.LeftButton)
                    {
                        MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.ChangeProfile, false);
                    }
                });

            PopupRequest.Send(PopupPriority.Normal, popup, false);
            // Returning here leaves _loadingPopup unset and sends no search.
            return;
        }

        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_loc.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.Normal, _loadingPopup, false);

        // The same MaxRadius later limits the jittered distances.
        _gameSessionService.FindPlayersInVicinity(_userAuth.Zipcode, Radar.MaxRadius, 200, OnOpponentsFound);
    }

    private void OnOpponentsFound(GetPlayersInVicinityResponse response)
    {
        _loadingPopup.Kill(null);

        Radar.CenterLatitude = response.MyLatitude;
        Radar.CenterLongitude = response.MyLongitude;

        var opponents = response.Players;
        var radaritems = new List<IRadarItem>();

        for (int i = 0; i < opponents.Length; i++)
        {
            var go = Instantiate(RadarItemPrefab);
            go.transform.SetParent(Radar.transform, false);

            var item = go.GetComponent<RadarItemView>();

            var opponent = opponents[i];

            // Jitter of up to ±0.1 on each coordinate and ±1.5 on distance, then distance is
            // clamped to 0..MaxRadius. For example, 0.8 with -1.2 becomes -0.4 and then 0, and a
            // player at MaxRadius can move inwards but not outwards.
            opponent.Latitude += UnityEngine.Random.Range(-0.1f, 0.1f);
            opponent.Longitude += UnityEngine.Random.Range(-0.1f, 0.1f);
            opponent.Distance += UnityEngine.Random.Range(-1.5f, 1.5f);
            opponent.Distance = Mathf.Clamp(opponent.Distance, 0.0f, Radar.MaxRadius);

            item.Model = opponent;
            radaritems.Add(item);
        }

        // The radar receives the list once, after every item has been created and parented under
        // it.
        Radar.Model = radaritems;
    }

    /// <summary>
    /// Builds 100 random opponents with distances from 0 to 50 and coordinates inside a fixed box 1
    /// degree by 0.5 degree.
    /// </summary>
    public RadarOpponent[] CreateDummyOpponents()
    {

        var dummies = new List<RadarOpponent>();

        for (int i = 0; i < 100; i++)
        {
            var opponent = new RadarOpponent();
            opponent.Distance = UnityEngine.Random.Range(0.0f, 50.0f);
            opponent.Latitude = UnityEngine.Random.Range(48.0f, 49.0f);
            opponent.Longitude = UnityEngine.Random.Range(10.0f, 10.5f);
            dummies.Add(opponent);
        }

        return dummies.ToArray();
    }
}
