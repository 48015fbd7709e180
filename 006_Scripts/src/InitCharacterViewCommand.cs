/*
 * Instantiates a prefab and, when it carries a CharacterViewController and the command argument is
 * a User, initializes that view with the inventory parsed from the user's InventoryJson.
 */
using Evolution;
using Evolution.Common;
using Evolution.Social;
using Evolution.UI.Popup;
using QuizCore.CharacterCreator;
using UnityEngine;

public class InitCharacterViewCommand : MonoCommand {
    public InstantiatePrefab PrefabInstantiator;

    public InitCharacterViewCommand()
    {}

    public override void Invoke(object args = null)
    {
        var instance = PrefabInstantiator.Execute();
        CharacterViewController characterView;
        if (instance.TryGetComponent(out characterView))
        {
            // Any other argument, null included, leaves the instantiated view uninitialized.
            var user = args as User;

            if (user != null)
            {
                characterView.Init(ItemInventory.GetInventoryFromJson(user.InventoryJson));
            }
        }
    }
}
