/*
 * Decides whether an exception means the disk is full, and maps file extensions to a FileType.
 */
using System;
using System.IO;

namespace Evolution.Common
{
    public static class FileHelper
    {
        private const int ErrorHandleDiskFull = 0x27;
        private const int ErrorDiskFull = 0x70;

        public static bool IsDiskFull(Exception e)
        {
            var io = e as IOException;
            if (io == null)
                return false;
            // The low 16 bits of HResult are compared with the two codes. Any IOException whose
            // message contains "No space left" also counts.
            var code = io.HResult & 0xFFFF;
            return code == ErrorHandleDiskFull || code == ErrorDiskFull || io.Message.Contains("No space left");
        }

        public static FileType GetFileTypeFromExtension(string extension)
        {
            // A null extension maps to Unknown. A leading dot and letter case are ignored, so
            // ".JPG" gives Image.
            switch ((extension ?? "").TrimStart('.').ToLowerInvariant())
            {
                case "png": case "jpg": case "jpeg": return FileType.Image;
                case "mp3": case "ogg": case "wav": return FileType.Audio;
                case "mp4": case "mov": return FileType.Video;
                default: return FileType.Unknown;
            }
        }
    }
}
