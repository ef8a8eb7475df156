/*
 * Helpers for the local update cache: building a version's cache folder path, and checking whether
 * a file is already present with the expected size.
 */
using System.IO;

namespace updater.Download
{
    static class UpdateHelper
    {
        /// <summary>
        /// Builds StartupPath\ClientUpdateCache\&lt;Program.VersionFile&gt;\&lt;version&gt; and
        /// creates the folder when it is missing, so callers get a folder that exists.
        /// </summary>
        public static string GetCacheDirectory(string currentFileVersionNo)
        {
            string tempDirectory = System.Windows.Forms.Application.StartupPath + "\\ClientUpdateCache\\" + Program.VersionFile + "\\" + currentFileVersionNo;
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
            return tempDirectory;
        }
        /// <summary>
        /// True only when the file exists and its length in bytes equals contentLength.
        /// </summary>
        public static bool LocalFileHasExists(string localFileName, long contentLength)
        {
            FileInfo localFileInfo = new FileInfo(localFileName);
            return localFileInfo.Exists && localFileInfo.Length == contentLength;
        }
    }
}
