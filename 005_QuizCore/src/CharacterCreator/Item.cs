/*
 * Describes one wearable character item by id and resource path, and loads its sprite and
 * thumbnail from Resources on demand, caching each after the first successful load. Only Id and
 * Path go into JSON; tag, set, unlock condition and purchase identifier are ignored there, so a
 * saved inventory restores just these two fields.
 */
using System;
using Evolution;
using Evolution.IAP;
using Evolution.Interfaces;
using Newtonsoft.Json;
using UnityEngine;

namespace QuizCore.CharacterCreator
{
    [Serializable]
    public class Item : IEquatable<Item>
    {
        public string Id;
        public string Path;
        [JsonIgnore]
        public string Tag;
        [JsonIgnore]
        public string Set;
        [JsonIgnore]
        public UnlockCondition UnlockCondition;
        [NonSerialized]
        private Sprite _sprite;

        [NonSerialized]
        private Sprite _thumb;

        [JsonIgnore]
        public IAPIdentifier Identifier = IAPIdentifier.Unspecified;

        public string Key
        {
            get { return Path; }
        }

        public Sprite GetSprite()
        {
            return _sprite ?? (_sprite = GetSpriteInternal());
        }

        private Sprite GetSpriteInternal()
        {
            Sprite sprite = null;
            try
            {
                sprite = Resources.Load<Sprite>(string.Format("Items/{0}", Path));
            }
            catch (Exception)
            {
                Debug.LogWarning("Failed to load Sprite for item: " + this + " falling back to default sprite");
            }

            if (sprite == null)
            {
                // The fallback swaps the last underscore-separated part for 01, e.g. hat_red_03
                // becomes hat_red_01; a path without underscores becomes just 01.
                var strings = Path.Split('_');
                strings[strings.Length - 1] = "01";
                var defaultPath = string.Join("_", strings);
                sprite = Resources.Load<Sprite>(string.Format("Items/{0}", defaultPath));
            }

            // May still be null; the cache then stays empty, so the next call tries loading again.
            return sprite;
        }

        public Sprite GetThumb()
        {
            return _thumb ?? (_thumb = GetThumbInternal());
        }

        private Sprite GetThumbInternal()
        {
            return Resources.Load<Sprite>(string.Format("Items/Thumbs/{0}_thumb", Path));
        }

        public override string ToString()
        {
            // Shows the cached sprite, which is empty until GetSprite has run.
            return string.Format("[Item] Id: {0}, ItemToDisplay: {1}", Id, _sprite);
        }

        public bool Equals(Item other)
        {
            return Path == other.Path;
        }
    }
}
