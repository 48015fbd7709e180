namespace Evolution.Geo
{
    /// <summary>
    /// Maps a geographic location into pixel coordinates of an image.
    /// </summary>
    public interface IGeoPointMapper
    {
        /// <summary>
        /// Maps a point into pixels.
        /// </summary>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        /// <param name="longLeft">The left longitude of the image.</param>
        /// <param name="longRight">The right longitude of the image.</param>
        /// <param name="latBottom">The lower latitude of the image.</param>
        /// <param name="location">The location.</param>
        Point ToPixels(float width, float height, float longLeft, float longRight, float latBottom, Location location);
    }
}
