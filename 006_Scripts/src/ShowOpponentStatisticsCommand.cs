/*
 * Opens an opponent statistics view. It instantiates the prefab, initialises its view controller
 * with the user, queues it as a high-priority popup and hides it right after queueing.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using QuizCore.Game;
using UnityEngine;

public class ShowOpponentStatisticsCommand : ICommand
{
    private readonly GameObject _prefab;
    private readonly User _user;

    public ShowOpponentStatisticsCommand(User user, GameObject prefab)
    {
        _user = user;
        _prefab = prefab;
    }

	public void Execute()
	{		
        var go = UnityEngine.Object.Instantiate(_prefab);
        var vc = go.GetComponent<OpponentStatsViewController>();

	    // If the prefab lacks the controller, the instance is created but never queued.
	    if (vc != null)
	    {
            vc.Init(_user);
	        PopupRequest.Send(PopupPriority.High, vc);
	        vc.Hide();

	    }

	}
}
