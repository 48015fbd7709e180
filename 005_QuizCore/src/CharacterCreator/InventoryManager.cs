/*
 * Loads and saves the player's item inventory as JSON through a key-value service under one fixed
 * key and group. It also caches the last loaded or saved inventory so that it can be read
 * synchronously through Inventory.
 */
using System;
using UnityEngine;
using Evolution.EVODebug;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Interfaces;
using UnityEngine.Assertions;
using QuizCore.Webservice.Interfaces;
using Newtonsoft.Json;
using Evolution.Common;

namespace QuizCore.CharacterCreator
{

    public class InventoryManager : IInventoryManager
    {
        private readonly IKeyValueService _service;
        private const string StorageKey = "Current_Inventory";
        private const string StorageGroup = "USER_DATA";

        private ItemInventory _inventory;

        public InventoryManager(IKeyValueService service)
        {
            _service = service;
        }

        public ItemInventory Inventory
        {
            get
            {
                // Throws until GetInventory's callback has run or SaveInventory has been called.
                if (_inventory == null)
                {
                    throw new Exception("Inventory not yet initialized");
                }

                return _inventory;
            }
        }

        public void GetInventory(Action<ItemInventory> callback)
        {
            _service.GetValue(StorageKey, StorageGroup, json =>
            {
                var savedInventory = ItemInventory.GetInventoryFromJson(json);
                // Null here means the stored JSON deserialized to nothing, since empty JSON
                // already yields the default inside GetInventoryFromJson.
                if (savedInventory == null)
                {
                    GaltaRio.Logger.Info("No stored inventory found. creating default Inventory");
                    savedInventory = ItemLibrary.Instance.GetDefaultInventory();
                }

                // Cached before the callback runs, so the callback can already read Inventory.
                _inventory = savedInventory;
                callback(savedInventory);
            });
        }

        public void SaveInventory(ItemInventory inventory)
        {
            // The cache is updated before the write is handed to the service.
            _inventory = inventory;
            _service.SetValue(StorageKey, inventory.GetJson(), StorageGroup, true, null);
        }
    }

}
