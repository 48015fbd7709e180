/*
 * A loading popup view carrying a Progress value restricted to 0–1 in the Inspector.
 */
using Evolution;
using Evolution.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

public class DownloadInProgressViewController : LoadingPopupView
{
    [Range(0, 1)]
    public float Progress;
}
