using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using QuizCore;
using QuizCore.CharacterCreator;
using QuizCore.Game;
using UnityEngine;

// this class needs to belong to the global namespace, else the component extension method will not be recognized
public static class BeerExtensions
{
    /// <summary>
    /// Builds the inventory from InventoryJson on each call, so it reflects whatever JSON the user
    /// holds at that moment.
    /// </summary>
    public static ItemInventory Inventory(this User user)
    {
        return ItemInventory.GetInventoryFromJson(user.InventoryJson);
    }
}
