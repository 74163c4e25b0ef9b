namespace SelneLix.Views
{
    partial class UpdateDriverFrom
    {
        /// <summary>
        /// 设计器所需的变量。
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 所需的设计器支持 - 不要修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            progressShow = new DevExpress.XtraEditors.ProgressBarControl();
            lblMessage = new DevExpress.XtraEditors.LabelControl();
            hyperlinkLabelControl1 = new DevExpress.XtraEditors.HyperlinkLabelControl();
            ((System.ComponentModel.ISupportInitialize)progressShow.Properties).BeginInit();
            SuspendLayout();
            // 
            // progressShow
            // 
            progressShow.Location = new System.Drawing.Point(49, 74);
            progressShow.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            progressShow.Name = "progressShow";
            progressShow.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            progressShow.Properties.Appearance.ForeColor = System.Drawing.Color.Black;
            progressShow.Properties.EndColor = System.Drawing.Color.Empty;
            progressShow.Properties.ReadOnly = true;
            progressShow.Properties.ShowTitle = true;
            progressShow.Properties.StartColor = System.Drawing.Color.Empty;
            progressShow.Properties.Step = 1;
            progressShow.Size = new System.Drawing.Size(561, 35);
            progressShow.TabIndex = 5;
            // 
            // lblMessage
            // 
            lblMessage.Location = new System.Drawing.Point(50, 37);
            lblMessage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(159, 22);
            lblMessage.TabIndex = 6;
            lblMessage.Text = "正在下载驱动文件...";
            // 
            // hyperlinkLabelControl1
            // 
            hyperlinkLabelControl1.Location = new System.Drawing.Point(412, 33);
            hyperlinkLabelControl1.Name = "hyperlinkLabelControl1";
            hyperlinkLabelControl1.Size = new System.Drawing.Size(198, 22);
            hyperlinkLabelControl1.TabIndex = 7;
            hyperlinkLabelControl1.Text = "打开驱动文件所在文件夹";
            hyperlinkLabelControl1.Visible = false;
            hyperlinkLabelControl1.Click += hyperlinkLabelControl1_Click;
            // 
            // UpdateDriverFrom
            // 
            Appearance.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(644, 161);
            Controls.Add(hyperlinkLabelControl1);
            Controls.Add(lblMessage);
            Controls.Add(progressShow);
            IconOptions.ShowIcon = false;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UpdateDriverFrom";
            Text = "更新驱动";
            Shown += UpdateDriverFrom_Shown;
            ((System.ComponentModel.ISupportInitialize)progressShow.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private DevExpress.XtraEditors.ProgressBarControl progressShow;
        private DevExpress.XtraEditors.LabelControl lblMessage;
        private DevExpress.XtraEditors.HyperlinkLabelControl hyperlinkLabelControl1;
    }
}
