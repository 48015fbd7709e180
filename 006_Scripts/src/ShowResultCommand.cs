/*
 * Builds and queues the end-of-game popup for a finished quiz session. Execute picks a localized
 * title and description from the session status, and for a Lost status it uses GetResult to
 * compare final scores. It then instantiates the popup prefab and initialises it. Where the prefab
 * carries the components, it sets the Win animator flag and plays a Victory or Defeat clip. The
 * created popup is exposed through ResultPopup.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class ShowResultCommand : ICommand
{
    private readonly BeerQuizSession _session;
    private readonly ILocalization _localization;

	/// <summary>
	/// Null until Execute has run; after that it holds the ModularPopup built for this result.
	/// </summary>
	public IPopup ResultPopup { get; private set; }

	private readonly GameObject _popupPrefab;

    public ShowResultCommand(BeerQuizSession session, GameObject popupPrefab)
	{
        _session = session;
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
	    _popupPrefab = popupPrefab;
	}


	public void Execute()
	{
	    string title = String.Empty;
	    string description = String.Empty;
	    var won = false;

	    switch (_session.Status)
	    {
	        case BeerQuizSessionStatus.Lost:

	            // For a Lost status the outcome is recomputed from the final scores, so the popup
	            // can still show Won or Draw. For example, 7 against 5 yields 1 and the Won texts.
	            switch (GetResult())
	            {
	                case -1:
	                    title = _localization.GetText("Lost");
	                    // Index 0, the Elo change, is left for the localized text to place. The
	                    // fixed prefix uses 1 and 2, so with names A and B the text starts "A vs
	                    // B" followed by a blank line.
	                    description = string.Format("{1} vs {2}\n\n" + _localization.GetText("PlayerLostDesc"), _session.MyDeltaElo, _session.MyName, _session.MyOpponentsName);
	                    break;

	                case 0:
	                    title = _localization.GetText("Draw");
	                    description = string.Format("{1} vs {2}\n\n" + _localization.GetText("PlayerDrewDesc"), _session.MyDeltaElo, _session.MyName, _session.MyOpponentsName);
	                    // A draw counts as won here, so the Win animator flag is set and the
	                    // Victory clip plays.
	                    won = true;
	                    break;
	                
	                case 1:
	                    title = _localization.GetText("Won");
	                    description = string.Format("{1} vs {2}\n\n" + _localization.GetText("PlayerWonDesc"), _session.MyDeltaElo, _session.MyName, _session.MyOpponentsName);
	                    won = true;
	                    break;
	            }

	            break;

	        case BeerQuizSessionStatus.Timeout:
	        case BeerQuizSessionStatus.UserGaveUp:
	            title = _localization.GetText("Lost");
	            description = string.Format("{1} vs {2}\n\n" + _localization.GetText("PlayerLostDesc"), _session.MyDeltaElo, _session.MyName, _session.MyOpponentsName);
	            break;

	        case BeerQuizSessionStatus.OpponentGaveUp:
	        case BeerQuizSessionStatus.WonPlayedOut:
	            won = true;
	            title = _localization.GetText("Won");
	            description = string.Format("{1} vs {2}\n\n" + _localization.GetText("PlayerWonDesc"), _session.MyDeltaElo, _session.MyName, _session.MyOpponentsName);
	            break;

	        case BeerQuizSessionStatus.Drawn:
	            won = true;
	            title = _localization.GetText("Draw");
	            description = string.Format("{1} vs {2}\n\n" + _localization.GetText("PlayerDrewDesc"), _session.MyDeltaElo, _session.MyName, _session.MyOpponentsName);
	            break;

	    }


        // Any status not listed above leaves the title and description empty and won false, so the
        // Defeat clip plays.
        var texts = new Dictionary<PopupElements, string>
        {
            { PopupElements.Title, title },
            { PopupElements.Description, description },
            { PopupElements.OkButton, _localization.GetText("Close") }
        };

	    var go = UnityEngine.Object.Instantiate(_popupPrefab);
	    var modularPopup = go.GetComponent<ModularPopup>();
        ResultPopup = modularPopup;

        modularPopup.Init(texts, PopupElements.Title | PopupElements.Description | PopupElements.OkButton, null);

	    // Both components are optional on the prefab. Without them the popup still opens, with no
	    // Win flag or sound.
	    StoreAnimatorParamsBehaviour animatorParams;
	    if (go.TryGetComponent(out animatorParams))
	    {
	        animatorParams.SetParam(new AnimatorParam()
	        {
	            Name = "Win",
	            Type = AnimatorParameterType.Boolean,
                Value = won
	        });
        }

	    QueueSound queueSound;
	    if (go.TryGetComponent(out queueSound))
	    {
            queueSound.PlayClip(won ? "Victory" : "Defeat");
	    }
        
        modularPopup.Hide();

        PopupRequest.Send(PopupPriority.High, modularPopup);


	}



    /// <summary>
    /// Returns 1, -1 or 0 by comparing GetFinalScore(false), used as this player's score, with
    /// GetFinalScore(true) for the opponent. For example, 5 against 5 yields 0.
    /// </summary>
    private int GetResult()
    {
        int myScore = _session.GetFinalScore(false);
        int opponentScore = _session.GetFinalScore(true);

        if (myScore > opponentScore)
            return 1;

        if (myScore < opponentScore)
            return -1;

        return 0; //draw
    }
}
