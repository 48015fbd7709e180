/*
 * Formats one highscore row. Setting Model copies the name, the rank and the raw score as text;
 * setting Format then rewrites the score as a plain integer or as minutes and seconds.
 */
using System;
using Evolution.Interfaces;
using Evolution.Ranking;
using UnityEngine;

public class HighscoreEntryViewController : MonoBehaviour, IViewModel<MiniGameHighscore>
{
    public string PlayerName;
    public string Position;
    public string FormattedScore;

    private MiniGameHighscore _model;
    private ScoreFormat _format;

    public MiniGameHighscore Model {
        get { return _model; }
        set {
            _model = value;
            PlayerName = _model.Name;
            FormattedScore = _model.Score.ToString();
            Position = _model.Rank.ToString();
        }
    }

    /// <summary>
    /// This setter reads _model, so Model must be assigned first. Example for Time: a score of 125
    /// is 2 minutes 5 seconds and shows as 02:05. Any enum value other than the two handled throws.
    /// </summary>
    public ScoreFormat Format
    {
        set
        {
            _format = value;
            switch (_format)
            {
                case ScoreFormat.Integer:
                    FormattedScore = _model.Score.ToString();
                    break;
                case ScoreFormat.Time:
                    TimeSpan time = TimeSpan.FromSeconds(_model.Score);
                    FormattedScore = string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
