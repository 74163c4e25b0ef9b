namespace SelneLix.UserControls
{
    partial class LensSetupCtrl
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
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.sidePanel1 = new DevExpress.XtraEditors.SidePanel();
            this.btn_Decrease = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Increase = new DevExpress.XtraEditors.SimpleButton();
            this.btn_PullOut = new DevExpress.XtraEditors.SimpleButton();
            this.btn_PullIn = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Measure = new DevExpress.XtraEditors.SimpleButton();
            this.tb_distance = new DevExpress.XtraEditors.TextEdit();
            this.btn_Largest = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Farthest = new DevExpress.XtraEditors.SimpleButton();
            this.btn_autoFocus = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Nearest = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.tb_FocusDistance = new DevExpress.XtraEditors.TextEdit();
            this.tb_Aperture = new DevExpress.XtraEditors.TextEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            this.sidePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_distance.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_FocusDistance.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Aperture.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.sidePanel1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(369, 536);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // sidePanel1
            // 
            this.sidePanel1.Controls.Add(this.btn_Decrease);
            this.sidePanel1.Controls.Add(this.btn_Increase);
            this.sidePanel1.Controls.Add(this.btn_PullOut);
            this.sidePanel1.Controls.Add(this.btn_PullIn);
            this.sidePanel1.Controls.Add(this.btn_Measure);
            this.sidePanel1.Controls.Add(this.tb_distance);
            this.sidePanel1.Controls.Add(this.btn_Largest);
            this.sidePanel1.Controls.Add(this.btn_Farthest);
            this.sidePanel1.Controls.Add(this.btn_autoFocus);
            this.sidePanel1.Controls.Add(this.btn_Nearest);
            this.sidePanel1.Controls.Add(this.labelControl5);
            this.sidePanel1.Controls.Add(this.labelControl4);
            this.sidePanel1.Controls.Add(this.labelControl3);
            this.sidePanel1.Controls.Add(this.tb_FocusDistance);
            this.sidePanel1.Controls.Add(this.tb_Aperture);
            this.sidePanel1.Enabled = false;
            this.sidePanel1.Location = new System.Drawing.Point(16, 16);
            this.sidePanel1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.sidePanel1.MinimumSize = new System.Drawing.Size(0, 242);
            this.sidePanel1.Name = "sidePanel1";
            this.sidePanel1.Size = new System.Drawing.Size(337, 393);
            this.sidePanel1.TabIndex = 10;
            this.sidePanel1.Text = "sidePanel1";
            // 
            // btn_Decrease
            // 
            this.btn_Decrease.Location = new System.Drawing.Point(229, 172);
            this.btn_Decrease.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_Decrease.Name = "btn_Decrease";
            this.btn_Decrease.Size = new System.Drawing.Size(82, 28);
            this.btn_Decrease.TabIndex = 11;
            this.btn_Decrease.Text = "减小";
            this.btn_Decrease.Click += new System.EventHandler(this.btn_Decrease_Click);
            // 
            // btn_Increase
            // 
            this.btn_Increase.Location = new System.Drawing.Point(124, 172);
            this.btn_Increase.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_Increase.Name = "btn_Increase";
            this.btn_Increase.Size = new System.Drawing.Size(82, 28);
            this.btn_Increase.TabIndex = 10;
            this.btn_Increase.Text = "增大";
            this.btn_Increase.Click += new System.EventHandler(this.btn_Increase_Click);
            // 
            // btn_PullOut
            // 
            this.btn_PullOut.Location = new System.Drawing.Point(229, 33);
            this.btn_PullOut.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_PullOut.Name = "btn_PullOut";
            this.btn_PullOut.Size = new System.Drawing.Size(82, 28);
            this.btn_PullOut.TabIndex = 11;
            this.btn_PullOut.Text = "拉远";
            this.btn_PullOut.Click += new System.EventHandler(this.btn_PullOut_Click);
            // 
            // btn_PullIn
            // 
            this.btn_PullIn.Location = new System.Drawing.Point(124, 33);
            this.btn_PullIn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_PullIn.Name = "btn_PullIn";
            this.btn_PullIn.Size = new System.Drawing.Size(82, 28);
            this.btn_PullIn.TabIndex = 10;
            this.btn_PullIn.Text = "拉近";
            this.btn_PullIn.Click += new System.EventHandler(this.btn_PullIn_Click);
            // 
            // btn_Measure
            // 
            this.btn_Measure.Location = new System.Drawing.Point(124, 304);
            this.btn_Measure.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_Measure.Name = "btn_Measure";
            this.btn_Measure.Size = new System.Drawing.Size(82, 28);
            this.btn_Measure.TabIndex = 9;
            this.btn_Measure.Text = "测量";
            this.btn_Measure.Click += new System.EventHandler(this.btn_Measure_Click);
            // 
            // tb_distance
            // 
            this.tb_distance.Location = new System.Drawing.Point(16, 304);
            this.tb_distance.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tb_distance.Name = "tb_distance";
            this.tb_distance.Properties.ReadOnly = true;
            this.tb_distance.Size = new System.Drawing.Size(82, 28);
            this.tb_distance.TabIndex = 8;
            // 
            // btn_Largest
            // 
            this.btn_Largest.Location = new System.Drawing.Point(16, 221);
            this.btn_Largest.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_Largest.Name = "btn_Largest";
            this.btn_Largest.Size = new System.Drawing.Size(82, 28);
            this.btn_Largest.TabIndex = 7;
            this.btn_Largest.Text = "最大";
            this.btn_Largest.Click += new System.EventHandler(this.btn_Largest_Click);
            // 
            // btn_Farthest
            // 
            this.btn_Farthest.Location = new System.Drawing.Point(229, 79);
            this.btn_Farthest.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_Farthest.Name = "btn_Farthest";
            this.btn_Farthest.Size = new System.Drawing.Size(82, 28);
            this.btn_Farthest.TabIndex = 5;
            this.btn_Farthest.Text = "最远";
            this.btn_Farthest.Click += new System.EventHandler(this.btn_Farthest_Click);
            // 
            // btn_autoFocus
            // 
            this.btn_autoFocus.Location = new System.Drawing.Point(16, 79);
            this.btn_autoFocus.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_autoFocus.Name = "btn_autoFocus";
            this.btn_autoFocus.Size = new System.Drawing.Size(82, 28);
            this.btn_autoFocus.TabIndex = 6;
            this.btn_autoFocus.Text = "自动对焦";
            this.btn_autoFocus.Click += new System.EventHandler(this.btn_autoFocus_Click);
            // 
            // btn_Nearest
            // 
            this.btn_Nearest.Location = new System.Drawing.Point(124, 79);
            this.btn_Nearest.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btn_Nearest.Name = "btn_Nearest";
            this.btn_Nearest.Size = new System.Drawing.Size(82, 28);
            this.btn_Nearest.TabIndex = 4;
            this.btn_Nearest.Text = "最近";
            this.btn_Nearest.Click += new System.EventHandler(this.btn_Nearest_Click);
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(16, 275);
            this.labelControl5.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(70, 14);
            this.labelControl5.TabIndex = 3;
            this.labelControl5.Text = "激光测距(米)";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(16, 148);
            this.labelControl4.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(24, 14);
            this.labelControl4.TabIndex = 2;
            this.labelControl4.Text = "光圈";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(16, 13);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(24, 14);
            this.labelControl3.TabIndex = 1;
            this.labelControl3.Text = "对焦";
            // 
            // tb_FocusDistance
            // 
            this.tb_FocusDistance.EditValue = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.tb_FocusDistance.Location = new System.Drawing.Point(16, 33);
            this.tb_FocusDistance.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tb_FocusDistance.Name = "tb_FocusDistance";
            this.tb_FocusDistance.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.tb_FocusDistance.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
            this.tb_FocusDistance.Size = new System.Drawing.Size(82, 28);
            this.tb_FocusDistance.TabIndex = 0;
            // 
            // tb_Aperture
            // 
            this.tb_Aperture.EditValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.tb_Aperture.Location = new System.Drawing.Point(16, 172);
            this.tb_Aperture.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tb_Aperture.Name = "tb_Aperture";
            this.tb_Aperture.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.tb_Aperture.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
            this.tb_Aperture.Size = new System.Drawing.Size(82, 28);
            this.tb_Aperture.TabIndex = 6;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem1,
            this.layoutControlItem7});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(369, 536);
            this.Root.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 399);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(343, 111);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.sidePanel1;
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(343, 399);
            this.layoutControlItem7.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem7.TextVisible = false;
            // 
            // LensSetupCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "LensSetupCtrl";
            this.Size = new System.Drawing.Size(369, 536);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            this.sidePanel1.ResumeLayout(false);
            this.sidePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_distance.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_FocusDistance.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Aperture.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraEditors.SimpleButton btn_autoFocus;
        private DevExpress.XtraEditors.SidePanel sidePanel1;
        private DevExpress.XtraEditors.SimpleButton btn_Measure;
        private DevExpress.XtraEditors.TextEdit tb_distance;
        private DevExpress.XtraEditors.SimpleButton btn_Largest;
        private DevExpress.XtraEditors.SimpleButton btn_Farthest;
        private DevExpress.XtraEditors.SimpleButton btn_Nearest;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraEditors.TextEdit tb_FocusDistance;
        private DevExpress.XtraEditors.TextEdit tb_Aperture;
        private DevExpress.XtraEditors.SimpleButton btn_Decrease;
        private DevExpress.XtraEditors.SimpleButton btn_Increase;
        private DevExpress.XtraEditors.SimpleButton btn_PullOut;
        private DevExpress.XtraEditors.SimpleButton btn_PullIn;
    }
}
