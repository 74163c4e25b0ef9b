/*
 * Main window of a camera acquisition program that ties the toolbar, menus and docked panels to a
 * shared MainViewModel and to the static CamerasHelper. The constructor restores the saved dock
 * layout, and Load wires the view model into the docked user controls and subscribes to camera
 * connection and grab callbacks. Each acquisition command (collect, continuous collect, preview,
 * black, line-white and plane-white calibration) checks the connection, disables the controls,
 * shows a loading form and starts an async grab. The CamerasHelper callbacks then close the
 * loading form, save raw and calibration data, chain the next continuous run and re-enable the
 * controls. Camera connect and disconnect events rebuild the camera combo box, choose the selected
 * camera and bind or unbind image views.
 */
using DevExpress.Data.Extensions;
using DevExpress.Utils;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using SelneLix.Properties;
using SelneLix.UserControls;
using SelneLix.ViewModels;
using SelneLix.Views;
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using Globalization;
using PanTilt.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebAPI.Tables;

namespace SelneLix
{
    public partial class MainForm : BaseForm
    {
        /// <summary>
        /// One view model instance shared by this form and, once InitControl runs, by the display,
        /// camera, correction, chart and lens user controls, so state set here is seen by all of
        /// them.
        /// </summary>
        private MainViewModel mainViewModel = new MainViewModel();
        /// <summary>
        /// Image view controls keyed by the camera key that CamerasHelper.GetCameraService accepts;
        /// the view model adds and removes entries in RefreshTableRowsColumns as cameras connect
        /// and disconnect.
        /// </summary>
        private Dictionary<string, ImageViewCtrl> _dicImageViews = new Dictionary<string, ImageViewCtrl>();
        /// <summary>
        /// Set around programmatic writes to barCameras.EditValue so the change handler does not
        /// select the camera a second time; the caller calls SelectCamera itself right after.
        /// </summary>
        private bool barCamerasChangeCancel;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds the Win32 WS_EX_COMPOSITED extended style, so Windows paints the window and
                // its child controls bottom-to-top with double buffering, which reduces flicker
                // with many docked panels.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        public MainForm()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because restoring the layout needs the dock panels
            // and the View check items to exist already.
            LoadLayout();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The title joins the configured software name with the file version of the running
            // assembly, for example a name followed by " V" and the file version.
            this.Text = GlobalSettings.ApplyInfo.SoftwareName + " V" + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            // The stored language is a Windows locale ID; 2052 ticks the Chinese item and any
            // other value ticks English, matching the IDs that SwitchLanguage writes.
            if (GlobalSettings.UserInfo.Language == 2052)
            {
                barCheckItem_Chinese.Checked = true;
                barCheckItem_English.Checked = false;
            }
            else
            {
                barCheckItem_Chinese.Checked = false;
                barCheckItem_English.Checked = true;
            }

            (barSyncToCamera.Edit as RepositoryItemCheckEdit).Caption = Globalization.MultiLanguage.ToMultiLanguage("同步至所有相机");
            // Runs before the splash screen is closed, so camera callbacks are hooked up before
            // the window becomes usable.
            InitControl();

            DevExpress.XtraSplashScreen.SplashScreenManager.CloseForm();
        }

        private void InitControl()
        {
            // Each docked user control gets the same view model; they start as null from the
            // designer, so they must not rely on it before this point.
            dispalyConfigCtrl1.MainViewModel = mainViewModel;
            cameraParamsCtrl1.MainViewModel = mainViewModel;
            correctionCtrl1.MainViewModel = mainViewModel;
            spectralChartCtrl1.MainViewModel = mainViewModel;
            lensSetupCtrl1.MainViewModel = mainViewModel;

            //相机连接状态发生变化时
            CamerasHelper.AllCameraConnectedStatusChange += ConnectedStatusChange;
            // These are plain delegate assignments, not subscriptions, so each one replaces
            // whatever handler CamerasHelper held before; the connection event above uses +=
            // instead.
            CamerasHelper.AllCamera_GrabStarted = AllCamera_GrabStarted;
            CamerasHelper.AllCamera_GrabStopped = AllCamera_GrabStopped;

            CamerasHelper.AllPreviewCamera_Started = AllPreviewCamera_Started;
            CamerasHelper.AllPreviewCamera_Stopped = AllPreviewCamera_Stopped;
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Silent check: passing false shows nothing when no update exists and honours the
            // user's "ignore this build" choice.
            UpdateSoftware(false);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Camera configs, user info and the dock layout are saved before the confirmation,
                // so they are written even if the user then cancels closing.
                CamerasHelper.SaveAllConfig();
                FileInfoHelper.SaveUserInfo(GlobalSettings.UserInfo);

                SaveLayout();

                if (FormShowHelper.ShowMessage(MultiLanguage.ToMultiLanguage("确认退出吗?"), "提示", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    // Cancelling keeps the form open and leaves the cameras connected.
                    e.Cancel = true;
                    return;
                }

                // Cameras are closed only after the user confirms.
                CamerasHelper.CloseAllCameras();
            }
            catch (Exception ex)
            {
                // On an exception the message is shown and e.Cancel stays false, so the form still
                // closes.
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        #region LayoutControl
        private void SaveLayout()
        {
            // FileMode.Create replaces any existing layout file rather than appending to it.
            using (Stream stream = new FileStream(GlobalSettings.ApplyInfo.LayoutPath, FileMode.Create, FileAccess.Write))
            {
                dockManager1.SaveLayoutToStream(stream);
            }
        }
        private void LoadLayout()
        {
            string path = GlobalSettings.ApplyInfo.LayoutPath;

            try
            {
                // With no saved file the designer layout stays in place, with every panel shown
                // except lens setting and pan/tilt control, which start hidden.
                if (File.Exists(path))
                {
                    using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        dockManager1.RestoreLayoutFromStream(stream);
                    }

                    // The View menu check items start with the designer defaults, so after a
                    // restore each one is set from its panel's restored visibility to keep menu
                    // and panels in step.
                    chkDisplayConfig.Checked = dockDisplay.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
                    chkCorrectionConfig.Checked = dockCorrection.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
                    chkCameraParams.Checked = dockCameraParams.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
                    chkPreview.Checked = dockMain.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
                    chkSpectralChart.Checked = dockSpectralChart.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
                    chkLensSetting.Checked = dockLensSetting.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
                    chkPTZControl.Checked = dockPTZ.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
                }
            }
            catch (Exception)
            {
                // A layout that fails to restore is deleted, so the next start falls back to the
                // designer layout instead of failing again.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
        #endregion
        #region 按钮事件

        private void btnItemSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (SaveData form = new SaveData())
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ShowDialog();
            }
        }

        private void btnExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Shared ItemClick handler for all seven View menu check items.
        /// </summary>
        private void chkDockDisplay_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item is BarCheckItem check)
            {
                CheckView(check);
            }
        }

        /// <summary>
        /// Maps a View check item to its dock panel by comparing Name, then shows or hides that
        /// panel to match the item's Checked state as read when the click event fires; an item with
        /// no match does nothing.
        /// </summary>
        private void CheckView(BarCheckItem ctrl)
        {
            DockPanel dockPanel = null;

            if (ctrl.Name == chkCameraParams.Name)
            {
                dockPanel = dockCameraParams;
            }
            else if (ctrl.Name == chkCorrectionConfig.Name)
            {
                dockPanel = dockCorrection;
            }
            else if (ctrl.Name == chkDisplayConfig.Name)
            {
                dockPanel = dockDisplay;
            }
            else if (ctrl.Name == chkPreview.Name)
            {
                dockPanel = dockMain;
            }
            else if (ctrl.Name == chkSpectralChart.Name)
            {
                dockPanel = dockSpectralChart;
            }
            else if (ctrl.Name == chkLensSetting.Name)
            {
                dockPanel = dockLensSetting;
            }
            else if (ctrl.Name == chkPTZControl.Name)
            {
                dockPanel = dockPTZ;
            }

            if (dockPanel != null)
            {
                try
                {
                    if (ctrl.Checked)
                    {
                        dockPanel.Show();
                    }
                    else
                    {
                        dockPanel.Hide();
                    }
                }
                catch (Exception ex)
                {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            }
        }


        #endregion
        #region 帮助按钮
        private void btnProblemReport_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        private void btnInstruction_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        private void btnCheckUpdate_ItemClick(object sender, ItemClickEventArgs e)
        {
            UpdateSoftware();
        }
        /// <summary>
        /// 检查更新
        /// </summary>
        private void UpdateSoftware(bool isShowTip = true)
        {
            // A null version is treated as no update.
            // The silent check skips the version the user chose not to be reminded of.
            if (CommonEx.CheckVersionUpdate(out Versions versions) && versions != null
                && (isShowTip || !(GlobalSettings.UserInfo.KeepRemind && GlobalSettings.UserInfo.IgnoreBuild == versions.build_version)))
            {
                using (SoftwareUpdateForm form = new SoftwareUpdateForm(versions))
                {
                    form.ShowDialog();
                }
            }
            else if (isShowTip)
            {
                FormShowHelper.ShowMessage("无可更新的版本!");
            }
        }

        private void btnAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            FormShowHelper.ShowDialog(new AboutForm());
        }
        #endregion
        #region Tools
        /// <summary>
        /// 采集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnCollect_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The false argument is passed to the view model's connection check, whereas preview
            // and calibration pass true. On failure the connect dialog opens instead of
            // collecting.
            if (!mainViewModel.CheckCameraConnect(false))
            {
                btnConnect_ItemClick(null, null);
                return;
            }

            // Each Verify call returns an error text or an empty string; any text stops the
            // collection before anything is changed.
            var res = CommonEx.VerifyLensCorrectFile();
            if (!string.IsNullOrEmpty(res))
            {
                FormShowHelper.ShowMessage(res);
                return;
            }

            res = CommonEx.VerifyCalibrationFile();
            if (!string.IsNullOrEmpty(res))
            {
                FormShowHelper.ShowMessage(res);
                return;
            }
            try
            {
                // IsPreview is cleared before EnableChangeControl, because that method leaves the
                // preview panel enabled only while IsPreview is true.
                CamerasHelper.IsPreview = false;

                EnableChangeControl(false);

                // Sets the black calibration shutter to true before a normal grab; black
                // calibration sets it to false instead.
                if (CamerasHelper.ExistsBlackCalibrationShutter)
                {
                    CamerasHelper.SetBlackCalibrationShutter(true);
                }

                mainViewModel.ClearChart(false);

                // Switches every image view to the spectral-camera mode before the grab, while
                // preview switches them the other way.
                SetSelectedSpecCamera();

                FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("开始采集"), Globalization.MultiLanguage.ToMultiLanguage("采集数据中..."));

                // On success the controls stay disabled: AllCamera_GrabStarted closes the loading
                // form and AllCamera_GrabStopped re-enables the controls once the grab and saving
                // finish.
                await CamerasHelper.StartAllGrabAsync(E_GrabType.Grab);
            }
            catch (Exception ex)
            {
                // Only failures raised while starting the grab reach this handler, so the controls
                // are re-enabled here.
                EnableChangeControl(true);

                FormShowHelper.ShowErrorMessage(ex);
            }
        }


        /// <summary>
        /// 连续采集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnContinuousCollect_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(false))
            {
                btnConnect_ItemClick(null, null);
                return;
            }
            var res = CommonEx.VerifyCalibrationFile();
            if (!string.IsNullOrEmpty(res))
            {
                FormShowHelper.ShowMessage(res);
                return;
            }
            ContinuousForm form = new ContinuousForm();

            // Nothing changes unless the continuous-collect dialog returns OK; its Config then
            // becomes the series settings on the view model.
            if (FormShowHelper.ShowDialog(form) == DialogResult.OK)
            {
                try
                {
                    // IsContinuousCollect is what makes AllCamera_GrabStopped chain the next run
                    // rather than re-enable the controls.
                    mainViewModel.IsContinuousCollect = true;
                    mainViewModel.ContinuousConfig = form.Config;

                    CamerasHelper.IsPreview = false;

                    EnableChangeControl(false);

                    if (CamerasHelper.ExistsBlackCalibrationShutter)
                    {
                        CamerasHelper.SetBlackCalibrationShutter(true);
                    }

                    mainViewModel.ClearChart(false);

                    SetSelectedSpecCamera();

                    // First run of the series starts without the pause; later runs come from
                    // AllCamera_GrabStopped with isWait true.
                    ContinusCollect(false);
                }
                catch (Exception ex)
                {
                    mainViewModel.IsContinuousCollect = false;

                    EnableChangeControl(true);

                    FormShowHelper.ShowErrorMessage(ex);
                }
            }
        }
        /// <summary>
        /// 连续采集
        /// </summary>
        private async void ContinusCollect(bool isWait = false)
        {
            try
            {
                // A non-empty text from the view model ends the series, restores the controls and
                // shows that text.
                string text = mainViewModel.CheckContinuousCollect();
                if (!string.IsNullOrEmpty(text))
                {
                    mainViewModel.IsContinuousCollect = false;
                    EnableChangeControl(true);
                    FormShowHelper.ShowMessage(text);
                    return;
                }

                if (isWait)
                {
                    // The pause is in whole seconds; for example CompletedWaitSeconds of 5 waits
                    // 5000 ms before the next grab.
                    await Task.Delay(mainViewModel.ContinuousConfig.CompletedWaitSeconds * 1000);
                    // A stop during the pause ended the series and re-enabled the controls.
                    if (!mainViewModel.IsContinuousCollect)
                    {
                        return;
                    }
                }

                FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("开始采集"), Globalization.MultiLanguage.ToMultiLanguage("采集数据中..."));

                // CompletedCount, advanced after each finished run by AllCamera_GrabStopped, is
                // passed along with the save directory.
                await CamerasHelper.StartAllGrabAsync(E_GrabType.Grab, mainViewModel.ContinuousConfig.SaveDirectory, mainViewModel.ContinuousConfig.CompletedCount);
            }
            catch (Exception ex)
            {
                mainViewModel.IsContinuousCollect = false;
                EnableChangeControl(true);

                FormShowHelper.ShowErrorMessage(ex);
            }
        }
        /// <summary>
        /// 设定选中的相机
        /// </summary>
        private void SetSelectedSpecCamera()
        {
            // Applied to every image view, connected or not.
            foreach (var imageViewCtrl in _dicImageViews.Values)
            {
                imageViewCtrl.SetSelectedCameraType(true);
            }
        }
        /// <summary>
        /// 图像预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnPreview_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(true))
            {
                btnConnect_ItemClick(null, null);
                return;
            }
            // After the connection check passes, a failed preview-camera check just returns
            // without opening the connect dialog.
            if (!mainViewModel.CheckPreviewCameraConnect())
            {
                return;
            }

            try
            {
                // Set before EnableChangeControl(false) so the image preview panel stays enabled
                // and shows the live preview while the other controls are disabled.
                CamerasHelper.IsPreview = true;

                EnableChangeControl(false);

                FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("开始预览"), Globalization.MultiLanguage.ToMultiLanguage("采集数据中..."));

                mainViewModel.ClearChart(true);

                foreach (var imageViewCtrl in _dicImageViews.Values)
                {
                    // false puts every image view in the preview-camera mode, the opposite of
                    // SetSelectedSpecCamera.
                    imageViewCtrl.SetSelectedCameraType(false);
                }

                CamerasHelper.SetAllCameraPreviewPosition();

                // The loading form is closed by AllPreviewCamera_Started, and the controls come
                // back in AllPreviewCamera_Stopped after Stop is pressed.
                await CamerasHelper.StartAllPreviewCameraAsync();
            }
            catch (Exception ex)
            {
                EnableChangeControl(true);

                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// 黑校正
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnCorrectBlack_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(true))
            {
                btnConnect_ItemClick(null, null);
                return;
            }

            // Read before the confirmation so the same value decides the shutter step below.
            bool isExistsBlackCalibrationShutter = CamerasHelper.ExistsBlackCalibrationShutter;
            // The lens-cap confirmation is asked only when not every camera has a black
            // calibration shutter; anything but OK aborts before any state changes.
            if ((!CamerasHelper.AllBlackCalibrationShutter) && (FormShowHelper.ShowMessage(Globalization.MultiLanguage.ToMultiLanguage("请确认已盖上相机镜头盖后，继续进行黑校正操作"), "提示", MessageBoxButtons.OKCancel) != DialogResult.OK))
            {
                return;
            }
            try
            {
                CamerasHelper.IsPreview = false;

                EnableChangeControl(false);

                if (isExistsBlackCalibrationShutter)
                {
                    // Black calibration is the one grab that sets the shutter to false;
                    // AllCamera_GrabStopped sets it back to true once the black grab is saved.
                    CamerasHelper.SetBlackCalibrationShutter(false);
                }

                FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("开始黑校正"), Globalization.MultiLanguage.ToMultiLanguage("采集数据中..."));

                mainViewModel.ClearChart(false);

                SetSelectedSpecCamera();

                await CamerasHelper.StartAllGrabAsync(E_GrabType.BlackGrab);
            }
            catch (Exception ex)
            {
                EnableChangeControl(true);
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// 线白校正
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnWhiteLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(true))
            {
                btnConnect_ItemClick(null, null);
                return;
            }
            // The reflectance coefficient check runs before any white calibration; a returned text
            // aborts it.
            var text = ManagedSingleton<DataVerify>.Instance.CheckReflexCoefficient();
            if (!string.IsNullOrEmpty(text))
            {
                FormShowHelper.ShowMessage(text);
                return;
            }

            try
            {
                CamerasHelper.IsPreview = false;

                EnableChangeControl(false);

                if (CamerasHelper.ExistsBlackCalibrationShutter)
                {
                    CamerasHelper.SetBlackCalibrationShutter(true);
                }

                FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("开始线白校正"), Globalization.MultiLanguage.ToMultiLanguage("采集数据中..."));

                mainViewModel.ClearChart(false);

                SetSelectedSpecCamera();

                // A non-Grab type, so AllCamera_GrabStopped also saves calibration data and raises
                // Collection_White on the view model.
                await CamerasHelper.StartAllGrabAsync(E_GrabType.LineWhiteGrab);
            }
            catch (Exception ex)
            {
                EnableChangeControl(true);

                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// 面白校正
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnWhitePlane_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(true))
            {
                btnConnect_ItemClick(null, null);
                return;
            }
            var text = ManagedSingleton<DataVerify>.Instance.CheckReflexCoefficient();
            if (!string.IsNullOrEmpty(text))
            {
                FormShowHelper.ShowMessage(text);
                return;
            }

            try
            {
                CamerasHelper.IsPreview = false;

                EnableChangeControl(false);

                if (CamerasHelper.ExistsBlackCalibrationShutter)
                {
                    CamerasHelper.SetBlackCalibrationShutter(true);
                }

                FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("开始面白校正"), Globalization.MultiLanguage.ToMultiLanguage("采集数据中..."));

                mainViewModel.ClearChart(false);

                SetSelectedSpecCamera();

                // Same flow as line-white calibration, but with the WhiteGrab type.
                await CamerasHelper.StartAllGrabAsync(E_GrabType.WhiteGrab);
            }
            catch (Exception ex)
            {
                EnableChangeControl(true);

                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// 点白校正
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWhitePoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(true))
            {
                btnConnect_ItemClick(null, null);
                return;
            }
            var text = ManagedSingleton<DataVerify>.Instance.CheckReflexCoefficient();
            if (!string.IsNullOrEmpty(text))
            {
                FormShowHelper.ShowMessage(text);
                return;
            }
            // Point calibration runs modally inside its own form, which receives the view model
            // and the connected camera services, so nothing is disabled here.
            PointCorrectForm form = new PointCorrectForm(mainViewModel, CamerasHelper.ConnectedCameraServices);
            form.ShowDialog();

            if (form.HasCollectPoint)
            {
                // Only views whose camera is still connected reload their image after points were
                // collected.
                foreach (var key in _dicImageViews)
                {
                    if (CamerasHelper.GetCameraService(key.Key).Connected)
                    {
                        key.Value.ReloadImage();
                    }
                }
            }
            // Reassigns the same handlers InitControl set; because these are plain assignments,
            // any handler assigned to these delegates in the meantime is replaced and grab
            // notifications reach this form again.
            CamerasHelper.AllCamera_GrabStarted = AllCamera_GrabStarted;
            CamerasHelper.AllCamera_GrabStopped = AllCamera_GrabStopped;
        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // IsPreview tells which mode was started last, so Stop ends either the preview or
                // the grab, never both.
                if (CamerasHelper.IsPreview)
                {
                    FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("停止预览"), Globalization.MultiLanguage.ToMultiLanguage("停止中..."));

                    await CamerasHelper.StopAllPreviewCameraAsync();
                }
                else
                {

                    FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("停止采集数据"), Globalization.MultiLanguage.ToMultiLanguage("停止中..."));

                    // Cleared first so a continuous series does not chain another run, and a
                    // pending pause in ContinusCollect returns when it ends.
                    mainViewModel.IsContinuousCollect = false;
                    // The stop call is made only when some open camera is grabbing; otherwise the
                    // loading form is closed and controls re-enabled here, since no grab is
                    // running to stop.
                    if (CamerasHelper.CameraServices.Exists(i => (i.Camera.IsOpen && (i.Camera?.IsGrab ?? false))))
                    {
                        await CamerasHelper.StopAllGrabAsync();
                    }
                    else
                    {
                        FormShowHelper.CloseLoadingForm();

                        EnableChangeControl(true);
                    }
                }
            }
            catch (Exception ex)
            {
                EnableChangeControl(true);

                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        #endregion
        #region 相机操作
        /// <summary>
        /// 连接相机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void btnConnect_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The form passes CameraServiceChange to the connect dialog, which reports each camera
            // service change through it.
            FormShowHelper.ShowDialog(new ConnectForm(CameraServiceChange), FormBorderStyle.FixedDialog);
        }

        private void chkSyncCameraParams_CheckedChanged(object sender, EventArgs e)
        {
            // The bar item's EditValue, not the sender, holds the check state; syncing parameters
            // to the cameras happens only when it is turned on and the connection check passes.
            mainViewModel.SyncCameraParamsEnabled = (bool)barSyncToCamera.EditValue;
            if (mainViewModel.SyncCameraParamsEnabled)
            {
                if (!mainViewModel.CheckCameraConnect(true))
                {
                    return;
                }

                mainViewModel.SyncToCameraConfig();
            }
        }

        private void dockManager1_PopupMenuShowing(object sender, DevExpress.XtraBars.Docking.PopupMenuShowingEventArgs e)
        {
            // Cancelling suppresses the dock manager's context menu, so panels cannot be closed or
            // rearranged from it.
            e.Cancel = true;
        }

        /// <summary>
        /// 相机切换
        /// </summary>
        private void SelectCamera()//不保存数据
        {
            cameraParamsCtrl1.SelectCamera(CamerasHelper.CameraServiceSelected);
            dispalyConfigCtrl1.SelectCamera(CamerasHelper.CameraServiceSelected);
            correctionCtrl1.SelectCamera(CamerasHelper.CameraServiceSelected);
            lensSetupCtrl1.SelectCamera(CamerasHelper.CameraServiceSelected);

            spectralChartCtrl1.Init();
        }

        /// <summary>
        /// 初始化单选按钮组
        /// </summary>
        private void InitCameraRdoCtrl()
        {
            // Rebuilt from scratch each time; with no camera services the list stays empty.
            rcboCameras.Items.Clear();
            if (CamerasHelper.CameraServices.Count > 0)
            {
                rcboCameras.Items.BeginUpdate();
                // Each item stores the camera's InstrumentSN as its value and shows its Caption;
                // barCameras_EditValueChanged and CameraServiceChange look items up by that serial
                // number.
                var listItemArr = CamerasHelper.CameraServices.Select(i => new ListItem(i.CameraInfo.InstrumentSN, i.Caption)).ToArray();
                rcboCameras.Items.AddRange(listItemArr);
                rcboCameras.Items.EndUpdate();

            }
        }

        private void barCameras_EditValueChanged(object sender, EventArgs e)
        {
            // Skips changes made by CameraServiceChange, which selects the camera itself.
            if (barCamerasChangeCancel)
            {
                return;
            }
            if (barCameras.EditValue is ListItem listItem)
            {
                // The item value is the serial number set in InitCameraRdoCtrl.
                CamerasHelper.SetSelectedCamera((string)listItem.Value);

                SelectCamera();
            }
        }

        private void ConnectedStatusChange()
        {
            var connectedCount = CamerasHelper.ConnectedCameraServices.Count;
            // For example, 2 connected cameras give the translated "已连接{0}台相机" text with 2 filled
            // in; 0 shows the "not connected" text.
            btnConnect.Caption = connectedCount > 0 ? string.Format(Globalization.MultiLanguage.ToMultiLanguage("已连接{0}台相机"), connectedCount) : Globalization.MultiLanguage.ToMultiLanguage("未连接相机");
        }

        /// <summary>
        /// 相机连接状态发生改变
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cameraService"></param>
        private void CameraServiceChange(E_ServiceChangeType type, CameraService cameraService)
        {
            // All work runs in this local function, passed to Invoke below, so it touches controls
            // on the UI thread.
            void action()
            {
                ConnectedStatusChange();
                //单选按钮数据绑定
                InitCameraRdoCtrl();
                // Runs before the connect or disconnect branch, so both branches see the rebuilt
                // combo items and data handlers.
                CamerasHelper.InitCamaraDataHandlers();
                if (type == E_ServiceChangeType.Connected)
                {
                    // Only the first camera to connect becomes selected; later connections leave
                    // the current selection alone.
                    if (CamerasHelper.CameraServiceSelected == null)
                    {
                        CamerasHelper.CameraServiceSelected = cameraService;

                        barCamerasChangeCancel = true;
                        // Sets the combo to the item with the new camera's serial number, with the
                        // flag suppressing the change handler so SelectCamera runs once.
                        barCameras.EditValue = rcboCameras.Items.Cast<ListItem>().FirstOrDefault(i => object.Equals(i.Value, cameraService.CameraInfo.InstrumentSN));
                        barCamerasChangeCancel = false;

                        SelectCamera();
                    }

                    // Parameter sync stays available only while the view model allows it;
                    // otherwise the check is cleared both on the bar item and in the view model.
                    barSyncToCamera.Enabled = mainViewModel.CanSyncCameraParams();
                    if (!barSyncToCamera.Enabled)
                    {
                        barSyncToCamera.EditValue = false;
                        mainViewModel.SyncCameraParamsEnabled = false;
                    }

                    //绑定影像
                    mainViewModel.RefreshTableRowsColumns(true, cameraService, tableLayoutPanel1, _dicImageViews);

                    mainViewModel.AddPropertyChangedHandler(cameraService);
                }
                else if (type == E_ServiceChangeType.DisConnected)
                {
                    if (CamerasHelper.CameraServiceSelected == cameraService)
                    {
                        // When the selected camera disconnects, the first remaining service
                        // becomes selected, or none if the list is empty.
                        CamerasHelper.CameraServiceSelected = CamerasHelper.CameraServices.Count > 0 ? CamerasHelper.CameraServices[0] : null;

                        barCamerasChangeCancel = true;
                        barCameras.EditValue = CamerasHelper.CameraServiceSelected == null ? null : rcboCameras.Items.Cast<ListItem>().FirstOrDefault(i => object.Equals(i.Value, CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN));
                        barCamerasChangeCancel = false;

                        SelectCamera();
                    }

                    //解绑影像
                    mainViewModel.RefreshTableRowsColumns(false, cameraService, tableLayoutPanel1, _dicImageViews);
                }
                else
                {
                    // Any change type other than Connected or DisConnected raises AutoBlack on the
                    // view model and refreshes the docked controls if it concerns the selected
                    // camera.
                    mainViewModel.PropertyChanged?.Invoke(E_PropertyType.AutoBlack, cameraService);
                    if (CamerasHelper.CameraServiceSelected == cameraService)
                    {
                        SelectCamera();
                    }
                }

                // Gives each image view a preview camera in order and wraps to the first once they
                // run out; for example 3 views and 2 preview cameras get indices 0, 1 and 0, while
                // with none no view is initialised.
                int previewIndex = 0;
                foreach (var imageViewCtrl in _dicImageViews.Values)
                {
                    int index;
                    if (CamerasHelper.PreviewCameraServices.Count <= previewIndex)
                    {
                        index = 0;
                    }
                    else
                    {
                        index = previewIndex;
                        previewIndex++;
                    }

                    if (CamerasHelper.PreviewCameraServices.Count > index)
                    {
                        imageViewCtrl.InitPreviewCamerasControls(CamerasHelper.PreviewCameraServices[index]);
                    }
                }
            }

            Invoke(new Action(action));
        }

        private void AllCamera_GrabStarted()
        {
            // For AutoBlack grabs the loading form is left as it is.
            if (CamerasHelper.CurrentGrabType == E_GrabType.AutoBlack)
            {
                return;
            }
            FormShowHelper.CloseLoadingForm();
        }

        private void AllPreviewCamera_Started()
        {
            FormShowHelper.CloseLoadingForm();
        }

        private void AllPreviewCamera_Stopped()
        {
            FormShowHelper.CloseLoadingForm();

            EnableChangeControl(true);
        }

        /// <summary>
        /// 图像采集完成
        /// </summary>
        private void AllCamera_GrabStopped()
        {
            // Closes the loading form for every grab type, including AutoBlack, before the
            // AutoBlack early return.
            FormShowHelper.CloseLoadingForm();
            if (CamerasHelper.CurrentGrabType == E_GrabType.AutoBlack)
            {
                return;
            }

            Thread.Sleep(1000);//停止后,会收到最后一次采集的数据

            Console.WriteLine("触发MainForm页面下的AllCamera_GrabStopped方法");

            // If saving has ended and any camera has no Spe data, nothing is saved and the controls
            // are re-enabled. Spe is set only when a camera's save ends, which can take longer than
            // the second above; the block below then waits for it.
            if (CamerasHelper.GetAllCompleted() && CamerasHelper.CameraServices.Exists(i => (i.DataHandler.Spe == null)))
            {
                EnableChangeControl(true);
                return;
            }

            // Queued to the UI thread: it waits for raw data saving, saves calibration data when
            // needed, then either chains the next continuous run or re-enables the controls.
            this.BeginInvoke(new Action(() =>
            {
                if (!(CamerasHelper.GetAllCompleted()))
                {
                    // Count of items still waiting to be saved when the wait starts; progress is
                    // measured against it.
                    int num = CamerasHelper.GetAllWaitSaveCount();
                    using (LoadingForm form = new LoadingForm(Globalization.MultiLanguage.ToMultiLanguage("原始数据保存"), Globalization.MultiLanguage.ToMultiLanguage("正在保存原始数据,请稍等...")))
                    {
                        form.OnDoWork += (DoWorkEventArgs eArgs) =>
                        {
                            int num2 = num;
                            do
                            {
                                // Progress is the saved share of the starting count; for example
                                // num 4 and num2 1 gives (1 - 1/4) * 100 = 75.
                                form.MyWork.ReportProgress((int)Math.Floor((1f - ((float)num2 * 1f / (float)num)) * 100f));
                                Thread.Sleep(10);
                                num2 = CamerasHelper.GetAllWaitSaveCount();
                            } while (num2 > 0 || !(CamerasHelper.GetAllCompleted()));

                            form.MyWork.ReportProgress(100);
                        };

                        form.ShowDialog();
                    }
                }

                int allGrabCount = CamerasHelper.GetAllGrabCount();
                // Calibration data is saved only after a calibration grab that captured at least
                // one frame, never after a normal Grab.
                if (CamerasHelper.CurrentGrabType != E_GrabType.Grab && allGrabCount > 0)
                {
                    if (CamerasHelper.CurrentGrabType == E_GrabType.BlackGrab && CamerasHelper.ExistsBlackCalibrationShutter)
                    {
                        // Sets back to true the shutter that black calibration set to false before
                        // grabbing.
                        CamerasHelper.SetBlackCalibrationShutter(true);
                    }

                    using (LoadingForm form = new LoadingForm(Globalization.MultiLanguage.ToMultiLanguage("校准数据保存"), Globalization.MultiLanguage.ToMultiLanguage("正在保存校正数据,请稍等...")))
                    {
                        bool black = CamerasHelper.CurrentGrabType == E_GrabType.BlackGrab;
                        form.OnDoWork += (DoWorkEventArgs eArgs) =>
                        {
                            // Runs on the loading form's worker and blocks on the async save, so
                            // the dialog stays open until saving ends.
                            CamerasHelper.SaveAllCalibrationDataAsync(black).GetAwaiter().GetResult();
                        };

                        form.ShowDialog();

                        // Raised after the dialog closes, passing no camera, so listeners reload
                        // the black or white calibration result.
                        mainViewModel.PropertyChanged?.Invoke(black ? E_PropertyType.Collection_Black : E_PropertyType.Collection_White, null);
                    }
                }

                int collectedTimes = 1;
                if (mainViewModel.IsContinuousCollect)
                {
                    // The count goes up before the next run starts, so ContinusCollect passes the
                    // new value into the next grab and the status bar shows it.
                    mainViewModel.ContinuousConfig.CompletedCount++;
                    collectedTimes = mainViewModel.ContinuousConfig.CompletedCount;
                    ContinusCollect(true);
                }
                else
                {
                    EnableChangeControl(true);
                }

                barCollectedTimes.Caption = string.Format(Globalization.MultiLanguage.ToMultiLanguage("已采集:{0}次"), collectedTimes);
            }));

            // Uses the selected camera's display setting; the correction data check runs only for
            // the Extract display type or the Band spectral display type.
            DisplaySetting currentDisplaySetting = CamerasHelper.CameraServiceSelected.DisplaySetting;
            if (currentDisplaySetting.DisplayType == E_DisplayType.Extract || currentDisplaySetting.SpecDisplayType == E_SpecDisplayType.Band)
            {
                Invoke(new Action(() =>
                {
                    ManagedSingleton<DataVerify>.Instance.CheckCorrectionData();

                }));
            }
        }
        #endregion

        #region 内部事件

        private void EnableChangeControl(bool isEnabled)
        {
            // Does nothing before the window handle exists, since Invoke needs it; once it exists,
            // callers on any thread reach the controls through Invoke.
            if (IsHandleCreated)
            {
                Invoke(new Action(() =>
                {
                    //相机控制按钮
                    dockCameraParams.Enabled = isEnabled;
                    dockCorrection.Enabled = isEnabled;
                    dockDisplay.Enabled = isEnabled;
                    // While previewing, the image preview panel keeps its state so the live image
                    // stays usable.
                    if (!CamerasHelper.IsPreview)
                    {
                        dockMain.Enabled = isEnabled;
                    }
                    dockSpectralChart.Enabled = isEnabled;

                    // Stop is the reverse of every other control: enabled exactly while the rest
                    // are disabled.
                    btn_AutoExposure.Enabled = isEnabled;
                    //相机控制按钮-采集
                    btnCollect.Enabled = isEnabled;
                    //相机控制按钮-停止
                    btnStop.Enabled = !isEnabled;
                    //相机控制按钮-预览
                    btnPreview.Enabled = isEnabled;
                    //相机控制按钮-白校正
                    btnCorrectWhite.Enabled = isEnabled;
                    //相机控制按钮-黑校正
                    btnCorrectBlack.Enabled = isEnabled;

                    btnSave.Enabled = isEnabled;

                    //菜单
                    barFile.Enabled = isEnabled;
                    barView.Enabled = isEnabled;
                    barHelp.Enabled = isEnabled;
                    barSetting.Enabled = isEnabled;

                    //设备连接
                    btnConnect.Enabled = isEnabled;
                    barCameras.Enabled = isEnabled;
                    // Parameter sync needs both the enabled state and the view model's permission.
                    barSyncToCamera.Enabled = isEnabled && mainViewModel.CanSyncCameraParams();
                }));
            }
        }

        private void btn_AutoExposure_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!mainViewModel.CheckCameraConnect(true))
            {
                // PerformClick raises btnConnect's ItemClick, which opens the connect dialog.
                btnConnect.PerformClick();
                return;
            }

            EnableChangeControl(false);
            // EnableChangeControl(false) turns Stop on, but automatic exposure cannot be stopped,
            // so it is turned off again.
            btnStop.Enabled = false;

            try
            {
                FormShowHelper.ShowLoadingForm(this, Globalization.MultiLanguage.ToMultiLanguage("正在计算曝光时间"), Globalization.MultiLanguage.ToMultiLanguage("采集数据中..."), 60);

                // Runs synchronously on the UI thread; the loading form stays until this call
                // returns.
                CamerasHelper.AutoExposure();

                // Only the camera parameters panel is refreshed, to show the new exposure of the
                // selected camera.
                cameraParamsCtrl1.SelectCamera(CamerasHelper.CameraServiceSelected);

                EnableChangeControl(true);
                FormShowHelper.ShowMessage("计算完成");
            }
            catch (Exception ex)
            {
                EnableChangeControl(true);

                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        private void btn_ThemeSetting_ItemClick(object sender, ItemClickEventArgs e)
        {
            FormShowHelper.ShowDialog(new ThemeSetting(), FormBorderStyle.FixedDialog);
        }
        #endregion

        private void barCheckItem_Chinese_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The two language items are kept mutually exclusive by hand; each click sets both.
            barCheckItem_Chinese.Checked = true;
            barCheckItem_English.Checked = false;
            SwitchLanguage(2052);
        }

        private void barCheckItem_English_ItemClick(object sender, ItemClickEventArgs e)
        {
            barCheckItem_English.Checked = true;
            barCheckItem_Chinese.Checked = false;
            SwitchLanguage(1033);
        }
        private void SwitchLanguage(int language)
        {
            // The new language is saved every time, but the restart prompt appears only when it
            // differs from the stored one.
            bool flag = GlobalSettings.UserInfo.Language != language;
            GlobalSettings.UserInfo.Language = language;
            FileInfoHelper.SaveUserInfo(GlobalSettings.UserInfo);
            if (flag && FormShowHelper.ShowMessage(Globalization.MultiLanguage.ToMultiLanguage("切换语言需要重启后生效，是否立即重启?"), "提示", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                RestartApplication();
            }
        }
        /// <summary>
        /// Starts a new instance and then kills the current process at once, so FormClosing does
        /// not run and its config and layout saving is skipped.
        /// </summary>
        protected void RestartApplication()
        {
            Process.Start(Application.ExecutablePath);
            Process.GetCurrentProcess().Kill();

        }
    }
}
