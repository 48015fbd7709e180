/*
 * Highscore popup that builds one entry per highscore. Setting Model creates an entry from Prefab
 * under Content for each item and gives it the popup's score format.
 */
using Evolution.Interfaces;
using Evolution.Ranking;
using Evolution.UI.Popup;
using UnityEngine;

public class MiniGameHighscoreViewController : GenericPopup, IViewModel<MiniGameHighscore[]>
{
    public GameObject Prefab;
    public Transform Content;
    public ScoreFormat Format;

    private MiniGameHighscore[] _model;

    public MiniGameHighscore[] Model
    {
        get { return _model; }
        set
        {
            _model = value;
            Populate();
        }
    }

    private void Populate()
    {
        // Entries are only added, never removed, and a null model makes this foreach throw.
        foreach (var highscore in _model)
        {
            var instance = Instantiate(Prefab);
            instance.transform.SetParent(Content, false);

            var controller = instance.GetComponent<HighscoreEntryViewController>();
            controller.Model = highscore;
            controller.Format = Format;
        }
    }
}
