/*
 * Maps category keys to mini-game prefabs assigned in the inspector, filling the table once in
 * Awake; GetMiniGame returns the matching prefab, or logs an error and returns null for an unknown
 * key.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniGameLibrary : MonoBehaviour
{
    public GameObject BalanceMiniGame;
    public GameObject CatchBottlesMiniGame;

    private readonly Dictionary<string, GameObject> _categoryToMiniGame = new Dictionary<string, GameObject>();

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        // Keys are case-sensitive, and a second Init call would throw on the duplicate keys.
        _categoryToMiniGame.Add("CatchBottles", CatchBottlesMiniGame);
        _categoryToMiniGame.Add("Balance", BalanceMiniGame);
    }

    public GameObject GetMiniGame(string category)
    {
        if (_categoryToMiniGame.ContainsKey(category))
            return _categoryToMiniGame[category];

        Debug.LogError("Could not find mini game with key " + category);
        return null;
    }
}
