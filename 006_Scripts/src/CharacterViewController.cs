/*
 * Binds each slot view to the inventory slot named by its SlotName. A null inventory is still
 * stored, but the slot views are left untouched.
 */
using System.Collections.Generic;
using QuizCore.CharacterCreator;
using UnityEngine;

public class CharacterViewController : MonoBehaviour
{
    public ItemInventory Inventory;
    public List<SlotViewController> SlotViewController;
    
    public void Init (ItemInventory inventory)
    {
        Inventory = inventory;
        if (Inventory == null)
        {
            return;
        }
        foreach (var slotViewController in SlotViewController)
        {
            slotViewController.Init(Inventory, Inventory.GetSlot(slotViewController.SlotName));
        }
    }
}
