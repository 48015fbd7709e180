/*
 * On click, switches to the slippy map screen and instantiates the map prefab set up with Config.
 * On the next change of the current screen, it destroys that instance and clears the shared
 * MapBehaviour.
 */
using UnityEngine;
using Assets.Scripts.Types;
using Evolution.Interfaces;
using UnitySlippyMap.Map;
public class OpenSlippyMap : MonoBehaviour, IClickable
{
    public GameObject Prefab;
    public string Filename;
    public SlippyMapConfig Config;
    private GameObject _instance;

    #region IClickable implementation

    public void OnClick()
    {
        MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.SlippyMap);
        _instance = Instantiate(Prefab);
        var controller = _instance.GetComponent<SlippyTileMapViewController>();
        controller.Init(Config);

        MonoSingleton<ScreenManager>.Instance.current.PropertyChanged += OnScreenChanged;
    }

    #endregion

    private void OnScreenChanged(UIScreen obj)
    {
        if(_instance != null)
            Destroy(_instance);

        // Unsubscribes itself so the teardown runs once per click.
        MonoSingleton<ScreenManager>.Instance.current.PropertyChanged -= OnScreenChanged;
        MapBehaviour.Instance.Clear();
    }
}
