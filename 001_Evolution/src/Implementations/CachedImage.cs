/*
 * Loads a cached image file into a Texture2D once CachedGenericFile has downloaded it.
 * LoadFromCache needs the file to exist, tries to read its pixel size from the header segments,
 * falls back to 256 by 256 if that read fails for any reason, then decodes the full bytes with
 * LoadImage.
 */
using System.IO;
using UnityEngine;
using System;
using Evolution.Common;
using Object = System.Object;

namespace Evolution.Implementations {
    /// <summary>
    /// Class CachedImage. CachedImage loads an image file from the file cache.
    /// </summary>
    /// <example>
    /// CachedImage file = new CachedImage(Application.persistentDataPath + "/Caches/" + assetBundle.Name + "/" + assetBundle.Version, groupName + ".jpg");
    /// file.Loaded += OnImageLoaded;
    /// yield return StartCoroutine(file.DownloadAndCache(url));
    /// </example>
    public class CachedImage : CachedGenericFile
    {
        public override FileType Type
        {
            get { return FileType.Texture; }
        }

        public CachedImage(string path, string filename) : base(path, filename)
        {
        }

        public override Object LoadFromCache()
        {
            if (!IsReady)
                throw new FileNotFoundException("File was not found or file is not yet ready to be loaded!");

            int width;
            int height;
            try
            {
                var size = GetImageSizeFromHeaders(FullPath);
                width = (int) size.x;
                height = (int) size.y;
            }
            catch (Exception)
            {
                // Any header failure, including a file that does not start with 0xFF or ends
                // early, lands here.
                width = 256;
                height = 256;
            }

            var bytes = File.ReadAllBytes(FullPath);
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.Apply();

            // LoadImage replaces the texture's size and pixels with the decoded image, so the
            // initial size only sets the starting allocation.
            if (texture.LoadImage(bytes))
                return texture;
            else
                throw new FileNotFoundException("Failed to load file!");
        }

        private Vector2 GetImageSizeFromHeaders(string path)
        {
            using (var reader = new BinaryReader(new FileStream(path, FileMode.Open)))
            {
                // Each segment starts with 0xFF, a marker byte and a big-endian length that counts
                // its own two bytes, hence the skip of length minus 2.
                while (reader.ReadByte() == 0xFF)
                {
                    byte marker = reader.ReadByte();
                    short chunkLength = Extensions.ReadBigEndianInt16(reader);

                    if (marker == 0xC0)
                    {
                        // In the segment whose marker is 0xC0 one byte is skipped, then height
                        // precedes width.
                        reader.ReadByte();
                        int height = Extensions.ReadBigEndianInt16(reader);
                        int width = Extensions.ReadBigEndianInt16(reader);
                        return new Vector2(width, height);
                    }

                    if (chunkLength < 0)
                    {
                        // Lengths above 32767 read as negative shorts; the ushort cast restores
                        // them, e.g. -32768 becomes 32768 and 32766 bytes are skipped.
                        ushort unsignedLength = (ushort) chunkLength;
                        reader.ReadBytes(unsignedLength - 2);
                    }
                    else
                    {
                        reader.ReadBytes(chunkLength - 2);
                    }
                }
            }

            throw new ArgumentException("Could not get image width");
        }
    }
}
