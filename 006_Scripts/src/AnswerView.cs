/*
 * One answer button for a question: when pressed it reports its AnswerIndex through Clicked, and
 * it can add an overlay naming the opponent when the opponent picked it.
 */
using System;
using QuizCore.Enums;
using UnityEngine;
using UnityEngine.UI;

public class AnswerView : MonoBehaviour
{
    public QuizCore.Enums.BeerAnswerMask AnswerIndex;
    public string AnswerText;
    public GameObject OpponentAnswerOverlay;
    public bool IsSelectedByOpponent;
    public string OpponentName;

    private Action<BeerAnswerMask> _clicked;
    public event Action<BeerAnswerMask> Clicked
    {
        add { _clicked += value; }
        remove { _clicked -= value; }
    }

    public void ShowOpponentAnswer()
    {
        if(!IsSelectedByOpponent)
            return;
        var opponentText = Instantiate(OpponentAnswerOverlay);
        // Passing false keeps the overlay prefab's local layout under the button.
        opponentText.transform.SetParent(transform,false);
        var textComponent = opponentText.GetComponent<Text>();
        textComponent.text = OpponentName;
    }

    public void OnClick(bool selected)
    {
        // Copied first so the field cannot become null between the check and the call.
        var copy = _clicked;
        if (copy != null)
            copy(AnswerIndex);
    }
}
