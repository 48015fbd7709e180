/*
 * Describes one map setup for MbTileMapLoader: which tile file to use, the starting zoom, the zoom
 * limits, optional bounds and the starting center. Static presets cover world, country and region
 * maps; several German regions share one Germany file and differ only in zoom, bounds and center.
 */
using System;
using UnityEngine;

[Serializable]
public class SlippyMapConfig
{
    public string Filename;
    public float CurrentZoom;
    public float MaxZoom;
    public float MinZoom;
    /// <summary>
    /// Longitude comes first, then latitude, as the presets show, for example Germany's center {
    /// 10.5469, 51.2825 }.
    /// </summary>
    public double[] CenterWgs84;
    /// <summary>
    /// Nullable; when it is null, the loader applies no custom bounds.
    /// </summary>
    public Rect? Bounds;

    /// <summary>
    /// Argument order differs from field order: zoom, then minZoom, then maxZoom; for example, Usa
    /// passes 3, 3, 7, giving CurrentZoom 3, MinZoom 3 and MaxZoom 7.
    /// </summary>
    public SlippyMapConfig(string filename, float zoom, float minZoom, float maxZoom, Rect? bounds, double[] center)
    {
        Filename = filename;
        CurrentZoom = zoom;
        MinZoom = minZoom;
        MaxZoom = maxZoom;
        Bounds = bounds;
        CenterWgs84 = center;
    }

    /// <summary>
    /// Leaves every field at its default value.
    /// </summary>
    public SlippyMapConfig()
    {
    }

    /// <summary>
    /// Presets are shared instances, so changing a field on one changes it for every later user of
    /// that preset.
    /// </summary>
    public static SlippyMapConfig World = new SlippyMapConfig(
        "World.mbtiles",
        3,
        3,
        5,
        new Rect(-180, -69.5345f, 180, 79.3677f),
        new[] { 2.98830, 50.9584 }
    );

    public static SlippyMapConfig Germany = new SlippyMapConfig(
        "Germany.mbtiles",
        3,
        3,
        9,
        null,
        new[] { 10.5469, 51.2825 }
    );

    /// <summary>
    /// Reuses the Germany file at a closer starting zoom of 5, with limits 5 to 9, and is centered
    /// and bounded on the region.
    /// </summary>
    public static SlippyMapConfig Bayern = new SlippyMapConfig(
        "Germany.mbtiles",
        5,
        5,
        9,
        new Rect(8.0859f, 45.4139f, 14.5898f, 51.795f),
        new[] { 11.4697, 48.8503 }
    );

    public static SlippyMapConfig BaWu = new SlippyMapConfig(
        "Germany.mbtiles",
        5,
        5,
        9,
        new Rect(6.7676f, 45.9664f, 11.4258f, 50.8337f),
        new[] { 9.2505, 48.9081 }
    );

    public static SlippyMapConfig Sachsen = new SlippyMapConfig(
        "Germany.mbtiles",
        5,
        5,
        9,
        new Rect(10.5029f, 49.1745f, 16.3696f, 52.7296f),
        new[] { 13.4253, 51.0483 }
    );

    public static SlippyMapConfig Niedersachsen = new SlippyMapConfig(
        "Germany.mbtiles",
        5,
        5,
        9,
        new Rect(5.9106f, 49.6747f, 12.4146f, 54.8956f),
        new[] { 9.2725, 52.2749 }
    );

    public static SlippyMapConfig Bremen = new SlippyMapConfig(
        "Germany.mbtiles",
        5,
        5,
        9,
        new Rect(6.9214f, 51.1862f, 11.4917f, 54.8956f),
        new[] { 8.7451, 53.1138 }
    );

    public static SlippyMapConfig Berlin = new SlippyMapConfig(
        "Germany.mbtiles",
        5,
        5,
        9,
        new Rect(11.3159f, 51.31f, 14.9634f, 53.6251f),
        new[] { 13.4033, 52.5028 }
    );

    public static SlippyMapConfig UnitedKingdom = new SlippyMapConfig(
        "UK.mbtiles",
        5,
        5,
        9,
        null,
        new[] { -1.4722, 52.9222 }
    );

    public static SlippyMapConfig Usa = new SlippyMapConfig(
        "USA.mbtiles",
        3,
        3,
        7,
        new Rect(-139.5703f, 2.548f, -45.791f, 59.4451f),
        new[] { -98.9209, 36.8972 }
    );

    /// <summary>
    /// Starting zoom 3.6 lies between the limits 3 and 8; zoom is a float, so fractional values are
    /// allowed.
    /// </summary>
    public static SlippyMapConfig Australia = new SlippyMapConfig(
        "Australia.mbtiles",
        3.6f,
        3,
        8,
        new Rect(101.7773f, -61.3125f, 164.3555f, 6.2279f),
        new[] { 134.0771, -31.3161 }
    );

    public static SlippyMapConfig NewZealand = new SlippyMapConfig(
        "NewZealand.mbtiles",
        3.6f,
        3,
        8,
        new Rect(164.751f, -55.6528f, 180, -31.9522f),
        new[] { 173.0127, -46.0732 }
    );

    public static SlippyMapConfig Canada = new SlippyMapConfig(
        "Canada.mbtiles",
        3,
        3,
        6,
        new Rect(-149.2383f, 23.8858f, -47.6367f, 73.3279f),
        new[] { -98.7891, 55.8753 }
    );

    public static SlippyMapConfig Spain = new SlippyMapConfig(
        "Spain.mbtiles",
        3,
        3,
        9,
        new Rect(-16.4355f, 32.0267f, 6.5918f, 45.5833f),
        new[] { -4.1089, 40.2963 }
    );

    public static SlippyMapConfig Italy = new SlippyMapConfig(
        "Italy.mbtiles",
        3,
        3,
        9,
        new Rect(2.9004f, 33.5414f, 21.5332f, 48.8069f),
        new[] { 12.3047, 42.4559 }
    );

    public static SlippyMapConfig France = new SlippyMapConfig(
        "France.mbtiles",
        3,
        3,
        9,
        new Rect(-7.0312f, 40.0781f, 11.0303f, 52.8559f),
        new[] { 2.8125, 45.027 }
    );

    public static SlippyMapConfig Europe = new SlippyMapConfig(
        "Europe.mbtiles",
        3,
        3,
        6,
        new Rect(-30.5859f, 15.623f, 65.7422f, 72.2891f),
        new[] { 9.2285, 44.5278 }
    );
}
