/*
 * Maps each SlippyMapPreset to a predefined SlippyMapConfig through a static table built once,
 * when the type is first used. Get returns the matching entry. For a preset with no entry, it logs
 * an error and returns null, so callers must be ready for null. A new preset only becomes usable
 * once it is added to this table.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlippyMapConfigFactory
{
    private static readonly Dictionary<SlippyMapPreset, SlippyMapConfig> _configs;

    static SlippyMapConfigFactory()
    {
        // A duplicate key in this initializer would make Add throw during type initialization,
        // which turns into a TypeInitializationException on first use.
        _configs = new Dictionary<SlippyMapPreset, SlippyMapConfig>
        {
            {SlippyMapPreset.Bayern, SlippyMapConfig.Bayern},
            {SlippyMapPreset.BaWu, SlippyMapConfig.BaWu},
            {SlippyMapPreset.Niedersachsen, SlippyMapConfig.Niedersachsen},
            {SlippyMapPreset.Bremen, SlippyMapConfig.Bremen},
            {SlippyMapPreset.Sachsen, SlippyMapConfig.Sachsen},
            {SlippyMapPreset.Berlin, SlippyMapConfig.Berlin},
            {SlippyMapPreset.Germany, SlippyMapConfig.Germany},
            {SlippyMapPreset.Uk, SlippyMapConfig.UnitedKingdom},
            {SlippyMapPreset.World, SlippyMapConfig.World},
            {SlippyMapPreset.Usa, SlippyMapConfig.Usa},
            {SlippyMapPreset.Australia, SlippyMapConfig.Australia},
            {SlippyMapPreset.NewZealand, SlippyMapConfig.NewZealand},
            {SlippyMapPreset.Canada, SlippyMapConfig.Canada},
            {SlippyMapPreset.Spain, SlippyMapConfig.Spain},
            {SlippyMapPreset.Italy, SlippyMapConfig.Italy},
            {SlippyMapPreset.France, SlippyMapConfig.France},
            {SlippyMapPreset.Europe, SlippyMapConfig.Europe},
        };
    }

    public static SlippyMapConfig Get(SlippyMapPreset preset)
    {
        SlippyMapConfig config;

        // TryGetValue avoids a KeyNotFoundException, so a missing preset takes the logged,
        // null-returning path.
        if (_configs.TryGetValue(preset, out config))
            return config;

        Debug.LogError("Could not find map with preset: " + preset + ". Maybe it has not yet been added?");
        return null;
    }
}
