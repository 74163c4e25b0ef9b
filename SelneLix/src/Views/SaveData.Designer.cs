namespace SelneLix.Views
{
    partial class SaveData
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
            this.lblCameras = new DevExpress.XtraEditors.LabelControl();
            this.lblCameraList = new DevExpress.XtraEditors.LabelControl();
            this.lblDataType = new DevExpress.XtraEditors.LabelControl();
            this.chkRawData = new DevExpress.XtraEditors.CheckEdit();
            this.chkReflectData = new DevExpress.XtraEditors.CheckEdit();
            this.chkWhiteSpec = new DevExpress.XtraEditors.CheckEdit();
            this.chkBlackSpec = new DevExpress.XtraEditors.CheckEdit();
            this.lblPreprocess = new DevExpress.XtraEditors.LabelControl();
            this.lblSmoothing = new DevExpress.XtraEditors.LabelControl();
            this.cboSmoothing = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblWindowSize = new DevExpress.XtraEditors.LabelControl();
            this.cboWindowSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblScaling = new DevExpress.XtraEditors.LabelControl();
            this.cboScaling = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.chkRawData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkReflectData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkWhiteSpec.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkBlackSpec.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSmoothing.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboWindowSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboScaling.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCameras
            // 
            this.lblCameras.Location = new System.Drawing.Point(24, 20);
            this.lblCameras.Name = "lblCameras";
            this.lblCameras.Size = new System.Drawing.Size(100, 14);
            this.lblCameras.TabIndex = 0;
            this.lblCameras.Text = "保存的相机";
            // 
            // lblCameraList
            // 
            this.lblCameraList.Appearance.Options.UseTextOptions = true;
            this.lblCameraList.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblCameraList.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lblCameraList.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblCameraList.Location = new System.Drawing.Point(130, 20);
            this.lblCameraList.Name = "lblCameraList";
            this.lblCameraList.Size = new System.Drawing.Size(300, 56);
            this.lblCameraList.TabIndex = 1;
            this.lblCameraList.Text = "";
            // 
            // lblDataType
            // 
            this.lblDataType.LineVisible = true;
            this.lblDataType.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.lblDataType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblDataType.Location = new System.Drawing.Point(24, 88);
            this.lblDataType.Name = "lblDataType";
            this.lblDataType.Size = new System.Drawing.Size(406, 20);
            this.lblDataType.TabIndex = 2;
            this.lblDataType.Text = "保存的数据";
            // 
            // chkRawData
            // 
            this.chkRawData.Properties.Caption = "原始数据";
            this.chkRawData.Checked = true;
            this.chkRawData.Location = new System.Drawing.Point(24, 116);
            this.chkRawData.Name = "chkRawData";
            this.chkRawData.Size = new System.Drawing.Size(190, 20);
            this.chkRawData.TabIndex = 3;
            // 
            // chkReflectData
            // 
            this.chkReflectData.Properties.Caption = "反射率数据";
            this.chkReflectData.Location = new System.Drawing.Point(230, 116);
            this.chkReflectData.Name = "chkReflectData";
            this.chkReflectData.Size = new System.Drawing.Size(190, 20);
            this.chkReflectData.TabIndex = 4;
            // 
            // chkWhiteSpec
            // 
            this.chkWhiteSpec.Properties.Caption = "白板校正文件";
            this.chkWhiteSpec.Location = new System.Drawing.Point(24, 146);
            this.chkWhiteSpec.Name = "chkWhiteSpec";
            this.chkWhiteSpec.Size = new System.Drawing.Size(190, 20);
            this.chkWhiteSpec.TabIndex = 5;
            // 
            // chkBlackSpec
            // 
            this.chkBlackSpec.Properties.Caption = "黑板校正文件";
            this.chkBlackSpec.Location = new System.Drawing.Point(230, 146);
            this.chkBlackSpec.Name = "chkBlackSpec";
            this.chkBlackSpec.Size = new System.Drawing.Size(190, 20);
            this.chkBlackSpec.TabIndex = 6;
            // 
            // lblPreprocess
            // 
            this.lblPreprocess.LineVisible = true;
            this.lblPreprocess.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.lblPreprocess.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblPreprocess.Location = new System.Drawing.Point(24, 182);
            this.lblPreprocess.Name = "lblPreprocess";
            this.lblPreprocess.Size = new System.Drawing.Size(406, 20);
            this.lblPreprocess.TabIndex = 7;
            this.lblPreprocess.Text = "光谱预处理";
            // 
            // lblSmoothing
            // 
            this.lblSmoothing.Location = new System.Drawing.Point(24, 215);
            this.lblSmoothing.Name = "lblSmoothing";
            this.lblSmoothing.Size = new System.Drawing.Size(100, 14);
            this.lblSmoothing.TabIndex = 8;
            this.lblSmoothing.Text = "光谱平滑";
            // 
            // cboSmoothing
            // 
            this.cboSmoothing.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboSmoothing.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboSmoothing.Location = new System.Drawing.Point(130, 210);
            this.cboSmoothing.Name = "cboSmoothing";
            this.cboSmoothing.Size = new System.Drawing.Size(300, 28);
            this.cboSmoothing.TabIndex = 9;
            this.cboSmoothing.SelectedIndexChanged += new System.EventHandler(this.cboSmoothing_SelectedIndexChanged);
            // 
            // lblWindowSize
            // 
            this.lblWindowSize.Location = new System.Drawing.Point(24, 253);
            this.lblWindowSize.Name = "lblWindowSize";
            this.lblWindowSize.Size = new System.Drawing.Size(100, 14);
            this.lblWindowSize.TabIndex = 10;
            this.lblWindowSize.Text = "平滑窗口";
            // 
            // cboWindowSize
            // 
            this.cboWindowSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboWindowSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboWindowSize.Location = new System.Drawing.Point(130, 248);
            this.cboWindowSize.Name = "cboWindowSize";
            this.cboWindowSize.Size = new System.Drawing.Size(300, 28);
            this.cboWindowSize.TabIndex = 11;
            // 
            // lblScaling
            // 
            this.lblScaling.Location = new System.Drawing.Point(24, 291);
            this.lblScaling.Name = "lblScaling";
            this.lblScaling.Size = new System.Drawing.Size(100, 14);
            this.lblScaling.TabIndex = 12;
            this.lblScaling.Text = "特征缩放";
            // 
            // cboScaling
            // 
            this.cboScaling.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboScaling.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboScaling.Location = new System.Drawing.Point(130, 286);
            this.cboScaling.Name = "cboScaling";
            this.cboScaling.Size = new System.Drawing.Size(300, 28);
            this.cboScaling.TabIndex = 13;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(220, 336);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 32);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(330, 336);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 32);
            this.btnSave.TabIndex = 15;
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // SaveData
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cboScaling);
            this.Controls.Add(this.lblScaling);
            this.Controls.Add(this.cboWindowSize);
            this.Controls.Add(this.lblWindowSize);
            this.Controls.Add(this.cboSmoothing);
            this.Controls.Add(this.lblSmoothing);
            this.Controls.Add(this.lblPreprocess);
            this.Controls.Add(this.chkBlackSpec);
            this.Controls.Add(this.chkWhiteSpec);
            this.Controls.Add(this.chkReflectData);
            this.Controls.Add(this.chkRawData);
            this.Controls.Add(this.lblDataType);
            this.Controls.Add(this.lblCameraList);
            this.Controls.Add(this.lblCameras);
            this.ClientSize = new System.Drawing.Size(456, 388);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "保存数据";
            this.Load += new System.EventHandler(this.SaveData_Load);
            ((System.ComponentModel.ISupportInitialize)(this.chkRawData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkReflectData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkWhiteSpec.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkBlackSpec.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSmoothing.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboWindowSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboScaling.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblCameras;
        private DevExpress.XtraEditors.LabelControl lblCameraList;
        private DevExpress.XtraEditors.LabelControl lblDataType;
        private DevExpress.XtraEditors.CheckEdit chkRawData;
        private DevExpress.XtraEditors.CheckEdit chkReflectData;
        private DevExpress.XtraEditors.CheckEdit chkWhiteSpec;
        private DevExpress.XtraEditors.CheckEdit chkBlackSpec;
        private DevExpress.XtraEditors.LabelControl lblPreprocess;
        private DevExpress.XtraEditors.LabelControl lblSmoothing;
        private DevExpress.XtraEditors.ComboBoxEdit cboSmoothing;
        private DevExpress.XtraEditors.LabelControl lblWindowSize;
        private DevExpress.XtraEditors.ComboBoxEdit cboWindowSize;
        private DevExpress.XtraEditors.LabelControl lblScaling;
        private DevExpress.XtraEditors.ComboBoxEdit cboScaling;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnSave;
    }
}
