/*
 * Switches the screen manager to the screen chosen in the inspector when Change is called.
 */
using UnityEngine;
using Assets.Scripts.Types;
using Evolution.UI.Popup;

public class ChangeScreen : MonoBehaviour
{

    public UIScreen screen;


    public void Change()
    {
        MonoSingleton<ScreenManager>.Instance.ChangeScreen(screen); 
    }

}
