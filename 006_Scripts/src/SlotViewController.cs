/*
 * Shows the sprite of the item in one named inventory slot. It keeps the sprite current by
 * listening to the inventory's ItemSlotChanged. Init must run before SetItemSlot.
 */
using System;
using QuizCore.CharacterCreator;
using UnityEngine;

public class SlotViewController : MonoBehaviour
{
    private ItemInventory _inventory;
    private ItemSlot _slot;

    public string SlotName;
    public Sprite Sprite;

    public ItemSlot Slot
    {
        set
        {
            _slot = value;
            // Every slot assignment refreshes Sprite from that slot's item.
            Sprite = value.Item.GetSprite();
        }
    }

    private void OnDestroy()
    {
        if (_inventory == null)
            return;

        // An exception during unsubscription is logged instead of being rethrown from OnDestroy.
        try
        {
            _inventory.ItemSlotChanged -= InventoryOnItemSlotChanged;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public void Init(ItemInventory inventory, ItemSlot slot)
    {
        Slot = slot;
        _inventory = inventory;
        _inventory.ItemSlotChanged += InventoryOnItemSlotChanged;
    }

    private void InventoryOnItemSlotChanged(ItemSlot itemSlot, Item item)
    {
        // Changes are matched against the SlotName field, so SlotName must equal the name of the
        // slot passed to Init.
        if (itemSlot.Name == SlotName)
            Slot = itemSlot;
    }

    public void SetItemSlot(Item item)
    {
        _inventory.SetItem(_slot, item);
    }

    private void Update()
    {
    }
}
