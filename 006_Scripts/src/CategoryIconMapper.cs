/*
 * Maps category names to sprites from an array edited on the asset, building a lookup dictionary
 * the first time GetSprite is called.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Category Map", menuName = "CategoryIconMapping")]
public class CategoryIconMapper : ScriptableObject
{
    public CategoryIconPair[] Mapping;

    private Dictionary<string, Sprite> _dictionary;

    private void Init()
    {
        if (Mapping == null)
        {
            return;
        }

        _dictionary = new Dictionary<string, Sprite>();
        foreach (var pair in Mapping)
        {
            // Dictionary.Add throws on a repeated key, so each Category in Mapping must be unique.
            _dictionary.Add(pair.Category, pair.Icon);
        }
    }

    public Sprite GetSprite(string category)
    {
        if (_dictionary == null)
        {
            // The dictionary is built only once, so changes made to Mapping at runtime are not
            // seen afterwards.
            Init();
        }

        Sprite icon = null;
        if (_dictionary.TryGetValue(category, out icon))
        {
            return icon;
        }

        Debug.LogError("Unable to find category icon pairing for category " + category + " !");
        return null;
    }
}

[System.Serializable]
public class CategoryIconPair
{
    public string Category;
    public Sprite Icon;
}
