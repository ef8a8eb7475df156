/*
 * A thin wrapper over the Win32 private-profile functions that reads and writes keys in the one
 * ini file whose path is set in the constructor.
 */
using System.Runtime.InteropServices;
using System.Text;


namespace updater.Common
{
    public class IniFile
    {
        public string Path;
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key,
            string val, string filepath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
        string def, StringBuilder retval, int size,
        string filePath);

        public IniFile(string path)
        {
            Path = path;
        }

        public void WriteContentValue(string section, string key, string iValue)
        {
            WritePrivateProfileString(section, key, iValue, Path);
        }

        /// <summary>
        /// Reads at most 1024 characters into the buffer, so a longer value comes back cut off. A
        /// missing section or key returns the empty default.
        /// </summary>
        public string ReadContentValue(string Section, string key)
        {
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(Section, key, "", temp, 1024, Path);
            return temp.ToString();
        }
    }
}
