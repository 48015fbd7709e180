/*
 * Rebuilds a fixed list of six round summary elements and raises Populated when at least one round
 * holds user answers. Init destroys the existing children, then creates one element per slot. Each
 * element receives the round whose Index matches the slot, or null for unplayed slots.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class RoundListPopulator : MonoBehaviour
{
    private const int RoundCount = 6;

    public GameObject RoundElementPrefab;

    private Action _populated;

    public event Action Populated
    {
        add { _populated += value; }
        remove { _populated -= value; }
    }

    public void Init(BeerQuizRound[] rounds)
    {
        List<BeerQuizRound> playedRounds = new List<BeerQuizRound>(rounds);
        Clear();

        for (int i = 0; i < RoundCount; i++)
        {
            int roundIndex = i;
            // Rounds are matched by their Index, not by array position. Slots at or beyond the
            // array length get null even when a matching round exists.
            BeerQuizRound round = rounds.Find(x => x != null && x.Index == roundIndex);

            if (i < playedRounds.Count)
            {
                InstantiateRoundElement(round, i);
            }
            else
            {
                InstantiateRoundElement(null, i);
            }
        }

        // Populated fires only when a listener is attached and at least one non-null round has a
        // UsersAnswers value.
        int userAnswerCount = playedRounds.FindAll(round => round != null && round.UsersAnswers != null).Count;

        if (userAnswerCount > 0 && _populated != null)
            _populated();
    }

    private void Clear()
    {
        // Destroy takes effect at the end of the frame, so the old children sit beside the new
        // elements until then.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    private void InstantiateRoundElement(BeerQuizRound round, int index)
    {
        GameObject go = Instantiate(RoundElementPrefab);
        go.transform.SetParent(transform, false);
        go.transform.SetAsLastSibling();

        RoundSummaryViewController summary = go.GetComponent<RoundSummaryViewController>();
        summary.Init(round, index);
    }
}
