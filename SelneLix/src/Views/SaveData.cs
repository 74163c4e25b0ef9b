/*
 * Gathers save options for project data and passes them to DataSaveManager.SaveProjectFile. On
 * load the form lists the cameras, enables the white, black and reflectance choices according to
 * what every camera has, and fills the smoothing, scaling and window lists. Changing the smoothing
 * choice turns the window list on or off. Save reads only enabled checkboxes, refuses when nothing
 * is chosen, then closes with OK.
 */
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using Globalization;
using SelneLix.ViewModels;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SelneLix.Views
{
    /// <summary>
    /// 保存数据：选择保存的数据类型和光谱预处理，由 DataSaveManager 保存
    /// </summary>
    public partial class SaveData : BaseForm
    {
        private readonly DataSaveManager dataSaveManager = new DataSaveManager();

        public SaveData()
        {
            InitializeComponent();
        }

        private void SaveData_Load(object sender, EventArgs e)
        {
            var cameras = dataSaveManager.GetCameraServiceList();
            // A null or empty list shows a localized placeholder; otherwise each camera goes on
            // its own line.
            lblCameraList.Text = cameras == null || cameras.Count == 0 ? "相机列表为空".ToMultiLanguage() : string.Join(Environment.NewLine, cameras);

            // 白板、黑板文件只有所有相机都有时才能保存；反射率需要两者
            bool white = dataSaveManager.IsAllBrireToWhiteAvailable();
            bool black = dataSaveManager.IsAllBrireToBlackAvailable();
            chkWhiteSpec.Enabled = white;
            chkBlackSpec.Enabled = black;
            chkReflectData.Enabled = white && black;

            cboSmoothing.Properties.Items.AddRange(Enum.GetValues(typeof(SpectralSmoothingEnum)).Cast<SpectralSmoothingEnum>()
                .Select(i => (object)new ListItem(i, i.ToString().ToMultiLanguage())).ToArray());
            cboSmoothing.SelectedIndex = 0;
            // NoScale 是“不处理”的别名，不单独列出
            cboScaling.Properties.Items.AddRange(Enum.GetNames(typeof(SpectralFeatureScalingEnum)).Where(i => i != nameof(SpectralFeatureScalingEnum.NoScale))
                .Select(i => (object)new ListItem(Enum.Parse(typeof(SpectralFeatureScalingEnum), i), i.ToMultiLanguage())).ToArray());
            cboScaling.SelectedIndex = 0;
            // Savitzky-Golay 平滑要求奇数窗口
            cboWindowSize.Properties.Items.AddRange(new object[] { 3, 5, 7, 9, 11, 13, 15 });
            // Index 1 preselects a window of 5.
            cboWindowSize.SelectedIndex = 1;
            // Setting the smoothing index above can fire cboSmoothing_SelectedIndexChanged, so the
            // window list is disabled afterwards, and it starts disabled whatever the first
            // smoothing option is.
            cboWindowSize.Enabled = false;
        }

        private void cboSmoothing_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The window list is usable only while a ListItem is selected and its value is not
            // 不处理.
            cboWindowSize.Enabled = cboSmoothing.EditValue is ListItem item && (SpectralSmoothingEnum)item.Value != SpectralSmoothingEnum.不处理;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            bool raw = chkRawData.Checked;
            // A disabled checkbox counts as unchecked, even if it was checked before it was
            // disabled.
            bool reflectance = chkReflectData.Enabled && chkReflectData.Checked;
            bool white = chkWhiteSpec.Enabled && chkWhiteSpec.Checked;
            bool black = chkBlackSpec.Enabled && chkBlackSpec.Checked;
            if (!raw && !reflectance && !white && !black)
            {
                FormShowHelper.ShowMessage("请选择要保存的数据", "提示", MessageBoxButtons.OK);
                return;
            }

            var smoothing = (SpectralSmoothingEnum)((ListItem)cboSmoothing.EditValue).Value;
            var scaling = (SpectralFeatureScalingEnum)((ListItem)cboScaling.EditValue).Value;
            // The window is read even while its list is disabled, so the preselected 5 is passed
            // unless the user changed it.
            int window = (int)cboWindowSize.EditValue;

            dataSaveManager.SaveProjectFile(raw, reflectance, white, black, smoothing, scaling, window);

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // On a form shown with ShowDialog, setting DialogResult closes the form.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
