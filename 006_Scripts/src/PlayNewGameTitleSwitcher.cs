/*
 * Keeps the title key of the current menu; each OnMenuChanged call replaces it.
 */
using UnityEngine;

public class PlayNewGameTitleSwitcher : MonoBehaviour
{
    public string TitleKey = "PlayNewGame";

    public void OnMenuChanged(string menuTitleKey)
    {
        TitleKey = menuTitleKey;
    }
}
