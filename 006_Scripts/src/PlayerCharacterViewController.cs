/*
 * A character view that initializes itself on Awake with the local player's inventory from the
 * inventory manager.
 */
using Evolution;
using QuizCore.CharacterCreator;

public class PlayerCharacterViewController : CharacterViewController
{
    private void Awake()
    {
        Init(Singleton<ServiceContainer>.Instance.GetService<IInventoryManager>().Inventory);
    }
}
