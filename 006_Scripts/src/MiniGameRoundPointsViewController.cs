/*
 * Listens on the "TRIGGERS" action channel and keeps the tag of each points update as text. The
 * handler is removed again on destroy.
 */
using Evolution;
using Evolution.Common;
using UnityEngine;

public class MiniGameRoundPointsViewController : MonoBehaviour
{
    public string RoundPoints = string.Empty;

    private void Awake()
    {
        //Register for scored event
        SfApplication.ActionChannels["TRIGGERS"].Add(OnActionDataReceived);
    }

    private void OnActionDataReceived(ActionData data)
    {
        // Every other action on the shared channel is ignored.
        if (data.Name != "UPDATE_POINTS") return;
        
        RoundPoints = data.Tag.ToString();
    }

    private void OnDestroy()
    {
        //un-register for scored event
        SfApplication.ActionChannels["TRIGGERS"].Remove(OnActionDataReceived);
    }
}
