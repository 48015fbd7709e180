/*
 * Shows the summary of one quiz session: both portraits, both final scores, the turn indicator,
 * the rounds and whether to offer a play button. The session shown follows the game manager's
 * focused session. Start uses the current one, and each SessionChanged event calls Init again.
 * ViewNextMatch moves to the next session by setting the game manager's session, which is expected
 * to raise that event and redraw the view.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using static Evolution.EVODebug.GaltaRio;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using QuizCore.CharacterCreator;
using QuizCore.Game;
using UnityEngine;

public class MatchSummaryViewController : MonoBehaviour, IViewModel<BeerQuizSession>
{
	public InstantiatePrefab UserPortrait;
	public InstantiatePrefab OpponentPortrait;
	public TurnIndicatorViewController TurnIndicator;
	public RoundListPopulator RoundListPopulator;

	[HideInInspector]
	public string UserScore;

	[HideInInspector]
	public string OpponentsScore;

	[HideInInspector]
	public bool ShowPlayButton;

	private IBeerQuizSessionManager _sessionManager;
	private IGameManager<BeerQuizSession> _gameManager;

    public BeerQuizSession Model { get; private set; }

    private void Awake()
    {
	    _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
	    if (_sessionManager == null)
	    {
		    Logger.Error("Could not get Session Manager!");
			Destroy(this);
	    }

	    _gameManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
	    // Without a game manager there is nothing to subscribe to, so the component destroys
	    // itself and stops before the subscription below.
	    if (_gameManager == null)
	    {
		    Logger.Error("Could not get GameManager! Did you forget to initialize it?");
			Destroy(this);
		    return;
	    }

	    _gameManager.SessionChanged += OnFocusedSessionChanged;
    }

    private void Start ()
    {
        Init(_gameManager.GameSession.Id);
    }

    private void OnFocusedSessionChanged(BeerQuizSession Session)
    {
        Init(Session.Id);
    }

    public void Init(int sessionId)
	{
		Model = _sessionManager.GetGameSession(sessionId);
		// An id the session manager does not know sends the user back a screen and leaves the view
		// unchanged.
		if (Model == null)
		{
            Logger.Error("Unable to get gamesession with id: " + sessionId);
            ScreenManager.Instance.GoBack();
			return;
		}

		Logger.Debug(Model.ToString());

		var inventoryManager = ServiceLocator<ServiceContainer>.Instance.GetService<IInventoryManager>();

		var user = new User
		{
			InventoryJson = inventoryManager.Inventory.GetJson(),
			Name = Model.MyName,
			UserId = Model.MyId,
			Rank = Model.MyRank
		};

		InitPortraitView(UserPortrait, user);

		var opponentUser = new User
		{
			InventoryJson = Model.OpponentsAvatarJson,
			Name = Model.MyOpponentsName,
			UserId = Model.MyOpponentId,
			Rank = Model.OpponentRank
		};

		InitPortraitView(OpponentPortrait, opponentUser);

		// The argument picks the side, with false used for the player's score and true for the
		// opponent's.
		UserScore = Model.GetFinalScore(false).ToString();
		OpponentsScore = Model.GetFinalScore(true).ToString();

		TurnIndicator.Reset();
		TurnIndicator.Init(Model.IsOver, Model.IsMyTurn);

		RoundListPopulator.Init(Model.Rounds);
		ShowPlayButton = Model.IsMyTurn;
	}

	public void InitPortraitView(InstantiatePrefab prefab, User user)
	{
		var view = prefab.Execute();

		// The new portrait is moved to its parent's local origin.
		view.transform.localPosition = Vector3.zero;

		var controller = view.GetComponent<PortaitViewController>();
		controller.Model = user;
	}

    public void ViewNextMatch()
    {
        int[] keys = new int[_sessionManager.GameSessions.Keys.Count];
        _sessionManager.GameSessions.Keys.CopyTo(keys, 0);
        // With a single session there is no other match to move to.
        if (keys.Length == 1)
        {
            return;
        }

        int index = keys.IndexOf(Model.Id);
        // Moves one key forward and wraps at the end, for example keys 3, 7 and 9 with session 9
        // showing lead to session 3. The order is whatever the key collection gives.
        if (index < keys.Length - 1)
        {
            index++;
        }
        else
        {
            index = 0;
        }

        _gameManager.GameSession = _sessionManager.GetGameSession(keys[index]);
    }

    private void OnDestroy()
    {

		if (_gameManager != null)
		{
			// Unsubscribing stops the game manager from calling Init on a destroyed view.
			_gameManager.SessionChanged -= OnFocusedSessionChanged;			
		}
    }
}
