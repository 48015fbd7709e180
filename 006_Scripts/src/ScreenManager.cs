using System.Collections.Generic;
using Assets.Scripts.Types;

/// <summary>
/// Keeps track of the current screen.
/// </summary>
public class ScreenManager : MonoSingleton<ScreenManager>
{
    public UIScreen currentScreen; //just for display in inspector, don't change!
    
    public UIScreen startScreen = UIScreen.SplashScreen;
    
    public Observable<UIScreen> current;

    private Stack<UIScreen> _history;

    /// <summary>
    /// Built in the constructor, so other components can read current before Start runs.
    /// </summary>
    public ScreenManager()
    {
        _history = new Stack<UIScreen>();
        current = new Observable<UIScreen>(UIScreen.None);
    }

    private void Start() 
    {
        ChangeScreen(startScreen);
    }
    
    /// <summary>
    /// Changes the current screen. This currently doesn't do a clean
    /// shutdown of the previous screen controller and there is no play
    /// in and out animations.
    /// </summary>
    public void ChangeScreen(UIScreen screen, bool dontPushOnStack = false)
    {
        //keep a back history
        if (current.Value != UIScreen.None && ! dontPushOnStack)
        {
            // Leaving None adds no history entry; dontPushOnStack replaces the screen without a
            // Back entry.
            _history.Push(current.Value);
        }

        current.Value = screen;
        currentScreen = screen;
    }

    /// <summary>
    /// The screen being left is not pushed, so Back only moves backward.
    /// </summary>
    public void GoBack()
    {
        if (_history.Count == 0)
        {
            return;
        }

        current.Value = _history.Pop();
        currentScreen = current.Value;
    }

    public void Clear()
    {
        // Drops the history only; the current screen stays.
        _history = new Stack<UIScreen>();
    }
}
