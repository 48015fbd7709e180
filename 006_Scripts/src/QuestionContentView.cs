/*
 * Base view for a quiz question that copies the question's text on model assignment; both members
 * are virtual so subclasses can add to them.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using QuizCore.Game;
using UnityEngine;

public class QuestionContentView : MonoBehaviour, IViewModel<BeerQuestion>
{
    [Multiline]
    public string QuestionText;

    private BeerQuestion _model;

    public virtual bool QuestionOver { get; set; }

    public virtual BeerQuestion Model
    {
        get { return _model; }
        set
        {
            _model = value;
            // The assigned value must not be null, since its Text is read right away.
            QuestionText = _model.Text;
        }
    }

}
