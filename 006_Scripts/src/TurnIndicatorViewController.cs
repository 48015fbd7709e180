using UnityEngine;

/// <summary>
/// Shows whose turn it is in a match, or that the match is over.
/// </summary>
public class TurnIndicatorViewController : MonoBehaviour
{
    public GameObject MyTurn;
    public GameObject OpponentsTurn;
    public GameObject MatchOver;

    public void Reset()
    {
        Show(false, false, false);
    }

    public void Init(bool isOver, bool isMyTurn)
    {
        Show(!isOver && isMyTurn, !isOver && !isMyTurn, isOver);
    }

    private void Show(bool myTurn, bool opponentsTurn, bool over)
    {
        if (MyTurn != null) MyTurn.SetActive(myTurn);
        if (OpponentsTurn != null) OpponentsTurn.SetActive(opponentsTurn);
        if (MatchOver != null) MatchOver.SetActive(over);
    }
}
