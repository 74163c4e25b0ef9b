namespace SelneLix.UserControls
{
    partial class ImageViewCtrl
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
            this.pnlTop = new DevExpress.XtraEditors.PanelControl();
            this.stackPanel1 = new DevExpress.Utils.Layout.StackPanel();
            this.chkSpecCamera = new DevExpress.XtraEditors.CheckButton();
            this.chkPreviewCamera = new DevExpress.XtraEditors.CheckButton();
            this.cboResolution = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cboPreviewCameras = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            this.pnlFill = new DevExpress.XtraEditors.PanelControl();
            this.labSharpness = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.pnlTop)).BeginInit();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).BeginInit();
            this.stackPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboResolution.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPreviewCameras.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlFill)).BeginInit();
            this.pnlFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.stackPanel1);
            this.pnlTop.Controls.Add(this.lblCaption);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1052, 35);
            this.pnlTop.TabIndex = 0;
            // 
            // stackPanel1
            // 
            this.stackPanel1.Controls.Add(this.chkSpecCamera);
            this.stackPanel1.Controls.Add(this.chkPreviewCamera);
            this.stackPanel1.Controls.Add(this.cboResolution);
            this.stackPanel1.Controls.Add(this.cboPreviewCameras);
            this.stackPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.stackPanel1.LayoutDirection = DevExpress.Utils.Layout.StackPanelLayoutDirection.RightToLeft;
            this.stackPanel1.Location = new System.Drawing.Point(571, 2);
            this.stackPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.stackPanel1.Name = "stackPanel1";
            this.stackPanel1.Size = new System.Drawing.Size(479, 31);
            this.stackPanel1.TabIndex = 4;
            this.stackPanel1.UseSkinIndents = true;
            // 
            // chkSpecCamera
            // 
            this.chkSpecCamera.Checked = true;
            this.chkSpecCamera.GroupIndex = 1;
            this.chkSpecCamera.Location = new System.Drawing.Point(370, 1);
            this.chkSpecCamera.Margin = new System.Windows.Forms.Padding(1);
            this.chkSpecCamera.Name = "chkSpecCamera";
            this.chkSpecCamera.Size = new System.Drawing.Size(94, 28);
            this.chkSpecCamera.TabIndex = 3;
            this.chkSpecCamera.Text = "高光谱相机";
            this.chkSpecCamera.CheckedChanged += new System.EventHandler(this.chkSpecCamera_CheckedChanged);
            // 
            // chkPreviewCamera
            // 
            this.chkPreviewCamera.GroupIndex = 1;
            this.chkPreviewCamera.Location = new System.Drawing.Point(274, 1);
            this.chkPreviewCamera.Margin = new System.Windows.Forms.Padding(1);
            this.chkPreviewCamera.Name = "chkPreviewCamera";
            this.chkPreviewCamera.Size = new System.Drawing.Size(94, 28);
            this.chkPreviewCamera.TabIndex = 2;
            this.chkPreviewCamera.TabStop = false;
            this.chkPreviewCamera.Text = "预览相机";
            // 
            // cboResolution
            // 
            this.cboResolution.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboResolution.Location = new System.Drawing.Point(151, 1);
            this.cboResolution.Margin = new System.Windows.Forms.Padding(0);
            this.cboResolution.Name = "cboResolution";
            this.cboResolution.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboResolution.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboResolution.Size = new System.Drawing.Size(122, 28);
            this.cboResolution.TabIndex = 4;
            this.cboResolution.Visible = false;
            this.cboResolution.SelectedIndexChanged += new System.EventHandler(this.cboResolution_SelectedIndexChanged);
            // 
            // cboPreviewCameras
            // 
            this.cboPreviewCameras.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboPreviewCameras.Location = new System.Drawing.Point(29, 1);
            this.cboPreviewCameras.Margin = new System.Windows.Forms.Padding(0);
            this.cboPreviewCameras.Name = "cboPreviewCameras";
            this.cboPreviewCameras.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboPreviewCameras.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboPreviewCameras.Size = new System.Drawing.Size(122, 28);
            this.cboPreviewCameras.TabIndex = 1;
            this.cboPreviewCameras.Visible = false;
            this.cboPreviewCameras.SelectedIndexChanged += new System.EventHandler(this.cboPreviewCameras_SelectedIndexChanged);
            // 
            // lblCaption
            // 
            this.lblCaption.Location = new System.Drawing.Point(14, 10);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(24, 14);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "相机";
            // 
            // pnlFill
            // 
            this.pnlFill.Controls.Add(this.labSharpness);
            this.pnlFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFill.Location = new System.Drawing.Point(0, 35);
            this.pnlFill.Name = "pnlFill";
            this.pnlFill.Size = new System.Drawing.Size(1052, 557);
            this.pnlFill.TabIndex = 1;
            // 
            // labSharpness
            // 
            this.labSharpness.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labSharpness.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labSharpness.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labSharpness.Appearance.Options.UseBackColor = true;
            this.labSharpness.Appearance.Options.UseFont = true;
            this.labSharpness.Appearance.Options.UseTextOptions = true;
            this.labSharpness.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labSharpness.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.labSharpness.AutoEllipsis = true;
            this.labSharpness.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labSharpness.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labSharpness.Location = new System.Drawing.Point(865, 6);
            this.labSharpness.Name = "labSharpness";
            this.labSharpness.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.labSharpness.Size = new System.Drawing.Size(173, 30);
            this.labSharpness.TabIndex = 0;
            this.labSharpness.Text = "清晰度：N/A";
            this.labSharpness.Visible = false;
            // 
            // ImageViewCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFill);
            this.Controls.Add(this.pnlTop);
            this.Name = "ImageViewCtrl";
            this.Size = new System.Drawing.Size(1052, 592);
            ((System.ComponentModel.ISupportInitialize)(this.pnlTop)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).EndInit();
            this.stackPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboResolution.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPreviewCameras.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlFill)).EndInit();
            this.pnlFill.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.PanelControl pnlTop;
        private DevExpress.XtraEditors.ComboBoxEdit cboPreviewCameras;
        private DevExpress.XtraEditors.LabelControl lblCaption;
        private DevExpress.XtraEditors.PanelControl pnlFill;
        private DevExpress.Utils.Layout.StackPanel stackPanel1;
        private DevExpress.XtraEditors.CheckButton chkSpecCamera;
        private DevExpress.XtraEditors.CheckButton chkPreviewCamera;
        private DevExpress.XtraEditors.ComboBoxEdit cboResolution;
        private DevExpress.XtraEditors.LabelControl labSharpness;
    }
}
