/*
 * Opens the slippy map screen on click, initialises the map statistics loader from this object's
 * fields, then closes the popup found on Popup, if any.
 */
using Evolution.Interfaces;
using UnityEngine;

public class SelectRegionStatsBehaviour : MonoBehaviour, IClickable
{
    public ShopItem Item;
    public bool IsLocked = true;
    public GameObject Popup;
    public SlippyMapPreset Preset;

    public string Location;
    public string TitleKey;
    public MapStatisticsType StatisticsType;

    private Evolution.UI.Popup.IPopup _popup;

    public void OnClick()
    {
        MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.SlippyMap, false);
        MapStatisticsContentLoader loader = FindObjectOfType<MapStatisticsContentLoader>();
        loader.Init(TitleKey, Location, Preset, StatisticsType);
        if (_popup != null)
        {
            _popup.Kill(null);
        }
    }

    private void Awake()
    {
        // Unlocked only when PlayerPrefs holds "1" under the item id; a missing key defaults to
        // "0", which keeps IsLocked true.
        int key = PlayerPrefs.GetString(Item.Id,"0") == ("1") ? 1 : 0;
        IsLocked = key != 1;

        if (Popup != null)
        {
            _popup = Popup.GetComponent<Evolution.UI.Popup.IPopup>();
        }
    }
}
