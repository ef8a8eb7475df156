/*
 * Holds the key names of configuration entries as static read-only strings, so other code can use
 * one spelling for each key.
 */
namespace updater.Common
{
    public class ConfigKeys
    {
        public static readonly string VERSION_NO = "VersionNo";
        public static readonly string USER_NAME = "userName";
        public static readonly string PASSWORD = "passWord";
        public static readonly string IPADDRESS = "IpAddress";
        public static readonly string BUTTONS = "buttons";
        public static readonly string MODIFY_USER_URL = "ModifyUserUrl";
    }
}
