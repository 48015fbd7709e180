/*
 * Creates a screen's prefab under this object on first use, when the screen manager switches to a
 * screen in the container's mask. It hides or destroys the prefab when the manager switches away.
 * Awake subscribes to the manager's current-screen change and keeps the container across scene
 * loads. On display the instance is created or reactivated, then OnViewDidAppear is broadcast at
 * the end of the frame. On hide the instance is destroyed unless the new screen is in
 * CacheScreenIn. Otherwise OnViewDidDisappear is broadcast if the screen was shown, and the
 * instance is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Types;
using Evolution.Common;
using UnityEngine;

public class UIScreenContainer : MonoBehaviour
{
    /// <summary>
    /// The prefab to instantiate on this container.
    /// </summary>
    public GameObject prefab;

    /// <summary>
    /// The UIScreen to display this container.
    /// </summary>
    [EnumFlag("Screen Mask")]
    public UIScreen screen;

    /// <summary>
    /// The UIScreens which the container should be cached in. 
    /// When opening a screen that isn't contained within this flag, the instantiated object will be destroyed.
    /// </summary>
    [EnumFlag("Cache Screen in")]
    public UIScreen CacheScreenIn;

    private GameObject _instance;
    private bool _applicationIsQuitting;

    private bool _isCurrentlyActive;

    private void Awake()
    {
        MonoSingleton<ScreenManager>.Instance.current.PropertyChanged += OnUIScreenChanged;
        DontDestroyOnLoad(gameObject);
    }

    private void OnUIScreenChanged(UIScreen uiScreen)
    {
        
        if (IsMyScreen(uiScreen))
        {
            Display();
            _isCurrentlyActive = true;
        }
        else
        {
            Hide(uiScreen);
        }
    }

    private void Display()
    {
        if (_instance == null)
        {
            if (prefab == null)
            {
                Debug.LogError(
                    "UISCREENCONTAINER: Unable to instantiate prefab. Did you forget to assign the prefab?");
                return;
            }
            _instance = Instantiate(prefab);
            _instance.transform.SetParent(transform, false);
        }
        else if (!_instance.activeInHierarchy)
        {
            _instance.SetActive(true);
        }
        // The broadcast waits until the end of the current frame, after the instance has been
        // created or reactivated.
        new Task(BroadcastViewDidApearAfterAwake(), true);
    }

    private bool IsMyScreen(UIScreen uiScreen)
    {
        // True when every bit of the new screen is in this container's mask. Example: mask A|B
        // matches A but not A|C.
        return (screen & uiScreen) == uiScreen;
    }

    public IEnumerator BroadcastViewDidApearAfterAwake()
    {
        yield return new WaitForEndOfFrame();
        BroadcastMessage("OnViewDidAppear", screen, SendMessageOptions.DontRequireReceiver);
    }

    private void Hide(UIScreen currentScreen)
    {
        if (_instance == null)
            return;

        // Destroying skips OnViewDidDisappear and leaves _isCurrentlyActive unchanged.
        if (!CacheScreenIn.HasFlag(currentScreen) && _instance != null)
        {
            Destroy(_instance);
            return;
        }

        if(_isCurrentlyActive)
            BroadcastMessage("OnViewDidDisappear", SendMessageOptions.DontRequireReceiver);

        _isCurrentlyActive = false;

        _instance.SetActive(false);
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped while the application quits, so the manager singleton is not
        // touched then.
        if (_applicationIsQuitting)
            return;

        MonoSingleton<ScreenManager>.Instance.current.PropertyChanged -= OnUIScreenChanged;
    }
    
    private void OnApplicationQuit()
    {
        _applicationIsQuitting = true;
    }

    
}
