/*
 * Creates the view for a quiz question: image questions get the image prefab, questions without
 * data get the text prefab, and any other data type falls back to the text prefab with an error
 * logged. In every case the new view's QuestionContentView receives the question as its model.
 */
using Evolution.Common;
using QuizCore.Game;
using UnityEngine;

public class QuestionContentFactory : MonoBehaviour
{
    public GameObject TextQuestionViewPrefab;
    public GameObject ImageQuestionViewPrefab;

    public GameObject Get(BeerQuestion question)
    {
        GameObject go;

        if (question.RequiresData)
        {
            switch (question.Data.Type)
            {
                case FileType.Image:
                    go = Instantiate(ImageQuestionViewPrefab);
                    break;
                default:
                    Debug.LogError("Support for this type does not exist! Creating default text only question view");
                    go = Instantiate(TextQuestionViewPrefab);
                    break;
            }
        }
        else
        {
            go = Instantiate(TextQuestionViewPrefab);
        }

        var contentView = go.GetComponent<QuestionContentView>();
        contentView.Model = question;

        return go;
    }
}
