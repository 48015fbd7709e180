/*
 * Unity component, reached through a static Instance, that holds the full catalogue of character
 * items per body slot as serialized lists, each with a default item and a Vector2 size. Slots are
 * addressed in two ways: by the string ids used as ItemSlot names in inventories, and by the Slots
 * enum used for bulk listing. Both sets of lookups must stay in step. GetDefaultInventory builds a
 * starting inventory from the eight defaults, and two context-menu commands inspect or clear
 * purchase identifiers in the editor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using QuizCore;
using QuizCore.Webservice;


namespace QuizCore.CharacterCreator
{
    public class ItemLibrary : MonoSingleton<ItemLibrary>
    {
        /// <summary>
        /// The enum values also set the iteration order in GetAllItems; All is a marker for every
        /// slot and is skipped there.
        /// </summary>
        public enum Slots
        {
            Head = 0,
            Body = 1,
            Nose = 2,
            Mouth = 3,
            Eyes = 4,
            Pants = 5,
            Beard = 6,
            Hat = 7,
            All = 8
        }

        /// <summary>
        /// These strings become ItemSlot names in every default inventory, and through it in saved
        /// ones, so changing one leaves stored slots with a name that no lookup here accepts.
        /// </summary>
        public const string HeadSlotId = "Head";
        public const string BodySlotId = "Body";
        public const string NoseSlotId = "Nose";
        public const string MouthSlotId = "Mouth";
        public const string EyesSlotId = "Eyes";
        public const string PantSlotId = "Pants";
        public const string BeardSlotId = "Beard";
        public const string HatSlotId = "Hat";

        /// <summary>
        /// Each slot has three entries: the item list, the item placed in default inventories, and
        /// a Vector2 returned by GetSlotDimension. All are serialized fields of this component.
        /// </summary>
        public List<Item> Beard;
        public Item BeardDefault;
        public Vector2 BeardMetrics;
        public List<Item> Body;
        public Item BodyDefault;
        public Vector2 BodyMetrics;
        public List<Item> Eyes;
        public Item EyesDefault;
        public Vector2 EyesMetrics;
        public List<Item> Hat;
        public Item HatDefault;

        public Vector2 HatMetrics;
        public List<Item> Head;
        public Item HeadDefault;
        public Vector2 HeadMetrics;
        public List<Item> Mouth;
        public Item MouthDefault;
        public Vector2 MouthMetrics;
        public List<Item> Nose;
        public Item NoseDefault;
        public Vector2 NoseMetrics;
        public List<Item> Pants;
        public Item PantsDefault;
        public Vector2 PantsMetrics;

        /// <summary>
        /// Editor command that logs, slot by slot, every item whose purchase identifier is set,
        /// reading through Instance rather than this component.
        /// </summary>
        [ContextMenu("PrintShopCategories")]
        private void PrintItemToIAP()
        {
            foreach (var item in ItemLibrary.Instance.Beard)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Beard: " + item.Identifier);
            }

            foreach (var item in ItemLibrary.Instance.Hat)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Hat: " + item.Identifier);
            }

            foreach (var item in ItemLibrary.Instance.Head)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Head: " + item.Identifier);
            }

            foreach (var item in ItemLibrary.Instance.Pants)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Pants: " + item.Identifier);
            }

            foreach (var item in ItemLibrary.Instance.Eyes)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Eyes: " + item.Identifier);
            }

            foreach (var item in ItemLibrary.Instance.Body)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Body: " + item.Identifier);
            }

            foreach (var item in ItemLibrary.Instance.Nose)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Nose: " + item.Identifier);
            }

            foreach (var item in ItemLibrary.Instance.Mouth)
            {
                if (item.Identifier != Evolution.IAP.IAPIdentifier.Unspecified) Debug.Log("Mouth: " + item.Identifier);
            }
        }

        /// <summary>
        /// Editor command that resets the purchase identifier of every item in all eight lists on
        /// Instance to Unspecified.
        /// </summary>
        [ContextMenu("ResetCategories")]
        private void ResetCategories()
        {
            foreach (var item in ItemLibrary.Instance.Beard)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }

            foreach (var item in ItemLibrary.Instance.Hat)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }

            foreach (var item in ItemLibrary.Instance.Head)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }

            foreach (var item in ItemLibrary.Instance.Pants)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }

            foreach (var item in ItemLibrary.Instance.Eyes)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }

            foreach (var item in ItemLibrary.Instance.Body)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }

            foreach (var item in ItemLibrary.Instance.Nose)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }

            foreach (var item in ItemLibrary.Instance.Mouth)
            {
                item.Identifier = Evolution.IAP.IAPIdentifier.Unspecified;
            }
        }

        /// <summary>
        /// Keeps the catalogue alive across scene loads, since Instance is read from non-scene code
        /// such as ItemInventory.
        /// </summary>
        public void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Returns the library's own list, not a copy, so changes made by callers alter the
        /// catalogue.
        /// </summary>
        public List<Item> GetItemsForSlot(string slotId)
        {
            // Comparison is exact and case-sensitive, so head or Pant ends in ArgumentException.
            if (slotId == HeadSlotId)
                return Head;
            else if (slotId == BodySlotId)
                return Body;
            else if (slotId == NoseSlotId)
                return Nose;
            else if (slotId == MouthSlotId)
                return Mouth;
            else if (slotId == PantSlotId)
                return Pants;
            else if (slotId == EyesSlotId)
                return Eyes;
            else if (slotId == BeardSlotId)
                return Beard;
            else if (slotId == HatSlotId)
                return Hat;
            else
                throw new ArgumentException("Slot not found");
        }

        /// <summary>
        /// Builds a new inventory on each call, so callers can change it freely, though the items
        /// themselves are shared with the library. Slot order here is Head, Body, Nose, Eyes,
        /// Mouth, Pants, Beard, Hat, unlike the enum's order.
        /// </summary>
        public ItemInventory GetDefaultInventory()
        {
            var inventory = new ItemInventory();
            inventory.Slots = new List<ItemSlot>();
            // Each slot's Name is the string id, which later lookups in ItemInventory and
            // GetItemsForSlot match against.
            inventory.Slots.Add(new ItemSlot(HeadSlotId, HeadDefault));
            inventory.Slots.Add(new ItemSlot(BodySlotId, BodyDefault));
            inventory.Slots.Add(new ItemSlot(NoseSlotId, NoseDefault));
            inventory.Slots.Add(new ItemSlot(EyesSlotId, EyesDefault));
            inventory.Slots.Add(new ItemSlot(MouthSlotId, MouthDefault));
            inventory.Slots.Add(new ItemSlot(PantSlotId, PantsDefault));
            inventory.Slots.Add(new ItemSlot(BeardSlotId, BeardDefault));
            inventory.Slots.Add(new ItemSlot(HatSlotId, HatDefault));
            return inventory;
        }

        /// <summary>
        /// Same string mapping as GetItemsForSlot, but returns the slot's Vector2 metrics; unknown
        /// ids throw.
        /// </summary>
        public Vector2 GetSlotDimension(string slotId)
        {
            if (slotId == HeadSlotId)
                return HeadMetrics;
            else if (slotId == BodySlotId)
                return BodyMetrics;
            else if (slotId == NoseSlotId)
                return NoseMetrics;
            else if (slotId == MouthSlotId)
                return MouthMetrics;
            else if (slotId == PantSlotId)
                return PantsMetrics;
            else if (slotId == EyesSlotId)
                return EyesMetrics;
            else if (slotId == BeardSlotId)
                return BeardMetrics;
            else if (slotId == HatSlotId)
                return HatMetrics;
            else
                throw new ArgumentException("Slot not found");
        }

        /// <summary>
        /// Concatenates the eight lists into a new list, e.g. all Head items first, then Body. All
        /// is skipped because GetAllItems(All) calls back into this method and would recurse
        /// without end.
        /// </summary>
        public List<Item> GetAllItems()
        {
            var items = new List<Item>();
            // Enum.GetValues lists values in ascending order, so Head comes first and All last.
            foreach (Slots slot in Enum.GetValues(typeof(Slots)))
            {
                if (slot == Slots.All)
                    continue;

                items.AddRange(GetAllItems(slot));
            }

            return items;
        }

        /// <summary>
        /// A single slot returns the live list; only All returns a freshly built one. Values
        /// outside the enum throw ArgumentOutOfRangeException.
        /// </summary>
        public List<Item> GetAllItems(Slots slot)
        {
            switch (slot)
            {
                case Slots.Head:
                    return Head;
                case Slots.Body:
                    return Body;
                case Slots.Nose:
                    return Nose;
                case Slots.Mouth:
                    return Mouth;
                case Slots.Eyes:
                    return Eyes;
                case Slots.Pants:
                    return Pants;
                case Slots.Beard:
                    return Beard;
                case Slots.Hat:
                    return Hat;
                case Slots.All:
                    return GetAllItems();
                default:
                    throw new ArgumentOutOfRangeException("slot", slot, null);
            }
        }
    }
}
