namespace SelneLix.UserControls
{
    partial class DispalyConfigCtrl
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
            this.panelDisplay = new DevExpress.XtraEditors.PanelControl();
            this.lblDisplayType = new DevExpress.XtraEditors.LabelControl();
            this.rdoDisplayType = new DevExpress.XtraEditors.RadioGroup();
            this.lblRGB = new DevExpress.XtraEditors.LabelControl();
            this.lblChannel = new DevExpress.XtraEditors.LabelControl();
            this.lblThreshold = new DevExpress.XtraEditors.LabelControl();
            this.lblR = new DevExpress.XtraEditors.LabelControl();
            this.txtChannelR = new DevExpress.XtraEditors.TextEdit();
            this.txtThresholdR = new DevExpress.XtraEditors.TextEdit();
            this.lblG = new DevExpress.XtraEditors.LabelControl();
            this.txtChannelG = new DevExpress.XtraEditors.TextEdit();
            this.txtThresholdG = new DevExpress.XtraEditors.TextEdit();
            this.lblB = new DevExpress.XtraEditors.LabelControl();
            this.txtChannelB = new DevExpress.XtraEditors.TextEdit();
            this.txtThresholdB = new DevExpress.XtraEditors.TextEdit();
            this.lblGreyGroup = new DevExpress.XtraEditors.LabelControl();
            this.lblGrey = new DevExpress.XtraEditors.LabelControl();
            this.txtChannelGrey = new DevExpress.XtraEditors.TextEdit();
            this.txtThresholdGrey = new DevExpress.XtraEditors.TextEdit();
            this.btnApply = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelDisplay)).BeginInit();
            this.panelDisplay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rdoDisplayType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelGrey.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdGrey.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelDisplay
            // 
            this.panelDisplay.Controls.Add(this.btnApply);
            this.panelDisplay.Controls.Add(this.txtThresholdGrey);
            this.panelDisplay.Controls.Add(this.txtChannelGrey);
            this.panelDisplay.Controls.Add(this.lblGrey);
            this.panelDisplay.Controls.Add(this.lblGreyGroup);
            this.panelDisplay.Controls.Add(this.txtThresholdB);
            this.panelDisplay.Controls.Add(this.txtChannelB);
            this.panelDisplay.Controls.Add(this.lblB);
            this.panelDisplay.Controls.Add(this.txtThresholdG);
            this.panelDisplay.Controls.Add(this.txtChannelG);
            this.panelDisplay.Controls.Add(this.lblG);
            this.panelDisplay.Controls.Add(this.txtThresholdR);
            this.panelDisplay.Controls.Add(this.txtChannelR);
            this.panelDisplay.Controls.Add(this.lblR);
            this.panelDisplay.Controls.Add(this.lblThreshold);
            this.panelDisplay.Controls.Add(this.lblChannel);
            this.panelDisplay.Controls.Add(this.lblRGB);
            this.panelDisplay.Controls.Add(this.rdoDisplayType);
            this.panelDisplay.Controls.Add(this.lblDisplayType);
            this.panelDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDisplay.Location = new System.Drawing.Point(0, 0);
            this.panelDisplay.Name = "panelDisplay";
            this.panelDisplay.Size = new System.Drawing.Size(324, 857);
            this.panelDisplay.TabIndex = 0;
            // 
            // lblDisplayType
            // 
            this.lblDisplayType.Location = new System.Drawing.Point(16, 16);
            this.lblDisplayType.Name = "lblDisplayType";
            this.lblDisplayType.Size = new System.Drawing.Size(80, 14);
            this.lblDisplayType.TabIndex = 0;
            this.lblDisplayType.Text = "图像类型";
            // 
            // rdoDisplayType
            // 
            this.rdoDisplayType.Location = new System.Drawing.Point(16, 36);
            this.rdoDisplayType.Name = "rdoDisplayType";
            this.rdoDisplayType.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdoDisplayType.Properties.Appearance.Options.UseBackColor = true;
            this.rdoDisplayType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdoDisplayType.Properties.Columns = 3;
            this.rdoDisplayType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(0, "自定义"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "灰度图"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "CIEL RGB")});
            this.rdoDisplayType.Size = new System.Drawing.Size(290, 64);
            this.rdoDisplayType.TabIndex = 1;
            this.rdoDisplayType.EditValueChanged += new System.EventHandler(this.rdoDisplayType_EditValueChanged);
            // 
            // lblRGB
            // 
            this.lblRGB.LineVisible = true;
            this.lblRGB.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.lblRGB.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblRGB.Location = new System.Drawing.Point(16, 112);
            this.lblRGB.Name = "lblRGB";
            this.lblRGB.Size = new System.Drawing.Size(290, 20);
            this.lblRGB.TabIndex = 2;
            this.lblRGB.Text = "RGB通道";
            // 
            // lblChannel
            // 
            this.lblChannel.Location = new System.Drawing.Point(110, 140);
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.Size = new System.Drawing.Size(90, 14);
            this.lblChannel.TabIndex = 3;
            this.lblChannel.Text = "波长(nm)";
            // 
            // lblThreshold
            // 
            this.lblThreshold.Location = new System.Drawing.Point(210, 140);
            this.lblThreshold.Name = "lblThreshold";
            this.lblThreshold.Size = new System.Drawing.Size(90, 14);
            this.lblThreshold.TabIndex = 4;
            this.lblThreshold.Text = "阈值";
            // 
            // lblR
            // 
            this.lblR.Location = new System.Drawing.Point(16, 167);
            this.lblR.Name = "lblR";
            this.lblR.Size = new System.Drawing.Size(80, 14);
            this.lblR.TabIndex = 5;
            this.lblR.Text = "R";
            // 
            // txtChannelR
            // 
            this.txtChannelR.Location = new System.Drawing.Point(110, 162);
            this.txtChannelR.Name = "txtChannelR";
            this.txtChannelR.Size = new System.Drawing.Size(90, 28);
            this.txtChannelR.TabIndex = 6;
            // 
            // txtThresholdR
            // 
            this.txtThresholdR.Location = new System.Drawing.Point(210, 162);
            this.txtThresholdR.Name = "txtThresholdR";
            this.txtThresholdR.Size = new System.Drawing.Size(90, 28);
            this.txtThresholdR.TabIndex = 7;
            // 
            // lblG
            // 
            this.lblG.Location = new System.Drawing.Point(16, 205);
            this.lblG.Name = "lblG";
            this.lblG.Size = new System.Drawing.Size(80, 14);
            this.lblG.TabIndex = 8;
            this.lblG.Text = "G";
            // 
            // txtChannelG
            // 
            this.txtChannelG.Location = new System.Drawing.Point(110, 200);
            this.txtChannelG.Name = "txtChannelG";
            this.txtChannelG.Size = new System.Drawing.Size(90, 28);
            this.txtChannelG.TabIndex = 9;
            // 
            // txtThresholdG
            // 
            this.txtThresholdG.Location = new System.Drawing.Point(210, 200);
            this.txtThresholdG.Name = "txtThresholdG";
            this.txtThresholdG.Size = new System.Drawing.Size(90, 28);
            this.txtThresholdG.TabIndex = 10;
            // 
            // lblB
            // 
            this.lblB.Location = new System.Drawing.Point(16, 243);
            this.lblB.Name = "lblB";
            this.lblB.Size = new System.Drawing.Size(80, 14);
            this.lblB.TabIndex = 11;
            this.lblB.Text = "B";
            // 
            // txtChannelB
            // 
            this.txtChannelB.Location = new System.Drawing.Point(110, 238);
            this.txtChannelB.Name = "txtChannelB";
            this.txtChannelB.Size = new System.Drawing.Size(90, 28);
            this.txtChannelB.TabIndex = 12;
            // 
            // txtThresholdB
            // 
            this.txtThresholdB.Location = new System.Drawing.Point(210, 238);
            this.txtThresholdB.Name = "txtThresholdB";
            this.txtThresholdB.Size = new System.Drawing.Size(90, 28);
            this.txtThresholdB.TabIndex = 13;
            // 
            // lblGreyGroup
            // 
            this.lblGreyGroup.LineVisible = true;
            this.lblGreyGroup.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.lblGreyGroup.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblGreyGroup.Location = new System.Drawing.Point(16, 282);
            this.lblGreyGroup.Name = "lblGreyGroup";
            this.lblGreyGroup.Size = new System.Drawing.Size(290, 20);
            this.lblGreyGroup.TabIndex = 14;
            this.lblGreyGroup.Text = "灰度通道";
            // 
            // lblGrey
            // 
            this.lblGrey.Location = new System.Drawing.Point(16, 315);
            this.lblGrey.Name = "lblGrey";
            this.lblGrey.Size = new System.Drawing.Size(80, 14);
            this.lblGrey.TabIndex = 15;
            this.lblGrey.Text = "灰度";
            // 
            // txtChannelGrey
            // 
            this.txtChannelGrey.Location = new System.Drawing.Point(110, 310);
            this.txtChannelGrey.Name = "txtChannelGrey";
            this.txtChannelGrey.Size = new System.Drawing.Size(90, 28);
            this.txtChannelGrey.TabIndex = 16;
            // 
            // txtThresholdGrey
            // 
            this.txtThresholdGrey.Location = new System.Drawing.Point(210, 310);
            this.txtThresholdGrey.Name = "txtThresholdGrey";
            this.txtThresholdGrey.Size = new System.Drawing.Size(90, 28);
            this.txtThresholdGrey.TabIndex = 17;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(200, 356);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(100, 30);
            this.btnApply.TabIndex = 18;
            this.btnApply.Text = "应用";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // DispalyConfigCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelDisplay);
            this.Name = "DispalyConfigCtrl";
            this.Size = new System.Drawing.Size(324, 857);
            ((System.ComponentModel.ISupportInitialize)(this.panelDisplay)).EndInit();
            this.panelDisplay.ResumeLayout(false);
            this.panelDisplay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rdoDisplayType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelGrey.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThresholdGrey.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelDisplay;
        private DevExpress.XtraEditors.LabelControl lblDisplayType;
        private DevExpress.XtraEditors.RadioGroup rdoDisplayType;
        private DevExpress.XtraEditors.LabelControl lblRGB;
        private DevExpress.XtraEditors.LabelControl lblChannel;
        private DevExpress.XtraEditors.LabelControl lblThreshold;
        private DevExpress.XtraEditors.LabelControl lblR;
        private DevExpress.XtraEditors.TextEdit txtChannelR;
        private DevExpress.XtraEditors.TextEdit txtThresholdR;
        private DevExpress.XtraEditors.LabelControl lblG;
        private DevExpress.XtraEditors.TextEdit txtChannelG;
        private DevExpress.XtraEditors.TextEdit txtThresholdG;
        private DevExpress.XtraEditors.LabelControl lblB;
        private DevExpress.XtraEditors.TextEdit txtChannelB;
        private DevExpress.XtraEditors.TextEdit txtThresholdB;
        private DevExpress.XtraEditors.LabelControl lblGreyGroup;
        private DevExpress.XtraEditors.LabelControl lblGrey;
        private DevExpress.XtraEditors.TextEdit txtChannelGrey;
        private DevExpress.XtraEditors.TextEdit txtThresholdGrey;
        private DevExpress.XtraEditors.SimpleButton btnApply;
    }
}
