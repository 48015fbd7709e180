/*
 * Contract for reading the item inventory through a callback, and for saving it.
 */
using System;

namespace QuizCore.CharacterCreator
{
    public interface IInventoryManager
    {
        ItemInventory Inventory { get; }

        void GetInventory(Action<ItemInventory> callback);
        void SaveInventory(ItemInventory inventory);
    }
}
