namespace SelneLix.UserControls
{
    partial class CameraParamsCtrl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.panelParams = new DevExpress.XtraEditors.PanelControl();
            this.lblPixelFormat = new DevExpress.XtraEditors.LabelControl();
            this.cboPixelFormat = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblSpectralBinning = new DevExpress.XtraEditors.LabelControl();
            this.cboSpectralBinning = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblSpaceBinning = new DevExpress.XtraEditors.LabelControl();
            this.cboSpaceBinning = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblFrameRate = new DevExpress.XtraEditors.LabelControl();
            this.txtFrameRate = new DevExpress.XtraEditors.TextEdit();
            this.lblFrameRateRange = new DevExpress.XtraEditors.LabelControl();
            this.lblExposureTime = new DevExpress.XtraEditors.LabelControl();
            this.txtExposureTime = new DevExpress.XtraEditors.TextEdit();
            this.lblExposureTimeRange = new DevExpress.XtraEditors.LabelControl();
            this.lblGain = new DevExpress.XtraEditors.LabelControl();
            this.txtGain = new DevExpress.XtraEditors.TextEdit();
            this.lblGainRange = new DevExpress.XtraEditors.LabelControl();
            this.btnApply = new DevExpress.XtraEditors.SimpleButton();
            this.lblROI = new DevExpress.XtraEditors.LabelControl();
            this.lblBandZone = new DevExpress.XtraEditors.LabelControl();
            this.cboBandZone = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblROIOffset = new DevExpress.XtraEditors.LabelControl();
            this.txtROIOffset = new DevExpress.XtraEditors.TextEdit();
            this.lblROISize = new DevExpress.XtraEditors.LabelControl();
            this.txtROISize = new DevExpress.XtraEditors.TextEdit();
            this.lblROIRange = new DevExpress.XtraEditors.LabelControl();
            this.btnSetROI = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelParams)).BeginInit();
            this.panelParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboPixelFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSpectralBinning.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSpaceBinning.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFrameRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtExposureTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGain.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboBandZone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtROIOffset.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtROISize.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelParams
            // 
            this.panelParams.Controls.Add(this.btnSetROI);
            this.panelParams.Controls.Add(this.lblROIRange);
            this.panelParams.Controls.Add(this.txtROISize);
            this.panelParams.Controls.Add(this.lblROISize);
            this.panelParams.Controls.Add(this.txtROIOffset);
            this.panelParams.Controls.Add(this.lblROIOffset);
            this.panelParams.Controls.Add(this.cboBandZone);
            this.panelParams.Controls.Add(this.lblBandZone);
            this.panelParams.Controls.Add(this.lblROI);
            this.panelParams.Controls.Add(this.btnApply);
            this.panelParams.Controls.Add(this.lblGainRange);
            this.panelParams.Controls.Add(this.txtGain);
            this.panelParams.Controls.Add(this.lblGain);
            this.panelParams.Controls.Add(this.lblExposureTimeRange);
            this.panelParams.Controls.Add(this.txtExposureTime);
            this.panelParams.Controls.Add(this.lblExposureTime);
            this.panelParams.Controls.Add(this.lblFrameRateRange);
            this.panelParams.Controls.Add(this.txtFrameRate);
            this.panelParams.Controls.Add(this.lblFrameRate);
            this.panelParams.Controls.Add(this.cboSpaceBinning);
            this.panelParams.Controls.Add(this.lblSpaceBinning);
            this.panelParams.Controls.Add(this.cboSpectralBinning);
            this.panelParams.Controls.Add(this.lblSpectralBinning);
            this.panelParams.Controls.Add(this.cboPixelFormat);
            this.panelParams.Controls.Add(this.lblPixelFormat);
            this.panelParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelParams.Location = new System.Drawing.Point(0, 0);
            this.panelParams.Name = "panelParams";
            this.panelParams.Size = new System.Drawing.Size(324, 857);
            this.panelParams.TabIndex = 0;
            // 
            // lblPixelFormat
            // 
            this.lblPixelFormat.Location = new System.Drawing.Point(16, 19);
            this.lblPixelFormat.Name = "lblPixelFormat";
            this.lblPixelFormat.Size = new System.Drawing.Size(80, 14);
            this.lblPixelFormat.TabIndex = 0;
            this.lblPixelFormat.Text = "像素格式";
            // 
            // cboPixelFormat
            // 
            this.cboPixelFormat.Location = new System.Drawing.Point(110, 14);
            this.cboPixelFormat.Name = "cboPixelFormat";
            this.cboPixelFormat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboPixelFormat.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboPixelFormat.Size = new System.Drawing.Size(190, 28);
            this.cboPixelFormat.TabIndex = 1;
            this.cboPixelFormat.SelectedIndexChanged += new System.EventHandler(this.cboPixelFormat_SelectedIndexChanged);
            // 
            // lblSpectralBinning
            // 
            this.lblSpectralBinning.Location = new System.Drawing.Point(16, 57);
            this.lblSpectralBinning.Name = "lblSpectralBinning";
            this.lblSpectralBinning.Size = new System.Drawing.Size(80, 14);
            this.lblSpectralBinning.TabIndex = 2;
            this.lblSpectralBinning.Text = "光谱合并";
            // 
            // cboSpectralBinning
            // 
            this.cboSpectralBinning.Location = new System.Drawing.Point(110, 52);
            this.cboSpectralBinning.Name = "cboSpectralBinning";
            this.cboSpectralBinning.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboSpectralBinning.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboSpectralBinning.Size = new System.Drawing.Size(190, 28);
            this.cboSpectralBinning.TabIndex = 3;
            this.cboSpectralBinning.SelectedIndexChanged += new System.EventHandler(this.cboSpectralBinning_SelectedIndexChanged);
            // 
            // lblSpaceBinning
            // 
            this.lblSpaceBinning.Location = new System.Drawing.Point(16, 95);
            this.lblSpaceBinning.Name = "lblSpaceBinning";
            this.lblSpaceBinning.Size = new System.Drawing.Size(80, 14);
            this.lblSpaceBinning.TabIndex = 4;
            this.lblSpaceBinning.Text = "空间合并";
            // 
            // cboSpaceBinning
            // 
            this.cboSpaceBinning.Location = new System.Drawing.Point(110, 90);
            this.cboSpaceBinning.Name = "cboSpaceBinning";
            this.cboSpaceBinning.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboSpaceBinning.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboSpaceBinning.Size = new System.Drawing.Size(190, 28);
            this.cboSpaceBinning.TabIndex = 5;
            this.cboSpaceBinning.SelectedIndexChanged += new System.EventHandler(this.cboSpaceBinning_SelectedIndexChanged);
            // 
            // lblFrameRate
            // 
            this.lblFrameRate.Location = new System.Drawing.Point(16, 133);
            this.lblFrameRate.Name = "lblFrameRate";
            this.lblFrameRate.Size = new System.Drawing.Size(80, 14);
            this.lblFrameRate.TabIndex = 6;
            this.lblFrameRate.Text = "帧率(Hz)";
            // 
            // txtFrameRate
            // 
            this.txtFrameRate.Location = new System.Drawing.Point(110, 128);
            this.txtFrameRate.Name = "txtFrameRate";
            this.txtFrameRate.Size = new System.Drawing.Size(190, 28);
            this.txtFrameRate.TabIndex = 7;
            // 
            // lblFrameRateRange
            // 
            this.lblFrameRateRange.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.lblFrameRateRange.Appearance.Options.UseForeColor = true;
            this.lblFrameRateRange.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblFrameRateRange.Location = new System.Drawing.Point(110, 160);
            this.lblFrameRateRange.Name = "lblFrameRateRange";
            this.lblFrameRateRange.Size = new System.Drawing.Size(190, 14);
            this.lblFrameRateRange.TabIndex = 8;
            this.lblFrameRateRange.Text = "";
            // 
            // lblExposureTime
            // 
            this.lblExposureTime.Location = new System.Drawing.Point(16, 189);
            this.lblExposureTime.Name = "lblExposureTime";
            this.lblExposureTime.Size = new System.Drawing.Size(80, 14);
            this.lblExposureTime.TabIndex = 9;
            this.lblExposureTime.Text = "曝光(μs)";
            // 
            // txtExposureTime
            // 
            this.txtExposureTime.Location = new System.Drawing.Point(110, 184);
            this.txtExposureTime.Name = "txtExposureTime";
            this.txtExposureTime.Size = new System.Drawing.Size(190, 28);
            this.txtExposureTime.TabIndex = 10;
            // 
            // lblExposureTimeRange
            // 
            this.lblExposureTimeRange.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.lblExposureTimeRange.Appearance.Options.UseForeColor = true;
            this.lblExposureTimeRange.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblExposureTimeRange.Location = new System.Drawing.Point(110, 216);
            this.lblExposureTimeRange.Name = "lblExposureTimeRange";
            this.lblExposureTimeRange.Size = new System.Drawing.Size(190, 14);
            this.lblExposureTimeRange.TabIndex = 11;
            this.lblExposureTimeRange.Text = "";
            // 
            // lblGain
            // 
            this.lblGain.Location = new System.Drawing.Point(16, 245);
            this.lblGain.Name = "lblGain";
            this.lblGain.Size = new System.Drawing.Size(80, 14);
            this.lblGain.TabIndex = 12;
            this.lblGain.Text = "增益";
            // 
            // txtGain
            // 
            this.txtGain.Location = new System.Drawing.Point(110, 240);
            this.txtGain.Name = "txtGain";
            this.txtGain.Size = new System.Drawing.Size(190, 28);
            this.txtGain.TabIndex = 13;
            // 
            // lblGainRange
            // 
            this.lblGainRange.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.lblGainRange.Appearance.Options.UseForeColor = true;
            this.lblGainRange.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblGainRange.Location = new System.Drawing.Point(110, 272);
            this.lblGainRange.Name = "lblGainRange";
            this.lblGainRange.Size = new System.Drawing.Size(190, 14);
            this.lblGainRange.TabIndex = 14;
            this.lblGainRange.Text = "";
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(200, 296);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(100, 30);
            this.btnApply.TabIndex = 15;
            this.btnApply.Text = "应用";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblROI
            // 
            this.lblROI.LineVisible = true;
            this.lblROI.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.lblROI.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblROI.Location = new System.Drawing.Point(16, 342);
            this.lblROI.Name = "lblROI";
            this.lblROI.Size = new System.Drawing.Size(284, 20);
            this.lblROI.TabIndex = 16;
            this.lblROI.Text = "光谱ROI";
            // 
            // lblBandZone
            // 
            this.lblBandZone.Location = new System.Drawing.Point(16, 377);
            this.lblBandZone.Name = "lblBandZone";
            this.lblBandZone.Size = new System.Drawing.Size(80, 14);
            this.lblBandZone.TabIndex = 17;
            this.lblBandZone.Text = "区域";
            // 
            // cboBandZone
            // 
            this.cboBandZone.Location = new System.Drawing.Point(110, 372);
            this.cboBandZone.Name = "cboBandZone";
            this.cboBandZone.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboBandZone.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboBandZone.Size = new System.Drawing.Size(190, 28);
            this.cboBandZone.TabIndex = 18;
            this.cboBandZone.SelectedIndexChanged += new System.EventHandler(this.cboBandZone_SelectedIndexChanged);
            // 
            // lblROIOffset
            // 
            this.lblROIOffset.Location = new System.Drawing.Point(16, 415);
            this.lblROIOffset.Name = "lblROIOffset";
            this.lblROIOffset.Size = new System.Drawing.Size(80, 14);
            this.lblROIOffset.TabIndex = 19;
            this.lblROIOffset.Text = "起始";
            // 
            // txtROIOffset
            // 
            this.txtROIOffset.Location = new System.Drawing.Point(110, 410);
            this.txtROIOffset.Name = "txtROIOffset";
            this.txtROIOffset.Size = new System.Drawing.Size(190, 28);
            this.txtROIOffset.TabIndex = 20;
            // 
            // lblROISize
            // 
            this.lblROISize.Location = new System.Drawing.Point(16, 453);
            this.lblROISize.Name = "lblROISize";
            this.lblROISize.Size = new System.Drawing.Size(80, 14);
            this.lblROISize.TabIndex = 21;
            this.lblROISize.Text = "大小";
            // 
            // txtROISize
            // 
            this.txtROISize.Location = new System.Drawing.Point(110, 448);
            this.txtROISize.Name = "txtROISize";
            this.txtROISize.Size = new System.Drawing.Size(190, 28);
            this.txtROISize.TabIndex = 22;
            // 
            // lblROIRange
            // 
            this.lblROIRange.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.lblROIRange.Appearance.Options.UseForeColor = true;
            this.lblROIRange.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblROIRange.Location = new System.Drawing.Point(16, 482);
            this.lblROIRange.Name = "lblROIRange";
            this.lblROIRange.Size = new System.Drawing.Size(284, 14);
            this.lblROIRange.TabIndex = 23;
            this.lblROIRange.Text = "";
            // 
            // btnSetROI
            // 
            this.btnSetROI.Location = new System.Drawing.Point(200, 504);
            this.btnSetROI.Name = "btnSetROI";
            this.btnSetROI.Size = new System.Drawing.Size(100, 30);
            this.btnSetROI.TabIndex = 24;
            this.btnSetROI.Text = "设置ROI";
            this.btnSetROI.Click += new System.EventHandler(this.btnSetROI_Click);
            // 
            // CameraParamsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelParams);
            this.Name = "CameraParamsCtrl";
            this.Size = new System.Drawing.Size(324, 857);
            ((System.ComponentModel.ISupportInitialize)(this.panelParams)).EndInit();
            this.panelParams.ResumeLayout(false);
            this.panelParams.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboPixelFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSpectralBinning.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSpaceBinning.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFrameRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtExposureTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGain.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboBandZone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtROIOffset.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtROISize.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelParams;
        private DevExpress.XtraEditors.LabelControl lblPixelFormat;
        private DevExpress.XtraEditors.ComboBoxEdit cboPixelFormat;
        private DevExpress.XtraEditors.LabelControl lblSpectralBinning;
        private DevExpress.XtraEditors.ComboBoxEdit cboSpectralBinning;
        private DevExpress.XtraEditors.LabelControl lblSpaceBinning;
        private DevExpress.XtraEditors.ComboBoxEdit cboSpaceBinning;
        private DevExpress.XtraEditors.LabelControl lblFrameRate;
        private DevExpress.XtraEditors.TextEdit txtFrameRate;
        private DevExpress.XtraEditors.LabelControl lblFrameRateRange;
        private DevExpress.XtraEditors.LabelControl lblExposureTime;
        private DevExpress.XtraEditors.TextEdit txtExposureTime;
        private DevExpress.XtraEditors.LabelControl lblExposureTimeRange;
        private DevExpress.XtraEditors.LabelControl lblGain;
        private DevExpress.XtraEditors.TextEdit txtGain;
        private DevExpress.XtraEditors.LabelControl lblGainRange;
        private DevExpress.XtraEditors.SimpleButton btnApply;
        private DevExpress.XtraEditors.LabelControl lblROI;
        private DevExpress.XtraEditors.LabelControl lblBandZone;
        private DevExpress.XtraEditors.ComboBoxEdit cboBandZone;
        private DevExpress.XtraEditors.LabelControl lblROIOffset;
        private DevExpress.XtraEditors.TextEdit txtROIOffset;
        private DevExpress.XtraEditors.LabelControl lblROISize;
        private DevExpress.XtraEditors.TextEdit txtROISize;
        private DevExpress.XtraEditors.LabelControl lblROIRange;
        private DevExpress.XtraEditors.SimpleButton btnSetROI;
    }
}
