/*
 * Shows one round's score as an image fill and a point label, and on click opens a question-detail
 * popup for non-mini-game rounds.
 */
using Evolution.UI.Popup;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;

public class SingleRoundViewController : MonoBehaviour
{
    public BeerQuizRound Round { get; private set; }
    private int _questionIndex;
    [HideInInspector] public string Points;

    public Image InnerImage;

    public GameObject PopupPrefab;

    public void Init(BeerQuizRound round, int questionIndex, int correctAnswers, int maxCorrectAnswers)
    {
        Round = round;
        _questionIndex = questionIndex;
        // The fill is the share of correct answers; for example, 2 of 4 gives 0.5. Zero correct
        // answers leaves the label empty.
        InnerImage.fillAmount = (float)correctAnswers / maxCorrectAnswers;
        Points = correctAnswers > 0 ? correctAnswers.ToString() : string.Empty;
    }

    public void Init(BeerQuizRound round, int points)
    {
        Round = round;
        // This overload scores on a fixed scale of 3, so 2 points fill 0.667. It leaves
        // _questionIndex unchanged.
        InnerImage.fillAmount = points / 3f;
        Points = points > 0 ? points.ToString() : string.Empty;
    }

    public void OnClick()
    {
        if (Round.IsMiniGame)
            return;

        var instance = Instantiate(PopupPrefab);
        var controller = instance.GetComponent<RoundQuestionPopupViewController>();
        controller.Init(Round, _questionIndex);

        PopupRequest.Send(PopupPriority.NORMAL, controller);
    }
}
