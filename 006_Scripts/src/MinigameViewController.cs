/*
 * Holds one minigame's identifier and turns an integer highscore into the display string Score
 * according to Format.
 */
using System;
using UnityEngine;

public class MinigameViewController : MonoBehaviour
{
    private int _highscore;
    public string Game = "GameIdentifier";
    public ScoreFormat Format;
    public string Score = "123";

    public int Highscore
    {
        get { return _highscore; }
        set
        {
            _highscore = value;

            switch (Format)
            {
                case ScoreFormat.Integer:
                    Score = value.ToString();
                    break;

                case ScoreFormat.Time:
                    var time = TimeSpan.FromSeconds(value);
                    // Only minutes and seconds are printed, so hours do not appear: 3725 seconds
                    // is 1h 2m 5s and shows as "02:05".
                    Score = string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
                    break;

                default:
                    // A Format other than Integer or Time throws when a highscore is assigned.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
