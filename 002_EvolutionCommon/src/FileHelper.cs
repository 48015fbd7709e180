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
            var code = io.HResult & 0xFFFF;
            return code == ErrorHandleDiskFull || code == ErrorDiskFull || io.Message.Contains("No space left");
        }
    }
}
