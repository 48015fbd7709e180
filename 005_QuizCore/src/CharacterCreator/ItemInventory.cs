/*
 * Holds the character's equipped items as a list of named slots, serializes itself to JSON, and
 * raises ItemSlotChanged whenever SetItem assigns an item. Slot lookups match by name, because
 * ItemSlot equality compares names only.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace QuizCore.CharacterCreator
{
    public class ItemInventory
    {
        private Action<ItemSlot, Item> _itemSlotChanged;

        public List<ItemSlot> Slots = new List<ItemSlot>();
 
        
        /// <summary>
        /// Throws ArgumentException when no slot with this name exists; otherwise returns the
        /// stored slot's item, not the passed slot's.
        /// </summary>
        public Item GetItem(ItemSlot slot)
        {
            if (Slots.Contains(slot))
                return Slots.Find(x => slot.Name == x.Name).Item;
            else
                throw new ArgumentException("slot: " + slot);
        }

        public void SetItem(ItemSlot slot, Item item)
        {
            if (Slots.Contains(slot))
            {
                // Writes into the stored slot; the event then receives the caller's slot object
                // together with the new item.
                Slots.Find(x => slot.Name == x.Name).Item = item;
                OnItemSlotChanged(slot, item);
            }
            else
            {
                throw new ArgumentException("slot: "+ slot);
            }
        }

        public ItemSlot GetSlot(string name)
        {
            return Slots.Find(x => x.Name == name);
        }

        protected virtual void OnItemSlotChanged(ItemSlot slot, Item item)
        {
            Action<ItemSlot, Item> handler = _itemSlotChanged;
             if (handler != null) 
                handler(slot,item);
        }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static ItemInventory GetInventoryFromJson(string json)
        {
            // Null or empty JSON yields a fresh default inventory from the item library.
            if(string.IsNullOrEmpty(json))
                return ItemLibrary.Instance.GetDefaultInventory();
            
            return JsonConvert.DeserializeObject<ItemInventory>(json);
        }

        public override string ToString()
        {
            var text = "[ItemInventory]";
            // The first slot follows the header with no line break, and each slot ends with one.
            Slots.ForEach(slot => text = text + slot + "\n");
            return text;
        }

        public event Action<ItemSlot, Item> ItemSlotChanged
        {
            add { _itemSlotChanged += value; }
            remove { _itemSlotChanged -= value; }
        }
    }
}
