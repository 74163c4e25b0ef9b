/*
 * Runs a white-reference capture on every camera, shows each camera's result in a calibration
 * image view, and saves white calibration data once every camera has a selected point or
 * rectangle. On load the form builds the views and takes over the grab start and stop callbacks.
 * Collect clears old selections and starts a white grab, and Stop only requests the stop. The
 * stopped callback waits for pending raw data to finish writing, reloads the views and enables
 * Save. Save writes the calibration data, sets HasCollectPoint, raises Collection_White on the
 * main view model and closes the form, and closing releases the views.
 */
using MileVo;
using BrireToCamModel.Enums;
using Globalization;
using SelneLix.UserControls;
using SelneLix.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace SelneLix.Views
{
    /// <summary>
    /// 点白校正：采集白板图像，在每台相机的图像上点选或框选白板区域，保存白校正文件
    /// </summary>
    public partial class PointCorrectForm : BaseForm
    {
        private readonly MainViewModel mainViewModel;
        private readonly List<CameraService> cameraServices;
        /// <summary>
        /// Image views keyed by string; this form reloads them after a grab and releases them on
        /// close, but never adds to the dictionary itself.
        /// </summary>
        private readonly Dictionary<string, ImageViewCtrl> _dicImageViews = new Dictionary<string, ImageViewCtrl>();

        /// <summary>
        /// 是否已保存点白校正数据（保存后主界面重新显示图像）
        /// </summary>
        public bool HasCollectPoint { get; private set; }

        public PointCorrectForm(MainViewModel mainViewModel, List<CameraService> cameraServices)
        {
            InitializeComponent();
            this.mainViewModel = mainViewModel;
            this.cameraServices = cameraServices;
        }

        private void PointCorrectForm_Load(object sender, EventArgs e)
        {
            // 每台相机一个校正图像
            foreach (var service in cameraServices)
            {
                // The table panel and the view dictionary are handed to the main view model, which
                // fills both.
                mainViewModel.RefreshTableRowsColumns(true, service, tableLayoutPanel1, _dicImageViews, E_ImageViewType.Calibration);
            }
            // 采集开始、结束由本窗口处理，关闭后主界面重新接管
            CamerasHelper.AllCamera_GrabStarted = AllCamera_GrabStarted;
            CamerasHelper.AllCamera_GrabStopped = AllCamera_GrabStopped;
            SetButtons(false);
            // SetButtons(false) enables Save, so it is switched off again here because no white
            // data has been captured yet.
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Collect and Stop are always opposite; Save follows Collect.
        /// </summary>
        private void SetButtons(bool isGrabbing)
        {
            btnCollect.Enabled = !isGrabbing;
            btnStop.Enabled = isGrabbing;
            btnSave.Enabled = !isGrabbing;
        }

        private async void btnCollect_Click(object sender, EventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(true))
            {
                // Returns before any button changes, so the form stays in its idle state.
                return;
            }
            try
            {
                SetButtons(true);
                foreach (var service in cameraServices)
                {
                    // Clearing both selections forces a fresh point or rectangle for every camera
                    // before Save accepts the new capture.
                    service.DataHandler.WhitePoint = null;
                    service.DataHandler.WhiteRect = null;
                }
                if (CamerasHelper.ExistsBlackCalibrationShutter)
                {
                    CamerasHelper.SetBlackCalibrationShutter(true);
                }
                // Closed by AllCamera_GrabStarted once all cameras report the grab has begun.
                FormShowHelper.ShowLoadingForm(this, "开始点白校正".ToMultiLanguage(), "采集数据中...".ToMultiLanguage());
                await CamerasHelper.StartAllGrabAsync(E_GrabType.White);
            }
            catch (Exception ex)
            {
                // A failed start restores Collect and keeps Save disabled, since the previous
                // selections were already cleared.
                SetButtons(false);
                btnSave.Enabled = false;
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        private async void btnStop_Click(object sender, EventArgs e)
        {
            try
            {
                FormShowHelper.ShowLoadingForm(this, "停止采集数据".ToMultiLanguage(), "停止中...".ToMultiLanguage());
                // Buttons are not reset here; that happens in AllCamera_GrabStopped when the stop
                // is reported.
                await CamerasHelper.StopAllGrabAsync();
            }
            catch (Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        private void AllCamera_GrabStarted()
        {
            FormShowHelper.CloseLoadingForm();
        }

        /// <summary>
        /// 采集结束：等待数据写完后显示白板图像
        /// </summary>
        private void AllCamera_GrabStopped()
        {
            FormShowHelper.CloseLoadingForm();
            // BeginInvoke needs a window handle, so a form without one skips the reload entirely.
            if (!IsHandleCreated)
            {
                return;
            }
            BeginInvoke(new Action(() =>
            {
                if (!CamerasHelper.GetAllCompleted())
                {
                    // Clamped to 1 to avoid dividing by zero. With num = 4 and count = 1, progress
                    // is (1 - 0.25) * 100 = 75; it is capped at 99 until the loop ends, then set
                    // to 100.
                    int num = Math.Max(1, CamerasHelper.GetAllWaitSaveCount());
                    using (LoadingForm form = new LoadingForm("原始数据保存".ToMultiLanguage(), "正在保存原始数据,请稍等...".ToMultiLanguage()))
                    {
                        form.OnDoWork += (eArgs) =>
                        {
                            int count;
                            do
                            {
                                count = CamerasHelper.GetAllWaitSaveCount();
                                form.MyWork.ReportProgress(Math.Min(99, (int)Math.Floor((1f - (float)count / num) * 100f)));
                                Thread.Sleep(10);
                            } while (count > 0 || !CamerasHelper.GetAllCompleted());
                            form.MyWork.ReportProgress(100);
                        };
                        form.ShowDialog();
                    }
                }

                foreach (var imageView in _dicImageViews.Values)
                {
                    imageView.ReloadImage();
                }
                SetButtons(false);
                // Save is offered only when every camera has spectrum data; for an empty camera
                // list All returns true.
                bool hasData = cameraServices.All(i => i.DataHandler.Spe != null);
                btnSave.Enabled = hasData;
                if (hasData)
                {
                    FormShowHelper.ShowMessage("请在图像上点选或框选白板区域后保存", "提示", MessageBoxButtons.OK);
                }
            }));
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // 每台相机都要选定白板区域
            var service = cameraServices.FirstOrDefault(i => i.DataHandler.WhitePoint == null && i.DataHandler.WhiteRect == null);
            // The first camera with neither a point nor a rectangle is named in the message, and
            // nothing is saved.
            if (service != null)
            {
                FormShowHelper.ShowMessage(string.Format("请先在[{0}]的图像上选择白板区域".ToMultiLanguage(), service.Caption), "提示", MessageBoxButtons.OK);
                return;
            }
            try
            {
                using (LoadingForm form = new LoadingForm("校准数据保存".ToMultiLanguage(), "正在保存校正数据,请稍等...".ToMultiLanguage()))
                {
                    form.OnDoWork += (eArgs) =>
                    {
                        // Blocks the loading form's worker until the asynchronous save finishes,
                        // so the dialog stays open for the whole save.
                        CamerasHelper.SaveAllCalibrationDataAsync(false).GetAwaiter().GetResult();
                    };
                    form.ShowDialog();
                }
                HasCollectPoint = true;
                // Tells the main view that white data was collected, so it can redisplay its
                // images.
                mainViewModel.PropertyChanged?.Invoke(E_PropertyType.Collection_White, null);
                FormShowHelper.ShowMessage("保存成功", "提示", MessageBoxButtons.OK);
                Close();
            }
            catch (Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        private void PointCorrectForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // 校正图像不再接收相机和界面的事件（采集的数据留给主界面）
            foreach (var imageView in _dicImageViews.Values)
            {
                imageView.MyDispose(false);
            }
            tableLayoutPanel1.Controls.Clear();
            _dicImageViews.Clear();
        }
    }
}
