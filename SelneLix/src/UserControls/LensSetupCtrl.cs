/*
 * A lens control panel for the selected camera. Each button handler first checks that a camera is
 * selected and connected, shows a loading form, calls one lens or laser method on the assigned
 * main view model, then closes the form. Focus steps are read from tb_FocusDistance as a short and
 * aperture steps from tb_Aperture as a byte. Text that does not parse shows a message and sends
 * nothing. The control panel is enabled only when the selected camera's settings report lens
 * support, checked at construction and again on each SelectCamera call.
 */
namespace SelneLix.UserControls
{
    using SelneLix.LocalClass;
    using SelneLix.ViewModels;

    using MileVo;

    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraLayout;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;

    using System;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    using DevExpress.XtraEditors.DXErrorProvider;

    using Log;
    using static Tools.EnvPath;
    using ImgView;
    using DevExpress.XtraBars.Controls;
    using DevExpress.XtraBars.FluentDesignSystem;
    using DevExpress.XtraCharts;
    using Globalization;
    using Tools;

    public partial class LensSetupCtrl : BaseUserControl
    {
        /// <summary>
        /// Must be assigned before any button is clicked, since every handler calls into it
        /// directly.
        /// </summary>
        SelneLix.ViewModels.MainViewModel _mainViewModel;

        public SelneLix.ViewModels.MainViewModel MainViewModel
        {
            get { return _mainViewModel; }
            set { _mainViewModel = value; }
        }

        public LensSetupCtrl()
        {
            InitializeComponent();
            // The null-conditional chain falls back to false, so the panel stays disabled when no
            // camera is selected or it has no parameter settings.
            this.sidePanel1.Enabled = CamerasHelper.CameraServiceSelected?.CameraParamsSetting?.IsSupportLensSetting ?? false;
        }

        /// <summary>
        /// 切换相机时，同步数据
        /// </summary>
        /// <param name="cameraService"></param>
        public void SelectCamera(CameraService cameraService)
        {
            // With no camera, the laser reading is cleared but the panel's enabled state is left
            // unchanged.
            if (cameraService == null)
            {
                this.tb_distance.Text = null;
                return;
            }
            // Here CameraParamsSetting is read directly, so a camera passed in must carry its
            // settings object.
            this.sidePanel1.Enabled = cameraService.CameraParamsSetting.IsSupportLensSetting;
        }

        private void btn_Nearest_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            // The view model call runs on the UI thread between showing and closing the loading
            // form.
            FormShowHelper.ShowLoadingForm("正在调整焦距".ToMultiLanguage(), "调整中".ToMultiLanguage());
            _mainViewModel.SetLensFocusMin();
            FormShowHelper.CloseLoadingForm();
        }

        /// <summary>
        /// Returns false silently when no camera is selected, but shows a message when the selected
        /// camera is disconnected; callers return immediately on false.
        /// </summary>
        private bool CheckCamera()
        {
            if (CamerasHelper.CameraServiceSelected == null) return false;
            if (!CamerasHelper.CameraServiceSelected.Connected)
            {
                FormShowHelper.ShowMessage("相机已断开".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        private void btn_Farthest_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            FormShowHelper.ShowLoadingForm("正在调整焦距".ToMultiLanguage(), "调整中".ToMultiLanguage());
            _mainViewModel.SetLensFocusMax();
            FormShowHelper.CloseLoadingForm();
        }

        private async void btn_autoFocus_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            FormShowHelper.ShowLoadingForm("正在自动对焦".ToMultiLanguage(), "调整中".ToMultiLanguage());
            // 执行自动对焦
            await Task.Run(delegate 
            {
                _mainViewModel.SendLaserAutofocus();
            });
            FormShowHelper.CloseLoadingForm();
        }

        private void btn_PullIn_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            // 负值，拉近
            if (short.TryParse(tb_FocusDistance.Text, out short value))
            {
                FormShowHelper.ShowLoadingForm("正在调整焦距".ToMultiLanguage(), "调整中".ToMultiLanguage());
                _mainViewModel.SetLensFocusReduction(value);
                FormShowHelper.CloseLoadingForm();
            }
            else
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
            }
        }

        private void btn_PullOut_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            // 正值，拉远
            if (short.TryParse(tb_FocusDistance.Text, out short value))
            {
                FormShowHelper.ShowLoadingForm("正在调整焦距".ToMultiLanguage(), "调整中".ToMultiLanguage());
                _mainViewModel.SetLensFocusIncrease(value);
                FormShowHelper.CloseLoadingForm();
            }
            else
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
            }
        }

        private void btn_Increase_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            // A byte accepts only 0..255, so the default 5 parses, while -1 or 300 shows the input
            // error.
            if (byte.TryParse(tb_Aperture.Text, out byte value))
            {
                FormShowHelper.ShowLoadingForm("正在调整光圈".ToMultiLanguage(), "调整中".ToMultiLanguage());
                _mainViewModel.SetLensApertureIncrease(value);
                FormShowHelper.CloseLoadingForm();
            }
            else
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
            }
        }

        private void btn_Decrease_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            // Mirrors the increase handler but calls the reduction method.
            if (byte.TryParse(tb_Aperture.Text, out byte value))
            {
                FormShowHelper.ShowLoadingForm("正在调整光圈".ToMultiLanguage(), "调整中".ToMultiLanguage());
                _mainViewModel.SetLensApertureReduction(value);
                FormShowHelper.CloseLoadingForm();
            }
            else
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
            }
        }

        private void btn_Largest_Click(object sender, EventArgs e)
        {
            // Reads no input; the aperture goes straight to its maximum.
            if (!CheckCamera()) return;
            FormShowHelper.ShowLoadingForm("正在调整光圈".ToMultiLanguage(), "调整中".ToMultiLanguage());
            _mainViewModel.SetLensApertureMax();
            FormShowHelper.CloseLoadingForm();
        }

        private void btn_Measure_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            FormShowHelper.ShowLoadingForm("正在激光测距".ToMultiLanguage(), "测量中".ToMultiLanguage());
            // The distance is read synchronously on the UI thread, and its ToString output fills
            // the read-only tb_distance box.
            var result = _mainViewModel.GetLaserDistance();
            FormShowHelper.CloseLoadingForm();
            this.tb_distance.Text = result.ToString();
        }
    }
}
