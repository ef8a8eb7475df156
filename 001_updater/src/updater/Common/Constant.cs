/*
 * Exposes process-wide settings as static properties. The static constructor fills them from
 * config.ini through InIHelper the first time any member of Constant is used. Values that are
 * absent from the file stay null, and the public setters let later code replace any of them.
 */
namespace updater.Common
{
    public class Constant
    {
        //文件推送通知等相关信息
        public static readonly string APP_ID = "YOUR_APP_ID";
        public static readonly string APP_KEY = "YOUR_APP_KEY";

        public static string MAIN_PROGRAME_NAME { get; set; }

        //升级器文件名称
        public static string UPDATER_FILE_NAME { get; set; }

        //旧升级器文件名
        public static string OLD_UPDATER_FILE_NAME { get; set; }

        //客户端软件版本
        public static string VersionNo { get; set; }

        /// <summary>
        /// 升级方式
        /// </summary>
        public static string UpdateWay { get; set; }

        /// <summary>
        /// 阿里服务器地址
        /// </summary>
        public static string OSSAddress { get; set; }

        /// <summary>
        /// ProcessName, VersionNo, UpdateWay and OSSAddress are read from the ini file, while the
        /// two updater file names are fixed here.
        /// </summary>
        static Constant()
        {
            MAIN_PROGRAME_NAME = InIHelper.ReadConfig<string>("CommonConfig", "ProcessName");
            UPDATER_FILE_NAME = "update";
            OLD_UPDATER_FILE_NAME = "update.old.exe";
            VersionNo = InIHelper.ReadConfig<string>("UpdateConfig", "VersionNo");
            UpdateWay = InIHelper.ReadConfig<string>("UpdateConfig", "UpdateWay");
            OSSAddress = InIHelper.ReadConfig<string>("UpdateConfig", "OSSAddress");
        }

    }
}
