/*
 * Entry point that splits its single argument on commas into the new version, a channel code, the
 * running process name and the versions to install. It stores these in shared static fields, shows
 * the update dialog, and runs _start_.vbs only if the dialog ends with OK.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using updater.Common;
using updater.Updater;

namespace updater
{
	/// <summary>
	/// Class with program entry point.
	/// </summary>
	internal static class Program
	{
		public static string VersionFile = "";
		public static string Curprocessname="";
		[STAThread]
		static void Main(string[] args)
		{
            // Without arguments the process exits before any update is attempted.
            if (args == null || args.Length < 1)
            {
                Environment.Exit(0);
            }
            else
            {
                // Entries from index 3 onward are read later by FrmUpdate.DeployFile.
                OSSUpdater.strlist = args[0].Split(',');
                Curprocessname = OSSUpdater.strlist[2];
                OSSUpdater.NewVersionFile = OSSUpdater.strlist[0];
                // The channel code picks the folder prefix used to list remote objects; unknown
                // codes leave it empty.
                switch (OSSUpdater.strlist[1])
                {
                    case "0": VersionFile = "test"; break;
                    case "1": VersionFile = "release"; break;
                    case "2": VersionFile = "release6"; break;
                    case "3": VersionFile = "release64"; break;
                    case "4": VersionFile = "release_focus"; break;
                    case "5": VersionFile = "release70"; break;
                    case "6": VersionFile = "release80"; break;
                    case "7": VersionFile = "release90"; break;
                    case "8": VersionFile = "release0"; break;
                    default: VersionFile = ""; break;
                }
            }
            OSSUpdater ossUpdater = new OSSUpdater("cashier-plug-in", Constant.OSSAddress, "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET");
            if (ossUpdater.AutoUpdate())
            {
                Process.Start("_start_.vbs");
            }
		}

		/// <summary>
		/// 升级配置文件初始化
		/// </summary>
		private static void InitInfo()
		{
			OSSUpdater.DeleteOldUpdateFile();
		}
	}
	
}
