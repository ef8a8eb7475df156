/*
 * A dialog that overwrites the main program's files with versions staged in a local cache. The
 * copying runs on a thread-pool thread while the UI thread spins the progress bar in a DoEvents
 * loop. The two threads share only the _isFinshed flag: the worker sets it and RunProgressBar
 * polls it. For a forced update, Load starts the work with a six-second minimum, and Shown runs
 * the bar and then closes with OK. Otherwise the OK button does the same after the user confirms.
 * ToBeDownloadFilesInfo must be set before either path starts.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Threading;
using updater.Common;

namespace updater.Download
{
    public partial class ConfirmUpdate : CCWin.CCSkinMain
    {
        /// <summary>
        /// Set by the background work item when deployment ends; RunProgressBar loops until it
        /// becomes true.
        /// </summary>
        private bool _isFinshed;
        /// <summary>
        /// The versions to deploy, applied in list order.
        /// </summary>
        public List<ToBeDownloadFileInfo> ToBeDownloadFilesInfo;

        public ConfirmUpdate()
        {
            InitializeComponent();
        }

        public bool IsForceUpdate { get; set; }

        /// <summary>
        /// Blocks the UI thread until the worker finishes, ticking every 577 ms and calling
        /// DoEvents so the window still paints and handles input. The bar cycles rather than
        /// tracking real progress: if Maximum is 100 and Step is 10, a value of 100 steps to 110,
        /// which is over the maximum, so it restarts at Minimum.
        /// </summary>
        private void RunProgressBar()
        {
            this.progressBar.Visible = true;
            while (!_isFinshed)
            {
                this.TopMost = true;
                var value = this.progressBar.Value + this.progressBar.Step;
                if (value > this.progressBar.Maximum)
                {
                    value = this.progressBar.Minimum;
                }
                this.progressBar.Value = value;
                Application.DoEvents();
                Thread.Sleep(577);
            }
            progressBar.Value = progressBar.Maximum;
        }

        /// <summary>
        /// Queues the deployment and returns true at once. The copy's own result is not passed
        /// back, and the flag is set either way.
        /// </summary>
        public bool DeployFile()
        {
            ThreadPool.QueueUserWorkItem(o =>
                {
                    DeployFile(ToBeDownloadFilesInfo);
                    _isFinshed = true;
                });
            return true;
        }

        /// <summary>
        /// Kills the main program, then copies each version's cache folder over the startup folder
        /// in order. After each successful copy it records that version as VersionNo. The first
        /// failed copy ends the loop, so VersionNo names the last version that was fully applied.
        /// </summary>
        public bool DeployFile(List<ToBeDownloadFileInfo> toBeDownloadFilesInfo)
        {
            this.KillMainProgram();
            foreach (var toBeUpdateFileInfo in toBeDownloadFilesInfo)
            {
                if (!this.CopyFile(toBeUpdateFileInfo))
                {
                    return false;
                }
                //update config version no.
                InIHelper.WriteConfig("UpdateConfig", "VersionNo", toBeUpdateFileInfo.CurrentVersion);
            }
            return true;
        }

        /// <summary>
        /// 杀进程
        /// </summary>
        private void KillMainProgram()
        {
            ProcessHelper.KillTargetProcess(Constant.MAIN_PROGRAME_NAME);
            // Kill does not wait for the processes to exit, so this pause gives them time to end
            // and release their files before xcopy overwrites them.
            Thread.Sleep(743);
        }

        /// <summary>
        /// 复制文件，覆盖升级
        /// </summary>
        /// <param name="toBeUpdateFileInfo"></param>
        /// <returns></returns>
        private bool CopyFile(ToBeDownloadFileInfo toBeUpdateFileInfo)
        {
            // A null version is treated as empty and accepted. A version with characters invalid
            // in a file name, which include the path separators, or made only of dots is rejected,
            // so the cache path stays one folder below the version-file folder. For example ".."
            // trims to an empty string and fails, while "1.0.2" passes.
            string version = toBeUpdateFileInfo.CurrentVersion ?? string.Empty;
            if (version.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || (version.Length > 0 && version.Trim('.').Length == 0))
            {
                Logger.WriteLog("版本号包含非法字符:" + version);
                return false;
            }
            //缓存路径
            string sourceFile = UpdateHelper.GetCacheDirectory(toBeUpdateFileInfo.CurrentVersion);
            string destFile = Application.StartupPath;
            // The paths go inside quotes on a cmd.exe line. There a double quote would end the
            // argument, a percent sign could expand a variable, and a line break would start
            // another command.
            if ((sourceFile + destFile).IndexOfAny(new[] { '"', '%', '\r', '\n' }) >= 0)
            {
                Logger.WriteLog("路径包含非法字符:" + sourceFile);
                return false;
            }
            //复制文件到指定路径
            ProcessHelper.RunCommand("xcopy \"" + sourceFile + "\\*\" \"" + destFile + "\" /Y /S /R /H /C", out int exitCode);
            return exitCode == 0;
        }

        private void ConfirmUpdate_Load(object sender, EventArgs e)
        {
            //如果是强制升级，则直接下载更新。无需用户干预
            if (IsForceUpdate)
            {
                this.lab_Update_info.Text = @"系统发布了重要版本，正在进行强制性升级，请稍后...";
                DeployFileAndWaitDelay(6000);
            }
        }

        /// <summary>
        /// Keeps the dialog up for at least totalRunTime milliseconds. If deployment takes 2000 ms
        /// of 6000, the worker sleeps 4001 ms more; if it takes 7000 ms, remainTime is negative and
        /// the worker finishes at once.
        /// </summary>
        private void DeployFileAndWaitDelay(int totalRunTime)
        {
            var startTime = DateTime.Now;
            ThreadPool.QueueUserWorkItem(o =>
                {
                    DeployFile(ToBeDownloadFilesInfo);
                    var remainTime = totalRunTime - (int)(DateTime.Now - startTime).TotalMilliseconds;
                    if (remainTime > 0)
                    {
                        Thread.Sleep(remainTime + 1);
                    }
                    _isFinshed = true;
                });
        }

        private void ConfirmUpdate_Shown(object sender, EventArgs e)
        {
            if (IsForceUpdate)
            {
                // Shown fires after Load has queued the work, so this bar loop waits for that work
                // and then closes the dialog with OK.
                RunProgressBar();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void skinButton_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The copy runs in the background while RunProgressBar holds this handler until it ends.
        /// The dialog then closes with OK whatever the copy's result.
        /// </summary>
        private void skinButton_ok_Click(object sender, EventArgs e)
        {
            //开始下载更新
            this.DeployFile();
            RunProgressBar();
            this.DialogResult = DialogResult.OK;
            //退出程序
            this.Close();
        }

        private void skinPictureBox1_Click(object sender, EventArgs e)
        {
            // Sets Cancel without calling Close. For a dialog shown with ShowDialog, setting
            // DialogResult alone closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Hovering swaps the close icon to its highlighted image, and MouseLeave restores it; the
        /// minimize icon below works the same way.
        /// </summary>
        private void skinPictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            this.skinPictureBox1.Image = update.Properties.Resources._00789_18x18x8BPP_;
        }

        private void skinPictureBox1_MouseLeave(object sender, EventArgs e)
        {
            this.skinPictureBox1.Image = update.Properties.Resources._00788_18x18x4BPP_;
        }

        private void skinPictureBox_min_MouseMove(object sender, MouseEventArgs e)
        {
            this.skinPictureBox_min.Image = update.Properties.Resources._01993_18x18x8BPP_;
        }

        private void skinPictureBox_min_MouseLeave(object sender, EventArgs e)
        {
            this.skinPictureBox_min.Image = update.Properties.Resources._01994_18x18x4BPP_;
        }



    }
}
