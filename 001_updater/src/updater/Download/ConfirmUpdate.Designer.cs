namespace updater.Download
{
    partial class ConfirmUpdate
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmUpdate));
            this.lab_newest_version = new System.Windows.Forms.Label();
            this.lab_current_version = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lab_cv = new System.Windows.Forms.Label();
            this.skinButton_ok = new CCWin.SkinControl.SkinButton();
            this.skinButton_cancel = new CCWin.SkinControl.SkinButton();
            this.lab_Update_info = new System.Windows.Forms.Label();
            this.skinPictureBox1 = new CCWin.SkinControl.SkinPictureBox();
            this.progressBar = new CCWin.SkinControl.SkinProgressBar();
            this.skinPictureBox_min = new CCWin.SkinControl.SkinPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.skinPictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.skinPictureBox_min)).BeginInit();
            this.SuspendLayout();
            // 
            // lab_newest_version
            // 
            this.lab_newest_version.AutoSize = true;
            this.lab_newest_version.BackColor = System.Drawing.Color.Transparent;
            this.lab_newest_version.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lab_newest_version.ForeColor = System.Drawing.Color.White;
            this.lab_newest_version.Location = new System.Drawing.Point(363, 185);
            this.lab_newest_version.Name = "lab_newest_version";
            this.lab_newest_version.Size = new System.Drawing.Size(45, 17);
            this.lab_newest_version.TabIndex = 3;
            this.lab_newest_version.Text = "1.0.0.1";
            // 
            // lab_current_version
            // 
            this.lab_current_version.AutoSize = true;
            this.lab_current_version.BackColor = System.Drawing.Color.Transparent;
            this.lab_current_version.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lab_current_version.ForeColor = System.Drawing.Color.White;
            this.lab_current_version.Location = new System.Drawing.Point(111, 185);
            this.lab_current_version.Name = "lab_current_version";
            this.lab_current_version.Size = new System.Drawing.Size(45, 17);
            this.lab_current_version.TabIndex = 2;
            this.lab_current_version.Text = "1.0.0.0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(284, 185);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 17);
            this.label3.TabIndex = 1;
            this.label3.Text = "最新版本号: V";
            // 
            // lab_cv
            // 
            this.lab_cv.AutoSize = true;
            this.lab_cv.BackColor = System.Drawing.Color.Transparent;
            this.lab_cv.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lab_cv.ForeColor = System.Drawing.Color.White;
            this.lab_cv.Location = new System.Drawing.Point(31, 185);
            this.lab_cv.Name = "lab_cv";
            this.lab_cv.Size = new System.Drawing.Size(83, 17);
            this.lab_cv.TabIndex = 0;
            this.lab_cv.Text = "当前版本号: V";
            // 
            // skinButton_ok
            // 
            this.skinButton_ok.BackColor = System.Drawing.Color.Transparent;
            this.skinButton_ok.BackRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.skinButton_ok.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(145)))), ((int)(((byte)(218)))));
            this.skinButton_ok.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(145)))), ((int)(((byte)(218)))));
            this.skinButton_ok.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.skinButton_ok.DownBack = null;
            this.skinButton_ok.DownBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(122)))), ((int)(((byte)(217)))));
            this.skinButton_ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.skinButton_ok.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.skinButton_ok.ForeColor = System.Drawing.Color.White;
            this.skinButton_ok.GlowColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(145)))), ((int)(((byte)(218)))));
            this.skinButton_ok.InnerBorderColor = System.Drawing.Color.Transparent;
            this.skinButton_ok.IsDrawGlass = false;
            this.skinButton_ok.Location = new System.Drawing.Point(216, 218);
            this.skinButton_ok.MouseBack = null;
            this.skinButton_ok.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(122)))), ((int)(((byte)(217)))));
            this.skinButton_ok.Name = "skinButton_ok";
            this.skinButton_ok.NormlBack = null;
            this.skinButton_ok.Radius = 4;
            this.skinButton_ok.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinButton_ok.Size = new System.Drawing.Size(120, 28);
            this.skinButton_ok.TabIndex = 6;
            this.skinButton_ok.Text = "更新到最新版本";
            this.skinButton_ok.UseVisualStyleBackColor = false;
            this.skinButton_ok.Click += new System.EventHandler(this.skinButton_ok_Click);
            // 
            // skinButton_cancel
            // 
            this.skinButton_cancel.BackColor = System.Drawing.Color.Transparent;
            this.skinButton_cancel.BackRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.skinButton_cancel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(145)))), ((int)(((byte)(218)))));
            this.skinButton_cancel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(145)))), ((int)(((byte)(218)))));
            this.skinButton_cancel.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.skinButton_cancel.DownBack = null;
            this.skinButton_cancel.DownBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(122)))), ((int)(((byte)(217)))));
            this.skinButton_cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.skinButton_cancel.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.skinButton_cancel.ForeColor = System.Drawing.Color.White;
            this.skinButton_cancel.GlowColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(145)))), ((int)(((byte)(218)))));
            this.skinButton_cancel.InnerBorderColor = System.Drawing.Color.Transparent;
            this.skinButton_cancel.IsDrawGlass = false;
            this.skinButton_cancel.Location = new System.Drawing.Point(352, 218);
            this.skinButton_cancel.MouseBack = null;
            this.skinButton_cancel.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(122)))), ((int)(((byte)(217)))));
            this.skinButton_cancel.Name = "skinButton_cancel";
            this.skinButton_cancel.NormlBack = null;
            this.skinButton_cancel.Radius = 4;
            this.skinButton_cancel.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinButton_cancel.Size = new System.Drawing.Size(80, 28);
            this.skinButton_cancel.TabIndex = 5;
            this.skinButton_cancel.Text = "取消";
            this.skinButton_cancel.UseVisualStyleBackColor = false;
            this.skinButton_cancel.Click += new System.EventHandler(this.skinButton_cancel_Click);
            // 
            // lab_Update_info
            // 
            this.lab_Update_info.BackColor = System.Drawing.Color.Transparent;
            this.lab_Update_info.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lab_Update_info.ForeColor = System.Drawing.Color.White;
            this.lab_Update_info.Location = new System.Drawing.Point(48, 67);
            this.lab_Update_info.Name = "lab_Update_info";
            this.lab_Update_info.Size = new System.Drawing.Size(347, 60);
            this.lab_Update_info.TabIndex = 0;
            this.lab_Update_info.Text = "系统检测到当前程序的最新版本，是否立即关闭程序并进行升级?";
            // 
            // skinPictureBox1
            // 
            this.skinPictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.skinPictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.skinPictureBox1.ErrorImage = null;
            this.skinPictureBox1.Image = global::update.Properties.Resources._00788_18x18x4BPP_;
            this.skinPictureBox1.InitialImage = null;
            this.skinPictureBox1.Location = new System.Drawing.Point(425, 8);
            this.skinPictureBox1.Name = "skinPictureBox1";
            this.skinPictureBox1.Size = new System.Drawing.Size(18, 18);
            this.skinPictureBox1.TabIndex = 4;
            this.skinPictureBox1.TabStop = false;
            this.skinPictureBox1.Click += new System.EventHandler(this.skinPictureBox1_Click);
            this.skinPictureBox1.MouseLeave += new System.EventHandler(this.skinPictureBox1_MouseLeave);
            this.skinPictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.skinPictureBox1_MouseMove);
            // 
            // progressBar
            // 
            this.progressBar.Back = null;
            this.progressBar.BackColor = System.Drawing.Color.Transparent;
            this.progressBar.BarBack = null;
            this.progressBar.BarRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.progressBar.Border = System.Drawing.Color.White;
            this.progressBar.ForeColor = System.Drawing.Color.Red;
            this.progressBar.Glass = false;
            this.progressBar.InnerBorder = System.Drawing.Color.White;
            this.progressBar.Location = new System.Drawing.Point(52, 139);
            this.progressBar.Name = "progressBar";
            this.progressBar.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.progressBar.Size = new System.Drawing.Size(343, 23);
            this.progressBar.TabIndex = 7;
            this.progressBar.TrackBack = System.Drawing.Color.White;
            this.progressBar.Visible = false;
            // 
            // skinPictureBox_min
            // 
            this.skinPictureBox_min.BackColor = System.Drawing.Color.Transparent;
            this.skinPictureBox_min.Cursor = System.Windows.Forms.Cursors.Hand;
            this.skinPictureBox_min.ErrorImage = null;
            this.skinPictureBox_min.Image = ((System.Drawing.Image)(resources.GetObject("skinPictureBox_min.Image")));
            this.skinPictureBox_min.InitialImage = null;
            this.skinPictureBox_min.Location = new System.Drawing.Point(401, 8);
            this.skinPictureBox_min.Name = "skinPictureBox_min";
            this.skinPictureBox_min.Size = new System.Drawing.Size(18, 18);
            this.skinPictureBox_min.TabIndex = 17;
            this.skinPictureBox_min.TabStop = false;
            this.skinPictureBox_min.MouseLeave += new System.EventHandler(this.skinPictureBox_min_MouseLeave);
            this.skinPictureBox_min.MouseMove += new System.Windows.Forms.MouseEventHandler(this.skinPictureBox_min_MouseMove);
            // 
            // ConfirmUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackPalace = ((System.Drawing.Image)(resources.GetObject("$this.BackPalace")));
            this.BackRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.BackShade = false;
            this.BackToColor = false;
            this.BorderRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.CanResize = false;
            this.CaptionFont = new System.Drawing.Font("微软雅黑", 10.5F);
            this.CaptionHeight = 25;
            this.ClientSize = new System.Drawing.Size(450, 250);
            this.ControlBox = false;
            this.Controls.Add(this.skinPictureBox_min);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lab_newest_version);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.skinButton_cancel);
            this.Controls.Add(this.lab_current_version);
            this.Controls.Add(this.lab_cv);
            this.Controls.Add(this.skinButton_ok);
            this.Controls.Add(this.skinPictureBox1);
            this.Controls.Add(this.lab_Update_info);
            this.EffectCaption = CCWin.TitleType.EffectTitle;
            this.EffectWidth = 4;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MdiBorderStyle = System.Windows.Forms.BorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "ConfirmUpdate";
            this.ShowBorder = false;
            this.ShowDrawIcon = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "收银助手升级";
            this.TitleColor = System.Drawing.Color.White;
            this.TitleOffset = new System.Drawing.Point(5, 0);
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Transparent;
            this.Load += new System.EventHandler(this.ConfirmUpdate_Load);
            this.Shown += new System.EventHandler(this.ConfirmUpdate_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.skinPictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.skinPictureBox_min)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lab_Update_info;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lab_cv;
        public System.Windows.Forms.Label lab_newest_version;
        public System.Windows.Forms.Label lab_current_version;
        private CCWin.SkinControl.SkinButton skinButton_ok;
        private CCWin.SkinControl.SkinButton skinButton_cancel;
        private CCWin.SkinControl.SkinPictureBox skinPictureBox1;
        private CCWin.SkinControl.SkinProgressBar progressBar;
        private CCWin.SkinControl.SkinPictureBox skinPictureBox_min;
    }
}
