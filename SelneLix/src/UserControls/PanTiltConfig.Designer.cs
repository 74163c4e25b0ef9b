namespace SelneLix.UserControls
{
    partial class PanTiltConfig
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
            this.panelPTZ = new DevExpress.XtraEditors.PanelControl();
            this.lblPreset = new DevExpress.XtraEditors.LabelControl();
            this.lblState = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelPTZ)).BeginInit();
            this.panelPTZ.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPTZ
            // 
            this.panelPTZ.Controls.Add(this.lblPreset);
            this.panelPTZ.Controls.Add(this.lblState);
            this.panelPTZ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPTZ.Location = new System.Drawing.Point(0, 0);
            this.panelPTZ.Name = "panelPTZ";
            this.panelPTZ.Size = new System.Drawing.Size(324, 854);
            this.panelPTZ.TabIndex = 0;
            // 
            // lblPreset
            // 
            this.lblPreset.Location = new System.Drawing.Point(16, 44);
            this.lblPreset.Name = "lblPreset";
            this.lblPreset.Size = new System.Drawing.Size(84, 14);
            this.lblPreset.TabIndex = 1;
            this.lblPreset.Text = "正在调用预置位";
            this.lblPreset.Visible = false;
            // 
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(16, 16);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(60, 14);
            this.lblState.TabIndex = 0;
            this.lblState.Text = "云台未连接";
            // 
            // PanTiltConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelPTZ);
            this.Name = "PanTiltConfig";
            this.Size = new System.Drawing.Size(324, 854);
            ((System.ComponentModel.ISupportInitialize)(this.panelPTZ)).EndInit();
            this.panelPTZ.ResumeLayout(false);
            this.panelPTZ.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelPTZ;
        private DevExpress.XtraEditors.LabelControl lblPreset;
        private DevExpress.XtraEditors.LabelControl lblState;
    }
}
