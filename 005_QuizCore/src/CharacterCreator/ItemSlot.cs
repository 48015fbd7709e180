/*
 * Pairs a slot name with the item equipped in it; equality compares names only, so two slots
 * holding different items still count as equal.
 */
using System;

namespace QuizCore.CharacterCreator
{
    public class ItemSlot : IEquatable<ItemSlot>
    {
        public Item Item;
        public String Name;
        /// <summary>
        /// The parameterless constructor lets JSON deserialization create slots.
        /// </summary>
        public ItemSlot(){}

        public ItemSlot(String name)
        {
            Name = name;
        }

        public ItemSlot(String name, Item item)
        {
            Name = name;
            Item = item;
        }

        public bool Equals(ItemSlot other)
        {
            return Name == other.Name;
        }

        public override string ToString()
        {
            return string.Format("[ItemSlot] Name: {0}, Item: {1}", Name, Item);
        }
    }
}
