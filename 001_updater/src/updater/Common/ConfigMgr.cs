/*
 * Reads and updates the value attributes of add elements in an XML configuration file, which is
 * loaded once when the object is built. Reads use the document held in memory. Each successful
 * write saves the whole document back to the same path straight away.
 */
using System;
using System.IO;
using System.Xml;

namespace updater.Common
{
    public class ConfigMgr
    {
        readonly XmlDocument _configDocument;
        readonly String _configFileFullName;

        /// <summary>
        /// A null or empty name throws ArgumentNullException, and a missing file throws
        /// FileNotFoundException. A malformed file makes Load throw.
        /// </summary>
        public ConfigMgr(String configFileName)
        {
            if (String.IsNullOrEmpty(configFileName))
            {
                throw new ArgumentNullException("configFileName");
            }
            if (!File.Exists(configFileName))
            {
                throw new FileNotFoundException(configFileName);
            }
            if (!String.Equals(_configFileFullName, configFileName, StringComparison.OrdinalIgnoreCase))
            {
                _configDocument = new XmlDocument();
                _configDocument.Load(_configFileFullName = configFileName);
            }
        }
        public string ConfigFileFullName
        { 
            get { return _configFileFullName; }
        }

        /// <summary>
        /// Searches add elements at any depth, in document order, and returns the value of the
        /// first one whose key matches regardless of case; for example "versionno" matches
        /// "VersionNo". It returns an empty string when no element matches or the value attribute
        /// is absent.
        /// </summary>
        public String GetSettingValue(String key)
        {
            foreach (var eleKey in _configDocument.GetElementsByTagName("add"))
            {
                var element = eleKey as XmlElement;
                if (element != null && String.Equals(element.GetAttribute("key"), key, StringComparison.OrdinalIgnoreCase))
                {
                    return element.GetAttribute("value");
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Only changes an entry that already exists. When no key matches, nothing is added and the
        /// file is not saved.
        /// </summary>
        public void SetSettingValue(String key, String val)
        {
            foreach (var eleKey in _configDocument.GetElementsByTagName("add"))
            {
                var element = eleKey as XmlElement;
                if (element != null && String.Equals(element.GetAttribute("key"), key, StringComparison.OrdinalIgnoreCase))
                {
                    element.SetAttribute("value", val);
                    _configDocument.Save(ConfigFileFullName);
                    break;
                }
            }
        }
    }
}
