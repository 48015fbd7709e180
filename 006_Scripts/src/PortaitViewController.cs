/*
 * Binds a User to a portrait view: setting Model spawns a new character from the instantiator,
 * dresses it from the user's inventory, and fills the name and level labels when they are
 * assigned.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

public class PortaitViewController : MonoBehaviour, IViewModel<User>
{
    private User _model;

    public InstantiatePrefab CharacterInstantiator;
    public Text LevelLabel;
    public Text PlayerNameLabel;

    public User Model
    {
        get { return _model; }
        set
        {
            _model = value;
                
            // Runs on every assignment, so each new model instantiates another character.
            var character = CharacterInstantiator.Execute(true, true);
            var characterView = character.GetComponent<CharacterViewController>();
            characterView.Init(Model.Inventory());

            // Both labels are optional and are skipped when not wired up.
            if (PlayerNameLabel != null)
            {
                PlayerNameLabel.text = _model.Name;
            }

            if(LevelLabel != null)
            {
                // The level label shows the user's Rank value.
                LevelLabel.text = _model.Rank.ToString();
            }

        }
    }
}
