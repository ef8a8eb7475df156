/*
 * Carries one update's version string. The string names that update's cache folder and is written
 * to config.ini as VersionNo after deployment.
 */
namespace updater.Download
{
    public class ToBeDownloadFileInfo
    {
        private string _currentVersion;
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set { _currentVersion = value; }
        }
    }
}
