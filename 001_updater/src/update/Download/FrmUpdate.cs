/*
 * Borderless dialog that installs already-cached update versions into the application folder and
 * shows progress. On load it stops the main program, starts a background thread that copies each
 * version listed from the fourth entry of OSSUpdater.strlist onward, and starts a two-second UI
 * timer. That timer polls the rates string and updateresult flag the thread writes. At 100 a
 * one-shot five-second timer closes the dialog with OK. On failure a close button appears, and
 * closing through it returns Cancel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Gdu.WinFormUI;
using System.Timers;
using updater.Common;
using updater.Download;
using updater.Updater;
using update.Properties;

namespace update.Download
{
	public class FrmUpdate : Form
	{
		#region property
		/// <summary>
		/// Percentage as text, written by the deploy thread and parsed on every timer tick; stays
		/// "0" until the first version is copied.
		/// </summary>
		String rates = "0";
		/// <summary>
		/// Set true on load and only cleared by the deploy thread when a copy fails; once false it
		/// stays false for the run.
		/// </summary>
		private bool updateresult;
		ThemeProgressBarGreen XTheme = new ThemeProgressBarGreen();
		private Thread threadDeployFile = null;
		private System.Timers.Timer timerstart;
		private System.ComponentModel.IContainer components = null;
		private Panel PanelUpdate3;
		private Label NewVersion1;
		private PictureBox pictureBox4;
		private Panel PanelUpdate4;
		private Label label3;
		private Label LabelRate;
		private Label label4;
		private GMProgressBar DownloadRate;
		private System.Windows.Forms.Timer timer1;
		private PictureBox pictureBox1;
		#endregion property
		#region Constructors
		public FrmUpdate()
		{
			InitializeComponent();
		}
		#endregion Constructors

		#region override Event
		private void ThreadDeployFile()
		{
			threadDeployFile = new Thread(DeployFile);
			threadDeployFile.IsBackground = true;
			threadDeployFile.Priority = ThreadPriority.Highest;
			threadDeployFile.Start();
		}

		void FrmUpdate_Load(object sender, EventArgs e)
		{
			NewVersion1.Text = "V" + OSSUpdater.NewVersionFile;
			updateresult = true;
			RateStype();
			// Stopping the main program and deleting its files run on the UI thread before the
			// copy thread starts, so the copy never overlaps them.
			KillMainProgram();
			ThreadDeployFile();
			timer1.Start();
		}

		//加载进度值
		private void RateStype()
		{
			XTheme.DrawInnerBorder = false;
			XTheme.DrawCoveredColorGlass = true;
			XTheme.DrawLeadingEdge = true;
			XTheme.DrawBackColorGlass = true;
			XTheme.CoveredColor = Color.FromArgb(232, 62, 67);//进度条颜色
			XTheme.BorderColor = Color.FromArgb(238, 238, 238);//进度条外边框颜色
			XTheme.BackColor = Color.FromArgb(238, 238, 238);//进度条内边框颜色
			XTheme.BorderRadius = 2;//进度条外边框圆角度数
			DownloadRate.XTheme = XTheme;
		}

		//安装完成文次，页面5秒后关闭
		private void InitTimer()
		{
			timerstart = new System.Timers.Timer(5000);  //设置定时间隔(毫秒为单位)
			timerstart.AutoReset = false;
			// Raises Elapsed on the form's thread so Timerstart1_Tick can close the form directly.
			timerstart.SynchronizingObject = this;
			timerstart.Enabled = true;
			timerstart.Elapsed += new ElapsedEventHandler(Timerstart1_Tick);
		}

		void Timerstart1_Tick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			Close();
		}

		void Timer1_Tick(object sender, EventArgs e)
		{
			try
			{
				LabelRate.Text = this.rates + "%";
				DownloadRate.Percentage = Convert.ToInt32(this.rates);
				// Failure is checked before completion, so a run that reaches 100 with a failed
				// copy still ends in the failure state and waits for the user.
				if (!updateresult)
				{
					timer1.Stop();
					label3.Text = "更新文件失败，请重新更新！！！";
					LabelRate.Text = "0%";
                    pictureBox1.Visible = true;
                    DownloadRate.Percentage = 0;
				}
				else if (rates == "100")
				{
					timer1.Stop();
					timer1.Dispose();
					label3.Text = "安装完成，即将重启程序(5s)";
					InitTimer();
				}
			}
			catch (Exception)
			{

			}
		}


		//升级文件
		public void DeployFile()
		{
            // Versions start at index 3 because the first three entries are the new version,
            // channel code and process name. With no versions the loop never runs, rates stays "0"
            // and the dialog never closes itself.
            for (int argCount = OSSUpdater.strlist.Length, i = 3; i < argCount; i++)
            {
                string version = OSSUpdater.strlist[i];
                if (CopyFile(version) == false)
                {
                    // A failed version does not stop the loop; the rest are still copied.
                    updateresult = false;
                }
                // The three header entries count toward progress, e.g. five entries give 80 after
                // index 3 and 100 after index 4; the last pass always yields exactly 100.
                rates = ((i + 1) * 100 / argCount).ToString();
            }
        }
        

		//杀掉主程序进程
		void KillMainProgram()
		{
			ProcessHelper.KillTargetProcess(Constant.MAIN_PROGRAME_NAME);
			Thread.Sleep(743);			
			try
			{
               // Files named after the current process in the working directory are removed;
               // errors such as a locked file are ignored.
               string processFile=Directory.GetCurrentDirectory()+"\\"+updater.Program.Curprocessname;
                string configFile = Directory.GetCurrentDirectory() + "\\" + updater.Program.Curprocessname+".config";
                if (File.Exists(processFile))
                {
                    File.Delete(processFile);
                }
                if (File.Exists(configFile))
                {
                    File.Delete(configFile);
                }
            }
                catch (Exception)
                {

                }
		}

		public void registered(string username)
		{
			if (!File.Exists("c:\\users\\administrator\\desktop\\testtxt.txt"))
			{


				FileStream software = new FileStream("c:\\users\\administrator\\desktop\\testtxt.txt", FileMode.Create, FileAccess.Write);
				System.IO.File.SetAttributes("c:\\\\users\\\\administrator\\\\desktop\\\\testtxt.txt", FileAttributes.Hidden);
				StreamWriter softW = new StreamWriter(software);
				softW.WriteLine(username.Trim());
				softW.Close();
				software.Close();
			}
			else

			{

				FileStream software = new FileStream("c:\\users\\administrator\\desktop\\testtxt.txt", FileMode.Open, FileAccess.Write);
				System.IO.File.SetAttributes("c:\\\\users\\\\administrator\\\\desktop\\\\testtxt.txt", FileAttributes.Hidden);
				StreamWriter softW = new StreamWriter(software);
				softW.WriteLine(username.Trim());
				softW.Close();
				software.Close();
			}
		}


		//升级文件  
		bool CopyFile(string version)
        {
			string sourcePath = UpdateHelper.GetCacheDirectory(version);
            string targetPath = System.Windows.Forms.Application.StartupPath;
			char[] unsafeChars = new char[] { '"', '%', '\r', '\n' };
			// Paths containing a quote, percent sign or line break are refused before being put
			// inside the quoted xcopy command, which counts as a failed copy.
			if ((sourcePath != null && sourcePath.IndexOfAny(unsafeChars) >= 0) || (targetPath != null && targetPath.IndexOfAny(unsafeChars) >= 0))
			{
				return false;
			}
			// Copies the version's cache folder, subfolders included, over the startup folder,
			// overwriting read-only and hidden files; any nonzero exit code means failure.
			ProcessHelper.RunCommand("xcopy \"" + sourcePath + "\\*\" \"" + targetPath + "\" /Y /S /R /H /C", out int exitCode);
			return exitCode == 0;
		}

		private void skinPictureBox_close_MouseLeave(object sender, EventArgs e)
		{
            this.pictureBox1.Image = Resources.关闭白_默认;
        }

		private void skinPictureBox_close_MouseMove(object sender, MouseEventArgs e)
		{
            this.pictureBox1.Image = Resources.关闭白;
        }
        #endregion override Event


        void pictureBox1_Click(object sender, EventArgs e)
        {
            // Cancel makes OSSUpdater.AutoUpdate return false, so the start script is not run.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PanelUpdate3 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.NewVersion1 = new System.Windows.Forms.Label();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.PanelUpdate4 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.DownloadRate = new Gdu.WinFormUI.GMProgressBar();
			this.LabelRate = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.PanelUpdate3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.PanelUpdate4.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanelUpdate3
			// 
			this.PanelUpdate3.BackColor = System.Drawing.Color.Transparent;
			this.PanelUpdate3.Controls.Add(this.pictureBox1);
			this.PanelUpdate3.Controls.Add(this.NewVersion1);
			this.PanelUpdate3.Controls.Add(this.pictureBox4);
			this.PanelUpdate3.Location = new System.Drawing.Point(0, 0);
			this.PanelUpdate3.Name = "PanelUpdate3";
			this.PanelUpdate3.Size = new System.Drawing.Size(400, 130);
			this.PanelUpdate3.TabIndex = 4;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Resources.关闭白_默认;
			this.pictureBox1.Location = new System.Drawing.Point(368, 10);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(12, 12);
			this.pictureBox1.TabIndex = 9;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Visible = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			this.pictureBox1.MouseLeave += new System.EventHandler(this.skinPictureBox_close_MouseLeave);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.skinPictureBox_close_MouseMove);
			// 
			// NewVersion1
			// 
			this.NewVersion1.AutoSize = true;
			this.NewVersion1.BackColor = System.Drawing.Color.Transparent;
			this.NewVersion1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.NewVersion1.ForeColor = System.Drawing.Color.White;
			this.NewVersion1.Location = new System.Drawing.Point(168, 78);
			this.NewVersion1.Name = "NewVersion1";
			this.NewVersion1.Size = new System.Drawing.Size(69, 21);
			this.NewVersion1.TabIndex = 8;
			this.NewVersion1.Text = "V1.0.0.0";
			// 
			// pictureBox4
			// 
			this.pictureBox4.Image = Resources.付呗logo;
			this.pictureBox4.Location = new System.Drawing.Point(182, 28);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(40, 40);
			this.pictureBox4.TabIndex = 7;
			this.pictureBox4.TabStop = false;
			// 
			// PanelUpdate4
			// 
			this.PanelUpdate4.BackColor = System.Drawing.Color.White;
			this.PanelUpdate4.Controls.Add(this.label3);
			this.PanelUpdate4.Controls.Add(this.DownloadRate);
			this.PanelUpdate4.Controls.Add(this.LabelRate);
			this.PanelUpdate4.Controls.Add(this.label4);
			this.PanelUpdate4.Font = new System.Drawing.Font("微软雅黑", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.PanelUpdate4.Location = new System.Drawing.Point(0, 130);
			this.PanelUpdate4.Name = "PanelUpdate4";
			this.PanelUpdate4.Size = new System.Drawing.Size(400, 130);
			this.PanelUpdate4.TabIndex = 6;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label3.ForeColor = System.Drawing.Color.Black;
			this.label3.Location = new System.Drawing.Point(0, 27);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(400, 32);
			this.label3.TabIndex = 14;
			this.label3.Text = "正在安装，请耐心等待…";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DownloadRate
			// 
			this.DownloadRate.ForeColor = System.Drawing.Color.Black;
			this.DownloadRate.Location = new System.Drawing.Point(20, 70);
			this.DownloadRate.Name = "DownloadRate";
			this.DownloadRate.ShowPercentageText = false;
			this.DownloadRate.Size = new System.Drawing.Size(360, 8);
			this.DownloadRate.TabIndex = 16;
			this.DownloadRate.TabStop = false;
			this.DownloadRate.XTheme = null;
			// 
			// LabelRate
			// 
			this.LabelRate.AutoSize = true;
			this.LabelRate.BackColor = System.Drawing.Color.Transparent;
			this.LabelRate.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LabelRate.ForeColor = System.Drawing.Color.Black;
			this.LabelRate.Location = new System.Drawing.Point(340, 89);
			this.LabelRate.Name = "LabelRate";
			this.LabelRate.Size = new System.Drawing.Size(29, 20);
			this.LabelRate.TabIndex = 13;
			this.LabelRate.Text = "0%";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label4.ForeColor = System.Drawing.Color.Black;
			this.label4.Location = new System.Drawing.Point(22, 89);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(37, 20);
			this.label4.TabIndex = 12;
			this.label4.Text = "renrovik";
			// 
			// timer1
			// 
			this.timer1.Interval = 2000;
			this.timer1.Tick += new System.EventHandler(this.Timer1_Tick);
			// 
			// FrmUpdate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = Resources.帮助_检查更新11;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ClientSize = new System.Drawing.Size(400, 260);
			this.Controls.Add(this.PanelUpdate3);
			this.Controls.Add(this.PanelUpdate4);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmUpdate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FrmUpdate";
			this.Load += new System.EventHandler(this.FrmUpdate_Load);
			this.PanelUpdate3.ResumeLayout(false);
			this.PanelUpdate3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.PanelUpdate4.ResumeLayout(false);
			this.PanelUpdate4.PerformLayout();
			this.ResumeLayout(false);
		}
}
}
