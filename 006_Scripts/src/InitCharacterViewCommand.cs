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
        var gameObject = PrefabInstantiator.Execute();
        CharacterViewController ctrl;
        if (gameObject.TryGetComponent(out ctrl))
        {
            var user = args as User;

            if (user != null)
            {
                ctrl.Init(ItemInventory.GetInventoryFromJson(user.InventoryJson));
            }
        }
    }
}
