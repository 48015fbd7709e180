/*
 * Builds a horizontally snapping picker over every library item for one inventory slot and keeps
 * the player's inventory in step with the snapped item. If the inventory cannot be read at once, a
 * loading popup shows while it is fetched, and the picker is built in the fetch callback instead.
 * Each snap target change re-evaluates the item's unlock condition, equips the item only if it is
 * unlocked, and updates the fields the UI reads. SelectSetItems equips a whole set, starting from
 * the default inventory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using QuizCore.CharacterCreator;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class SlotPickedEvent : UnityEvent<string>
{
}

public class SlotPickerViewController : MonoBehaviour
{
    public string DefaultSlot = "Head";
    public string SlotIdentifier = "Eyes";

    private List<Item> _availableItems;
    private ItemSlot _itemSlot;
    private ItemInventory _playerInventory;

    public GameObject ItemPrefab;
    public Sprite ItemSprite;
    public bool ShowSetButton;
    public string ItemNameKey;

    public bool IsLocked;
    [HideInInspector] public string UnlockConditionText = "5000 Elo Required";
    public float UnlockProgress = 1.0f;

    public SlotPickedEvent onSlotPicked;
    private UnlockCondition _unlockCondition;

    private void Awake()
    {
        var inventoryManager = Singleton<ServiceContainer>.Instance.GetService<IInventoryManager>();
        try
        {
            _playerInventory = inventoryManager.Inventory;
            _playerInventory.ItemSlotChanged += OnItemSlotChanged;
        }
        catch (System.Exception)
        {
            var popup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup("PleaseWait");
            PopupRequest.Send(PopupPriority.NORMAL, popup);
            inventoryManager.GetInventory(itemInventory =>
            {
                _playerInventory = itemInventory;
                _playerInventory.ItemSlotChanged += OnItemSlotChanged;
                popup.Kill();
                SetSlot(DefaultSlot);
                OnTargetChanged(_availableItems.FindIndex(x => x.Path == _itemSlot.Item.Path));
            });
        }

        var snap = GetComponent<HorizontalScrollSnap>();
        // Subscribed in both paths, so target changes reach OnTargetChanged whichever way the
        // inventory arrives.
        snap.TargetChanged += OnTargetChanged;

        // SetSlot reads _playerInventory, so without it the callback above builds the picker.
        if (_playerInventory == null)
            return;
        SetSlot(DefaultSlot);
        OnTargetChanged(_availableItems.FindIndex(x => x.Path == _itemSlot.Item.Path));
    }

    public void OnDestroy()
    {
        var snap = GetComponent<HorizontalScrollSnap>();
        snap.TargetChanged -= OnTargetChanged;
    }

    private bool IsUnlocked(Item item)
    {
        // Items without a condition count as unlocked.
        if (_unlockCondition == null)
            return true;

        // The result comes from the condition stored by the last OnTargetChanged, not from the
        // item argument.
        return _unlockCondition.IsUnlocked();
    }

    public void SetSlot(string slotId)
    {
        SlotIdentifier = slotId;
        _availableItems = ItemLibrary.Instance.GetItemsForSlot(SlotIdentifier);
        _itemSlot = _playerInventory.GetSlot(SlotIdentifier);

        var scrollRect = GetComponent<ScrollRect>();
        var container = scrollRect.content;

        // Children are destroyed from the last index down, so the old entries are cleared before
        // the new ones are added.
        for (var i = container.transform.childCount - 1; i >= 0; --i)
            Destroy(container.transform.GetChild(i).gameObject);

        _availableItems.Sort(new ItemTagComparer());
        // Footballer has the unique rank 0 in ItemTagComparer, so after the tag sort these items
        // occupy exactly the first itemSet.Count positions.
        var itemSet = new List<Item>(_availableItems.Where(item => item.Tag == "Footballer"));
        if (itemSet.Count > 0)
        {
            Debug.Log("Found subset");
            itemSet.Sort(new ItemSetComparer());
            _availableItems.RemoveRange(0, itemSet.Count);
            // This re-orders the leading Footballer block by set. For example, [Footballer Ramos,
            // Footballer Rooney, Hat] becomes [Rooney, Ramos, Hat].
            _availableItems.InsertRange(0, itemSet);
        }

        var snap = GetComponent<HorizontalScrollSnap>();
        snap.ItemCount = _availableItems.Count;
        // First throws InvalidOperationException if no item in the list matches the path of the
        // slot's current item.
        var startIndex = _availableItems.IndexOf(_availableItems.First(x => x.Path == _playerInventory.GetItem(_itemSlot).Path));
        snap.SetTarget(startIndex);

        foreach (var item in _availableItems)
        {
            var instance = Instantiate(ItemPrefab);
            instance.transform.SetParent(container, false);

            var itemViewController = instance.GetComponent<ItemView>();
            itemViewController.item = item;
            itemViewController.SlotIdentifier = SlotIdentifier;
            // Each view receives the starting index and its own position, so it can relate itself
            // to the snap.
            itemViewController.Init(startIndex, _availableItems.IndexOf(item), snap);
        }

        if (onSlotPicked != null)
            onSlotPicked.Invoke(slotId);
    }

    public void SelectSetItems()
    {
        // The set key is read before the defaults below are applied.
        var setKey = _itemSlot.Item.Set;

        var defaultInventory = ItemLibrary.Instance.GetDefaultInventory();
        // Every slot is reset to its default, so slots with no item from this set end up with the
        // default item.
        foreach (var slot in defaultInventory.Slots)
            _playerInventory.SetItem(slot, slot.Item);

        foreach (var slot in _playerInventory.Slots)
        {
            var allItems = ItemLibrary.Instance.GetItemsForSlot(slot.Name);
            // Only the first item in each slot that carries the set key is considered.
            var item = allItems.Find(x => x.Set == setKey);

            if (item != null && item.UnlockCondition != null)
            {
                // The condition is checked on an instantiated copy of the item's UnlockCondition.
                var condition = Instantiate(item.UnlockCondition);

                if (condition.IsUnlocked())
                    _playerInventory.SetItem(slot, item);
            }

            else if (item != null && item.UnlockCondition == null)
                _playerInventory.SetItem(slot, item);
        }
    }

    public void SetItem(Item item)
    {
        _playerInventory.SetItem(_itemSlot, item);
    }

    private void OnTargetChanged(int i)
    {
        var playerPrefs = Singleton<ServiceContainer>.Instance.GetService<IPlayerPrefs>();

        // When the new item has no condition, UnlockConditionText and UnlockProgress keep their
        // previous values.
        _unlockCondition = null;
        if (_availableItems[i].UnlockCondition != null)
        {
            _unlockCondition = Instantiate(_availableItems[i].UnlockCondition);
            UnlockConditionText = _unlockCondition.UnlockDescription;
            UnlockProgress = _unlockCondition.Progress;
        }
        IsLocked = !IsUnlocked(_availableItems[i]);

       // Locked items can be browsed but are not equipped.
       if(!IsLocked) _playerInventory.SetItem(_itemSlot, _availableItems[i]);

        ItemNameKey = _availableItems[i].Key;

        // The set button appears only for an unlocked item that belongs to a set.
        ShowSetButton = !IsLocked && !string.IsNullOrEmpty(_availableItems[i].Set);
    }

    private void OnItemSlotChanged(ItemSlot itemSlot, Item item)
    {
        // This reacts to a change in any slot, not only the picker's own slot.
        ItemSprite = item.GetSprite();
    }
}
