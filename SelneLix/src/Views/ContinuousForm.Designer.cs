namespace SelneLix.Views
{
    partial class ContinuousForm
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
            this.lblSaveDirectory = new DevExpress.XtraEditors.LabelControl();
            this.btnSaveDirectory = new DevExpress.XtraEditors.ButtonEdit();
            this.chkUnlimitedNumber = new DevExpress.XtraEditors.CheckEdit();
            this.lblCollectNumber = new DevExpress.XtraEditors.LabelControl();
            this.txtCollectNumber = new DevExpress.XtraEditors.TextEdit();
            this.chkUnlimitedTime = new DevExpress.XtraEditors.CheckEdit();
            this.lblContinuousTime = new DevExpress.XtraEditors.LabelControl();
            this.txtContinuousTime = new DevExpress.XtraEditors.TextEdit();
            this.cboTimeUnit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblWaitSeconds = new DevExpress.XtraEditors.LabelControl();
            this.txtWaitSeconds = new DevExpress.XtraEditors.TextEdit();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveDirectory.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUnlimitedNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCollectNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUnlimitedTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtContinuousTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboTimeUnit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWaitSeconds.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSaveDirectory
            // 
            this.lblSaveDirectory.Location = new System.Drawing.Point(24, 25);
            this.lblSaveDirectory.Name = "lblSaveDirectory";
            this.lblSaveDirectory.Size = new System.Drawing.Size(110, 14);
            this.lblSaveDirectory.TabIndex = 0;
            this.lblSaveDirectory.Text = "保存目录";
            // 
            // btnSaveDirectory
            // 
            this.btnSaveDirectory.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)});
            this.btnSaveDirectory.Properties.ReadOnly = true;
            this.btnSaveDirectory.Location = new System.Drawing.Point(140, 20);
            this.btnSaveDirectory.Name = "btnSaveDirectory";
            this.btnSaveDirectory.Size = new System.Drawing.Size(290, 28);
            this.btnSaveDirectory.TabIndex = 1;
            this.btnSaveDirectory.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSaveDirectory_ButtonClick);
            // 
            // chkUnlimitedNumber
            // 
            this.chkUnlimitedNumber.Properties.Caption = "不限采集次数";
            this.chkUnlimitedNumber.Location = new System.Drawing.Point(24, 62);
            this.chkUnlimitedNumber.Name = "chkUnlimitedNumber";
            this.chkUnlimitedNumber.Size = new System.Drawing.Size(200, 20);
            this.chkUnlimitedNumber.TabIndex = 2;
            this.chkUnlimitedNumber.CheckedChanged += new System.EventHandler(this.chkUnlimitedNumber_CheckedChanged);
            // 
            // lblCollectNumber
            // 
            this.lblCollectNumber.Location = new System.Drawing.Point(24, 97);
            this.lblCollectNumber.Name = "lblCollectNumber";
            this.lblCollectNumber.Size = new System.Drawing.Size(110, 14);
            this.lblCollectNumber.TabIndex = 3;
            this.lblCollectNumber.Text = "采集次数";
            // 
            // txtCollectNumber
            // 
            this.txtCollectNumber.Location = new System.Drawing.Point(140, 92);
            this.txtCollectNumber.Name = "txtCollectNumber";
            this.txtCollectNumber.Size = new System.Drawing.Size(290, 28);
            this.txtCollectNumber.TabIndex = 4;
            // 
            // chkUnlimitedTime
            // 
            this.chkUnlimitedTime.Properties.Caption = "不限采集时间";
            this.chkUnlimitedTime.Location = new System.Drawing.Point(24, 134);
            this.chkUnlimitedTime.Name = "chkUnlimitedTime";
            this.chkUnlimitedTime.Size = new System.Drawing.Size(200, 20);
            this.chkUnlimitedTime.TabIndex = 5;
            this.chkUnlimitedTime.CheckedChanged += new System.EventHandler(this.chkUnlimitedTime_CheckedChanged);
            // 
            // lblContinuousTime
            // 
            this.lblContinuousTime.Location = new System.Drawing.Point(24, 169);
            this.lblContinuousTime.Name = "lblContinuousTime";
            this.lblContinuousTime.Size = new System.Drawing.Size(110, 14);
            this.lblContinuousTime.TabIndex = 6;
            this.lblContinuousTime.Text = "采集时长";
            // 
            // txtContinuousTime
            // 
            this.txtContinuousTime.Location = new System.Drawing.Point(140, 164);
            this.txtContinuousTime.Name = "txtContinuousTime";
            this.txtContinuousTime.Size = new System.Drawing.Size(180, 28);
            this.txtContinuousTime.TabIndex = 7;
            // 
            // cboTimeUnit
            // 
            this.cboTimeUnit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboTimeUnit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboTimeUnit.Location = new System.Drawing.Point(330, 164);
            this.cboTimeUnit.Name = "cboTimeUnit";
            this.cboTimeUnit.Size = new System.Drawing.Size(100, 28);
            this.cboTimeUnit.TabIndex = 8;
            // 
            // lblWaitSeconds
            // 
            this.lblWaitSeconds.Location = new System.Drawing.Point(24, 207);
            this.lblWaitSeconds.Name = "lblWaitSeconds";
            this.lblWaitSeconds.Size = new System.Drawing.Size(110, 14);
            this.lblWaitSeconds.TabIndex = 9;
            this.lblWaitSeconds.Text = "间隔时间(秒)";
            // 
            // txtWaitSeconds
            // 
            this.txtWaitSeconds.Location = new System.Drawing.Point(140, 202);
            this.txtWaitSeconds.Name = "txtWaitSeconds";
            this.txtWaitSeconds.Size = new System.Drawing.Size(290, 28);
            this.txtWaitSeconds.TabIndex = 10;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(220, 252);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 32);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(330, 252);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 32);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ContinuousForm
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtWaitSeconds);
            this.Controls.Add(this.lblWaitSeconds);
            this.Controls.Add(this.cboTimeUnit);
            this.Controls.Add(this.txtContinuousTime);
            this.Controls.Add(this.lblContinuousTime);
            this.Controls.Add(this.chkUnlimitedTime);
            this.Controls.Add(this.txtCollectNumber);
            this.Controls.Add(this.lblCollectNumber);
            this.Controls.Add(this.chkUnlimitedNumber);
            this.Controls.Add(this.btnSaveDirectory);
            this.Controls.Add(this.lblSaveDirectory);
            this.ClientSize = new System.Drawing.Size(456, 304);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ContinuousForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "连续采集";
            this.Load += new System.EventHandler(this.ContinuousForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveDirectory.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUnlimitedNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCollectNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUnlimitedTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtContinuousTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboTimeUnit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWaitSeconds.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblSaveDirectory;
        private DevExpress.XtraEditors.ButtonEdit btnSaveDirectory;
        private DevExpress.XtraEditors.CheckEdit chkUnlimitedNumber;
        private DevExpress.XtraEditors.LabelControl lblCollectNumber;
        private DevExpress.XtraEditors.TextEdit txtCollectNumber;
        private DevExpress.XtraEditors.CheckEdit chkUnlimitedTime;
        private DevExpress.XtraEditors.LabelControl lblContinuousTime;
        private DevExpress.XtraEditors.TextEdit txtContinuousTime;
        private DevExpress.XtraEditors.ComboBoxEdit cboTimeUnit;
        private DevExpress.XtraEditors.LabelControl lblWaitSeconds;
        private DevExpress.XtraEditors.TextEdit txtWaitSeconds;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
    }
}
