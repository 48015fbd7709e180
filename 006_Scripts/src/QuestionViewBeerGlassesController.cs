/*
 * Tracks how many answer toggles are on and hides that many of this object's first children,
 * showing the rest up to four.
 */
using Evolution;
using UnityEngine;
using UnityEngine.UI;

public class QuestionViewBeerGlassesController : MonoBehaviour 
{
    private const int MaxAnswersSelectable = 4;
    private int _answersSelected;
    public Toggle[] AnswerToggles;

    private void Awake()
    {
        foreach (var toggle in AnswerToggles)
        {
            toggle.onValueChanged.AddListener(OnToggleChanged);
        }
    }

    private void OnToggleChanged(bool isOn)
    {
        if (isOn)
        {
            // The count changes by one per toggle event, so it relies on each toggle raising only
            // real on and off changes.
            _answersSelected++;
        }
        else
        {
            _answersSelected--;
        }

        var i = 0;
        // With two answers selected, children 0 and 1 are hidden and children 2 and 3 are shown;
        // at least four children are required.
        for (; i < _answersSelected; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        for (; i < MaxAnswersSelectable; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
