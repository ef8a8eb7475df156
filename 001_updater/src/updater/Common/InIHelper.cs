/*
 * Gives typed access to config.ini in the application's startup folder, built on IniFile.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace updater.Common
{
    public class InIHelper
    {
        private static string FileName = String.Format("{0}\\config.ini", Application.StartupPath);

        /// <summary>
        /// A missing file or a blank value returns default(T), which is null for string and 0 for
        /// int. Enum types are parsed ignoring case. Other types go through Convert.ChangeType,
        /// which throws when the text does not convert, for example "abc" read as int.
        /// </summary>
        public static T ReadConfig<T>(string section, string key)
        {
            if (File.Exists(FileName))
            {
                IniFile file = new IniFile(FileName);
                string value = file.ReadContentValue(section, key);
                if (string.IsNullOrWhiteSpace(value))
                {
                    return default(T);
                }
                if (typeof(T).IsEnum)
                {
                    return (T) Enum.Parse(typeof (T), value, true);
                }
                return (T)Convert.ChangeType(value, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// Creates an empty file first when none exists, then writes the key, adding the section
        /// and key if they are absent.
        /// </summary>
        public static void WriteConfig(string section, string key, string value)
        {
            if (!File.Exists(FileName))
            {
                using (new FileStream(FileName, FileMode.Create))
                {
                }
            }
            IniFile file = new IniFile(FileName);
            file.WriteContentValue(section, key, value);
        }

    }
}
