namespace SelneLix.Views
{
    partial class ThemeSetting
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
            btn_Apply = new DevExpress.XtraEditors.SimpleButton();
            btn_Reset = new DevExpress.XtraEditors.SimpleButton();
            btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            radioGroup1 = new DevExpress.XtraEditors.RadioGroup();
            comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            panelControl2 = new DevExpress.XtraEditors.PanelControl();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)radioGroup1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            SuspendLayout();
            // 
            // btn_Apply
            // 
            btn_Apply.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btn_Apply.Appearance.BackColor = System.Drawing.Color.FromArgb(164, 173, 179);
            btn_Apply.Appearance.Options.UseBackColor = true;
            btn_Apply.Location = new System.Drawing.Point(501, 310);
            btn_Apply.Name = "btn_Apply";
            btn_Apply.Size = new System.Drawing.Size(105, 39);
            btn_Apply.TabIndex = 2;
            btn_Apply.Text = "应用";
            btn_Apply.Click += btn_Apply_Click;
            // 
            // btn_Reset
            // 
            btn_Reset.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btn_Reset.Location = new System.Drawing.Point(378, 310);
            btn_Reset.Name = "btn_Reset";
            btn_Reset.Size = new System.Drawing.Size(105, 39);
            btn_Reset.TabIndex = 1;
            btn_Reset.Text = "恢复默认";
            btn_Reset.Click += btn_Reset_Click;
            // 
            // btn_Cancel
            // 
            btn_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btn_Cancel.Location = new System.Drawing.Point(255, 310);
            btn_Cancel.Name = "btn_Cancel";
            btn_Cancel.Size = new System.Drawing.Size(105, 39);
            btn_Cancel.TabIndex = 0;
            btn_Cancel.Text = "取消";
            btn_Cancel.Click += btn_Cancel_Click;
            // 
            // radioGroup1
            // 
            radioGroup1.Location = new System.Drawing.Point(27, 44);
            radioGroup1.Name = "radioGroup1";
            radioGroup1.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            radioGroup1.Properties.Appearance.Options.UseBackColor = true;
            radioGroup1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            radioGroup1.Properties.Columns = 2;
            radioGroup1.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] { new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "默认主题"), new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "经典Windows7"), new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "暗黑"), new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "经典蓝") });
            radioGroup1.Size = new System.Drawing.Size(596, 107);
            radioGroup1.TabIndex = 4;
            // 
            // comboBoxEdit1
            // 
            comboBoxEdit1.EditValue = "9pt";
            comboBoxEdit1.Location = new System.Drawing.Point(27, 202);
            comboBoxEdit1.Name = "comboBoxEdit1";
            comboBoxEdit1.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            comboBoxEdit1.Properties.Appearance.Options.UseBackColor = true;
            comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboBoxEdit1.Properties.Items.AddRange(new object[] { "9pt", "13pt", "17pt", "21pt", "25pt" });
            comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboBoxEdit1.Size = new System.Drawing.Size(257, 28);
            comboBoxEdit1.TabIndex = 5;
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(btn_Apply);
            panelControl2.Controls.Add(btn_Reset);
            panelControl2.Controls.Add(labelControl2);
            panelControl2.Controls.Add(btn_Cancel);
            panelControl2.Controls.Add(labelControl1);
            panelControl2.Controls.Add(radioGroup1);
            panelControl2.Controls.Add(comboBoxEdit1);
            panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            panelControl2.Location = new System.Drawing.Point(0, 0);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(631, 379);
            panelControl2.TabIndex = 2;
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(27, 171);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(48, 14);
            labelControl2.TabIndex = 5;
            labelControl2.Text = "字体大小";
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(27, 24);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(24, 14);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "主题";
            // 
            // ThemeSetting
            // 
            Appearance.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(631, 379);
            Controls.Add(panelControl2);
            IconOptions.ShowIcon = false;
            Name = "ThemeSetting";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "主题设置";
            ((System.ComponentModel.ISupportInitialize)radioGroup1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            panelControl2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private DevExpress.XtraEditors.RadioGroup radioGroup1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraEditors.SimpleButton btn_Apply;
        private DevExpress.XtraEditors.SimpleButton btn_Reset;
        private DevExpress.XtraEditors.SimpleButton btn_Cancel;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
    }
}
