namespace SelneLix.Views
{
    partial class SoftwareUpdateForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new DevExpress.XtraEditors.LabelControl();
            this.lblVersionNameCaption = new DevExpress.XtraEditors.LabelControl();
            this.lblVersionName = new DevExpress.XtraEditors.LabelControl();
            this.lblReleaseDateCaption = new DevExpress.XtraEditors.LabelControl();
            this.lblReleaseDate = new DevExpress.XtraEditors.LabelControl();
            this.lblDescriptionCaption = new DevExpress.XtraEditors.LabelControl();
            this.lblDescription = new DevExpress.XtraEditors.LabelControl();
            this.progressShow = new DevExpress.XtraEditors.ProgressBarControl();
            this.chkIgnoreVersion = new DevExpress.XtraEditors.CheckEdit();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnUpdate = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.progressShow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIgnoreVersion.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Appearance.Options.UseFont = true;
            this.lblTitle.Location = new System.Drawing.Point(24, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(200, 18);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "发现新版本";
            // 
            // lblVersionNameCaption
            // 
            this.lblVersionNameCaption.Location = new System.Drawing.Point(24, 54);
            this.lblVersionNameCaption.Name = "lblVersionNameCaption";
            this.lblVersionNameCaption.Size = new System.Drawing.Size(90, 14);
            this.lblVersionNameCaption.TabIndex = 1;
            this.lblVersionNameCaption.Text = "版本：";
            // 
            // lblVersionName
            // 
            this.lblVersionName.Location = new System.Drawing.Point(120, 54);
            this.lblVersionName.Name = "lblVersionName";
            this.lblVersionName.Size = new System.Drawing.Size(330, 14);
            this.lblVersionName.TabIndex = 2;
            this.lblVersionName.Text = "";
            // 
            // lblReleaseDateCaption
            // 
            this.lblReleaseDateCaption.Location = new System.Drawing.Point(24, 80);
            this.lblReleaseDateCaption.Name = "lblReleaseDateCaption";
            this.lblReleaseDateCaption.Size = new System.Drawing.Size(90, 14);
            this.lblReleaseDateCaption.TabIndex = 3;
            this.lblReleaseDateCaption.Text = "发布日期：";
            // 
            // lblReleaseDate
            // 
            this.lblReleaseDate.Location = new System.Drawing.Point(120, 80);
            this.lblReleaseDate.Name = "lblReleaseDate";
            this.lblReleaseDate.Size = new System.Drawing.Size(330, 14);
            this.lblReleaseDate.TabIndex = 4;
            this.lblReleaseDate.Text = "";
            // 
            // lblDescriptionCaption
            // 
            this.lblDescriptionCaption.Location = new System.Drawing.Point(24, 106);
            this.lblDescriptionCaption.Name = "lblDescriptionCaption";
            this.lblDescriptionCaption.Size = new System.Drawing.Size(90, 14);
            this.lblDescriptionCaption.TabIndex = 5;
            this.lblDescriptionCaption.Text = "更新内容：";
            // 
            // lblDescription
            // 
            this.lblDescription.Appearance.Options.UseTextOptions = true;
            this.lblDescription.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lblDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblDescription.Location = new System.Drawing.Point(120, 106);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(330, 110);
            this.lblDescription.TabIndex = 6;
            this.lblDescription.Text = "";
            // 
            // progressShow
            // 
            this.progressShow.Properties.ShowTitle = true;
            this.progressShow.Properties.Step = 1;
            this.progressShow.Visible = false;
            this.progressShow.Location = new System.Drawing.Point(24, 228);
            this.progressShow.Name = "progressShow";
            this.progressShow.Size = new System.Drawing.Size(426, 24);
            this.progressShow.TabIndex = 7;
            // 
            // chkIgnoreVersion
            // 
            this.chkIgnoreVersion.Properties.Caption = "不再提醒此版本";
            this.chkIgnoreVersion.Location = new System.Drawing.Point(24, 272);
            this.chkIgnoreVersion.Name = "chkIgnoreVersion";
            this.chkIgnoreVersion.Size = new System.Drawing.Size(200, 20);
            this.chkIgnoreVersion.TabIndex = 8;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(240, 266);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 32);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "以后再说";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(350, 266);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(100, 32);
            this.btnUpdate.TabIndex = 10;
            this.btnUpdate.Text = "立即更新";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // SoftwareUpdateForm
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.chkIgnoreVersion);
            this.Controls.Add(this.progressShow);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblDescriptionCaption);
            this.Controls.Add(this.lblReleaseDate);
            this.Controls.Add(this.lblReleaseDateCaption);
            this.Controls.Add(this.lblVersionName);
            this.Controls.Add(this.lblVersionNameCaption);
            this.Controls.Add(this.lblTitle);
            this.ClientSize = new System.Drawing.Size(476, 318);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SoftwareUpdateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "软件更新";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SoftwareUpdateForm_FormClosed);
            this.Load += new System.EventHandler(this.SoftwareUpdateForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.progressShow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIgnoreVersion.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblTitle;
        private DevExpress.XtraEditors.LabelControl lblVersionNameCaption;
        private DevExpress.XtraEditors.LabelControl lblVersionName;
        private DevExpress.XtraEditors.LabelControl lblReleaseDateCaption;
        private DevExpress.XtraEditors.LabelControl lblReleaseDate;
        private DevExpress.XtraEditors.LabelControl lblDescriptionCaption;
        private DevExpress.XtraEditors.LabelControl lblDescription;
        private DevExpress.XtraEditors.ProgressBarControl progressShow;
        private DevExpress.XtraEditors.CheckEdit chkIgnoreVersion;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnUpdate;
    }
}
