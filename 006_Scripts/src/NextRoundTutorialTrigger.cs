/// <summary>
/// Shows the tutorial popup after each question ends until it has been closed ShowAmount times,
/// then marks the tutorial as seen and drops its static event subscriptions. Clicking next question
/// kills any open popup.
/// </summary>
public class NextRoundTutorialTrigger : InstantiateCustomTutorialPopup
{
    private int _currentAmount;
    public int ShowAmount = 3;
    public override void Execute()
    {
        if (HasSeenTutorial())
        {
            Exit();
            return;
        }
        QuestionViewController.QuestionOver += OnCurrentQuestionOver;
        InGameViewController.NextQuestionClicked += OnNextQuestionClicked;
    }

    private void OnNextQuestionClicked()
    {
        if (Popup != null)
            Popup.Kill();

    }

    protected override void OnPopupClosed()
    {
        _currentAmount++;
        // With ShowAmount 3, the third close marks the tutorial as seen; earlier closes only exit.
        if (_currentAmount == ShowAmount)
        {
            _playerPrefService.Set("PLAYERPREFS", PlayerPrefKey, "1");
            QuestionViewController.QuestionOver -= OnCurrentQuestionOver;
            InGameViewController.NextQuestionClicked -= OnNextQuestionClicked;
        }

        Exit();
    }

    private void OnCurrentQuestionOver()
    {
        base.Execute();
    }
}
