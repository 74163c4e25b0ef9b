/*
 * Acts as the main window's view model for a multi-camera setup. It lays out one image view per
 * camera in a table grid, and passes notifications from the cameras and from DataVerify through
 * the single PropertyChanged delegate. It also applies settings to the selected camera. Most
 * setters change CamerasHelper.CameraServiceSelected first and touch the other cameras only after
 * that succeeds, and only when CanSyncCameraParams allows it and SyncCameraParamsEnabled is set.
 * SyncToCameraConfig copies the selected camera's whole configuration to the others and then
 * waits, behind a loading form, for any recalculation it triggers. CheckContinuousCollect tells a
 * continuous acquisition run when to stop, using ContinuousConfig, which must be assigned before
 * it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Cameras;
using Cameras.Parms;
using SelneLix.UserControls;
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using BrireToCamModel;
using Globalization;
using PanTilt.Utils;
using Tools;

namespace SelneLix.ViewModels
{
    /// <summary>
    /// Holds only the notification delegate, the sync flag and the continuous-acquisition settings;
    /// all camera state is read from and written to the static CamerasHelper.
    /// </summary>
    public class MainViewModel
    {
        /// <summary>
        /// A plain delegate field rather than an event, so assigning it replaces any earlier
        /// subscriber instead of adding one. Every notification from this class, from DataVerify
        /// and from camera services hooked up by AddPropertyChangedHandler goes through it as an
        /// E_PropertyType plus a payload object.
        /// </summary>
        public PropertyChangedHandler PropertyChanged;
        public MainViewModel()
        {
            // PropertyChanged is still null when this constructor runs, so DataVerify receives
            // a forwarder that reads the handler at the time of each notification.
            ManagedSingleton<DataVerify>.Instance.Init((type, obj) => PropertyChanged?.Invoke(type, obj));
        }

        /// <summary>
        /// 参数设置是否同步
        /// </summary>
        public bool SyncCameraParamsEnabled { get; set; }

        /// <summary>
        /// 是否连续采集
        /// </summary>
        public bool IsContinuousCollect { get; set; } = false;

        /// <summary>
        /// 连续采集配置
        /// </summary>
        public ContinuousSetting ContinuousConfig { get; set; }

        /// <summary>
        /// 检查相机是否已连接
        /// </summary>
        public bool CheckCameraConnect(bool isShowTip = true)
        {
            // The isShowTip argument is not read here; the message box is shown whenever no camera
            // is connected.
            if (!CamerasHelper.ExistsCameraConnected)
            {
                FormShowHelper.ShowMessage("请先连接相机".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查预览相机是否已连接
        /// </summary>
        public bool CheckPreviewCameraConnect()
        {
            // Same pattern as CheckCameraConnect, but tests the preview camera flag, so callers
            // can require a preview camera independently of the acquisition cameras.
            if (!CamerasHelper.ExistsPreviewCameraConnected)
            {
                FormShowHelper.ShowMessage("未找到预览相机".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 刷新显示界面
        /// </summary>
        public void RefreshTableRowsColumns(bool isAdd, CameraService cameraService, TableLayoutPanel tablePanel,
            Dictionary<string, ImageViewCtrl> dicImageViews, E_ImageViewType ctrlType = E_ImageViewType.Camera)
        {
            // Removing from an empty set has nothing to lay out, so the grid is left untouched.
            if (dicImageViews.Count == 0 && !isAdd)
            {
                return;
            }
            // count is the number of views the grid will hold after this call: one more than now
            // when adding, and one fewer when removing a camera that is present. A removal for an
            // unknown serial keeps the count and simply rebuilds the same layout.
            var count = dicImageViews.Count;
            if (isAdd)
            {
                count++;
            }
            else
            {
                if (dicImageViews.ContainsKey(cameraService.CameraInfo.InstrumentSN))
                {
                    // The removed view is disposed and dropped from the dictionary before the grid
                    // is rebuilt, so it can never be re-added by the loop below.
                    dicImageViews[cameraService.CameraInfo.InstrumentSN].MyDispose(true);
                    dicImageViews.Remove(cameraService.CameraInfo.InstrumentSN);
                    count--;
                    PropertyChanged?.Invoke(E_PropertyType.ClearPanel, null);
                }
            }
            // Controls.Clear detaches the remaining views without disposing them, which lets the
            // loop put the same ImageViewCtrl instances back into new cells.
            tablePanel.Controls.Clear();
            // rows and cols come back for the new count, and the loop fills cells row by row. For
            // example, if 5 views give 2 rows and 3 columns, the last cell of the second row stays
            // empty because of the Controls.Count check.
            CommonEx.GetOptimalRowsColumns(count, out var rows, out var cols);
            // 设置列数和行数
            tablePanel.ColumnCount = cols;
            tablePanel.RowCount = rows;

            tablePanel.SuspendLayout();

            string addSerial = "";
            int addIndex = 0;
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    // This guard stops placing controls once count views are in the grid, so
                    // surplus cells stay empty when rows times cols exceeds count.
                    if (tablePanel.Controls.Count < count)
                    {
                        // Existing views are placed first, in the order the dictionary's Keys
                        // enumerate them. Only when addIndex has passed all of them is a new view
                        // built for cameraService. Example: with 3 views and isAdd, count is 4;
                        // cells 0 to 2 reuse the stored views, and at addIndex 3 the check 3 >= 3
                        // creates the fourth view.
                        if (addIndex >= dicImageViews.Count)
                        {
                            var imageViewCtrl = new ImageViewCtrl(cameraService, ctrlType) { Dock = DockStyle.Fill };
                            imageViewCtrl.MainViewModel = this;
                            addSerial = cameraService.CameraInfo.InstrumentSN;
                            // Adding the new view to the dictionary raises its Count, so this
                            // branch runs at most once per call. The method requires that
                            // cameraService's serial is not already a key, otherwise Add throws.
                            dicImageViews.Add(addSerial, imageViewCtrl);
                            tablePanel.Controls.Add(imageViewCtrl, col, row);
                        }
                        else
                        {
                            // Keys.ToArray() is rebuilt on every cell; addIndex maps the running
                            // cell position to the stored view at that position.
                            addSerial = dicImageViews.Keys.ToArray()[addIndex];
                            tablePanel.Controls.Add(dicImageViews[addSerial], col, row);
                        }
                        addIndex++;
                    }
                }
            }

            // 更新列样式
            SetColumnStyles(tablePanel);
            // Styles are rebuilt after ColumnCount and RowCount are set, because each helper reads
            // those counts to decide how many equal styles to create.
            SetRowStyles(tablePanel);

            tablePanel.ResumeLayout();
            // ResumeLayout pairs with the SuspendLayout above; PerformLayout then forces the new
            // cell sizes to be applied at once.
            tablePanel.PerformLayout();
        }

        /// <summary>
        /// 设置tablePanel的列样式
        /// </summary>
        private void SetColumnStyles(TableLayoutPanel tablePanel)
        {
            tablePanel.ColumnStyles.Clear();
            int cols = tablePanel.ColumnCount;
            // Every column gets an equal percentage share; with 3 columns each is 100/3, about
            // 33.33 percent. With zero columns the loop adds no style.
            double pct = 100.0 / cols;

            for (int c = 0; c < cols; c++)
            {
                var style = new ColumnStyle(SizeType.Percent, (float)pct);
                tablePanel.ColumnStyles.Add(style);
            }
        }

        /// <summary>
        /// 设置tablePanel的行样式
        /// </summary>
        private void SetRowStyles(TableLayoutPanel tablePanel)
        {
            tablePanel.RowStyles.Clear();
            int rows = tablePanel.RowCount;
            // Mirrors SetColumnStyles for rows; with 2 rows each row is given 50 percent.
            double pct = 100.0 / rows;

            for (int r = 0; r < rows; r++)
            {
                var style = new RowStyle(SizeType.Percent, (float)pct);
                tablePanel.RowStyles.Add(style);
            }
        }

        /// <summary>
        /// 清除预览/显示图片
        /// </summary>
        public void ClearChart(bool isPreview = false) {
            // The payload tells subscribers whether the preview image or the main display is to be
            // cleared.
            PropertyChanged?.Invoke(E_PropertyType.ClearChart, isPreview);
        }

        /// <summary>
        /// 添加相机事件监听
        /// </summary>
        public void AddPropertyChangedHandler(CameraService cameraService)
        {
            // Assigning with = replaces any handler the camera service already had. The lambda
            // reads this.PropertyChanged at each call, so a subscriber attached later still
            // receives that camera's notifications.
            cameraService.PropertyChanged = (type, obj) => {
                PropertyChanged?.Invoke(type, obj);
            };
        }

        /// <summary>
        /// 设置像素格式
        /// </summary>
        public void SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // The selected camera is changed first; if it reports failure, nothing is sent to the
            // other cameras.
            var result = proxy.Camera.SetPixelFormat(pixelFormat);
            if (!result) {
                return;
            }
            // Propagation needs both conditions: at least two cameras all of one display model,
            // and the user's sync switch. Only other connected cameras are updated, and their
            // return values are ignored, so one of them failing does not stop the rest.
            if (CanSyncCameraParams() && SyncCameraParamsEnabled) {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy && item.Connected)
                    {
                        item.Camera.SetPixelFormat(pixelFormat);
                    }
                }
            }
        }

        /// <summary>
        /// 设置光谱方向合并
        /// </summary>
        public void SetSpectralBinning(EnumBinning binning)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SetPixelFormat, applied to band (spectral) binning.
            var result = proxy.Camera.SetBandBinning(binning);
            if (!result)
            {
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy && item.Connected)
                    {
                        item.Camera.SetBandBinning(binning);
                    }
                }
            }
        }

        /// <summary>
        /// 设置空间方向合并
        /// </summary>
        public void SetSpaceBinning(EnumBinning binning)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SetPixelFormat, applied to sample (spatial) binning.
            var result = proxy.Camera.SetSampleBinning(binning);
            if (!result)
            {
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy && item.Connected)
                    {
                        item.Camera.SetSampleBinning(binning);
                    }
                }
            }
        }

        /// <summary>
        /// 设置帧率
        /// </summary>
        public void SetAcquisitionFrameRate(float framerate)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SetPixelFormat; the same frame rate value is sent unchanged to every
            // synced camera.
            var result = proxy.Camera.SetAcquisitionFrameRate(framerate);
            if (!result)
            {
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy && item.Connected)
                    {
                        item.Camera.SetAcquisitionFrameRate(framerate);
                    }
                }
            }
        }

        /// <summary>
        /// 设置曝光
        /// </summary>
        public void SetExposureTime(float exposure)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SetPixelFormat for exposure time.
            var result = proxy.Camera.SetExposureTime(exposure);
            if (!result)
            {
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy && item.Connected)
                    {
                        item.Camera.SetExposureTime(exposure);
                    }
                }
            }
        }

        /// <summary>
        /// 设置增益
        /// </summary>
        public void SetGain(float gain)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SetPixelFormat for gain.
            var result = proxy.Camera.SetGain(gain);
            if (!result)
            {
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy && item.Connected)
                    {
                        item.Camera.SetGain(gain);
                    }
                }
            }
        }

        /// <summary>
        /// 设置光谱区ROI
        /// </summary>
        public void SetROI(BandZone roi)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // A disconnected selected camera stops the call with a message before any ROI is sent.
            if (!proxy.Connected)
            {
                FormShowHelper.ShowMessage("相机已断开".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            var result = proxy.Camera.SetBandROI(roi);
            if (!result)
            {
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy && item.Connected)
                    {
                        item.Camera.SetBandROI(roi);
                    }
                }
            }
        }

        /// <summary>
        /// 设置白校正方式
        /// </summary>
        public void SetWhiteCorrectionType(E_WhiteCorrectType type)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // This writes only to the camera service's correction settings and does not call the
            // device, so there is no failure to check. Synced cameras are updated whether
            // connected or not.
            proxy.CorrectSetting.WhiteCorrectType = type;
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.CorrectSetting.WhiteCorrectType = type;
                    }
                }
            }
        }

        /// <summary>
        /// 设置暗电流扣除
        /// </summary>
        public void SetDeductDarkcurrent(bool enabled)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same pattern as SetWhiteCorrectionType: a settings-only change copied to every other
            // camera when syncing is on.
            proxy.CorrectSetting.DeductDarkcurrent = enabled;
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.CorrectSetting.DeductDarkcurrent = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// 设置透镜校正
        /// </summary>
        public void SetLensCorrect(bool enabled)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same settings-only pattern for the lens correction flag.
            proxy.CorrectSetting.IsLensCorrect = enabled;
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.CorrectSetting.IsLensCorrect = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// 设置相机返回数据类型
        /// </summary>
        public void SetDisplayType(E_DisplayType type)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same settings-only pattern for the display data type.
            proxy.DisplaySetting.DisplayType = type;
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.DisplaySetting.DisplayType = type;
                    }
                }
            }
        }

        /// <summary>
        /// 激光自动对焦
        /// </summary>
        public void SendLaserAutofocus()
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // A failure on the selected lens shows a message and skips the other cameras. When
            // syncing, the other lenses are sent the same command without checking their
            // connection or their result.
            if (!proxy.LensHelper.SetLaserAutofocus())
            {
                FormShowHelper.ShowMessage("自动对焦失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLaserAutofocus();
                    }
                }
            }
        }

        /// <summary>
        /// 透镜聚焦
        /// </summary>
        public void SetLensFocusIncrease(short value)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SendLaserAutofocus, stepping focus by value; the same step is sent to
            // each synced lens.
            if (!proxy.LensHelper.SetLensFocusIncrease(value))
            {
                FormShowHelper.ShowMessage("调整焦距失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLensFocusIncrease(value);
                    }
                }
            }
        }

        /// <summary>
        /// 透镜最远聚焦
        /// </summary>
        public void SetLensFocusMax()
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SendLaserAutofocus, driving focus to its maximum.
            if (!proxy.LensHelper.SetLensFocusMax())
            {
                FormShowHelper.ShowMessage("调整焦距失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLensFocusMax();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as SetLensFocusIncrease, stepping focus in the other direction by value.
        /// </summary>
        public void SetLensFocusReduction(short value)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            if (!proxy.LensHelper.SetLensFocusReduction(value))
            {
                FormShowHelper.ShowMessage("调整焦距失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLensFocusReduction(value);
                    }
                }
            }
        }

        /// <summary>
        /// 透镜最近聚焦
        /// </summary>
        public void SetLensFocusMin()
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SetLensFocusMax, driving focus to its minimum.
            if (!proxy.LensHelper.SetLensFocusMin())
            {
                FormShowHelper.ShowMessage("调整焦距失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLensFocusMin();
                    }
                }
            }
        }

        /// <summary>
        /// 透镜调整光圈
        /// </summary>
        public void SetLensApertureIncrease(byte value)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as the focus commands, but for aperture; value is a byte step.
            if (!proxy.LensHelper.SetLensApertureIncrease(value))
            {
                FormShowHelper.ShowMessage("调整光圈失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLensApertureIncrease(value);
                    }
                }
            }
        }

        /// <summary>
        /// 透镜调整光圈
        /// </summary>
        public void SetLensApertureReduction(byte value)
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as SetLensApertureIncrease in the opposite direction.
            if (!proxy.LensHelper.SetLensApertureReduction(value))
            {
                FormShowHelper.ShowMessage("调整光圈失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLensApertureReduction(value);
                    }
                }
            }
        }

        /// <summary>
        /// 透镜调整光圈
        /// </summary>
        public void SetLensApertureMax()
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Same flow as the other aperture commands, driving the aperture to its maximum.
            if (!proxy.LensHelper.SetLensApertureMax())
            {
                FormShowHelper.ShowMessage("调整光圈失败".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (CanSyncCameraParams() && SyncCameraParamsEnabled)
            {
                foreach (var item in CamerasHelper.CameraServices)
                {
                    if (item != proxy)
                    {
                        item.LensHelper.SetLensApertureMax();
                    }
                }
            }
        }

        /// <summary>
        /// 获取激光距离
        /// </summary>
        public float GetLaserDistance()
        {
            var proxy = CamerasHelper.CameraServiceSelected;
            // Reads only from the selected camera's lens helper and does no connection check.
            return proxy.LensHelper.GetLaserDistance();
        }

        /// <summary>
        /// 根据设置定标计算
        /// </summary>
        /// <param name="instruments">需要重新计算的相机序列号</param>
        public void CalculateAllChannels(string[] instruments)
        {
            // Progress is cleared first so that a value of 100 left over from an earlier run does
            // not end the wait below at once.
            CamerasHelper.ClearAllProgress();
            FormShowHelper.ShowLoadingForm("计算预览图片".ToMultiLanguage(), "正在计算数据,请稍等...".ToMultiLanguage());
            // Raising ShowColdBalanceResult with the serials is what lets subscribers start the
            // recalculation; this method itself only waits for the progress.
            PropertyChanged?.Invoke(E_PropertyType.ShowColdBalanceResult, instruments);
            var progress = CamerasHelper.GetSelectedProgress(instruments);
            int count = 0;
            // The loop blocks the calling thread, polling every 10 ms. count adds up the sleep
            // time in milliseconds, so the wait gives up after at least 600000 ms (about 10
            // minutes) even if progress never reaches 100.
            while (progress < 100 && count < 600000) {
                progress = CamerasHelper.GetSelectedProgress(instruments);
                System.Threading.Thread.Sleep(10);
                count += 10;
            }
            FormShowHelper.CloseLoadingForm();
        }

        /// <summary>
        /// 是否可以进行参数同步的条件
        /// </summary>
        public bool CanSyncCameraParams()
        {
            // Fewer than two cameras leaves nothing to sync to.
            if (CamerasHelper.CameraServices.Count < 2) {
                return false;
            }
            var model = CamerasHelper.CameraServices[0].CameraInfo.DisplayModel;
            // The first camera's model is the reference; any camera with a different DisplayModel
            // blocks syncing. For example, models A, A, B give false, and A, A, A give true.
            return !CamerasHelper.CameraServices.Exists(i => i.CameraInfo.DisplayModel != model);
        }

        /// <summary>
        /// 同步参数设置
        /// </summary>
        public void SyncToCameraConfig()
        {
            if (!CanSyncCameraParams())
            {
                return;
            }
            // Collects the serials of cameras whose display result must be recalculated after the
            // copy.
            List<string> instruments = new List<string>();
            foreach (var item in CamerasHelper.CameraServices)
            {
                if (item != CamerasHelper.CameraServiceSelected)
                {
                    // This comparison has to run before DisplaySetting is overwritten below, or it
                    // would always find the settings equal. Only cameras that already hold data
                    // (Spe not null) are queued.
                    if (item.DataHandler.Spe != null 
                        && !item.DisplaySetting.EqualValue(CamerasHelper.CameraServiceSelected.DisplaySetting)) {
                        instruments.Add(item.CameraInfo.InstrumentSN);
                    }
                    // Deep clones give each camera its own settings objects, so a later edit on
                    // one camera does not change another.
                    item.CameraParamsSetting = CamerasHelper.CameraServiceSelected.CameraParamsSetting.DeepClone();
                    item.CorrectSetting = CamerasHelper.CameraServiceSelected.CorrectSetting.DeepClone();
                    item.DisplaySetting = CamerasHelper.CameraServiceSelected.DisplaySetting.DeepClone();
                    // The clone carried the selected camera's identity fields, so each camera's
                    // own serial, model and device code are written back before the settings are
                    // applied.
                    item.CameraParamsSetting.InstrumentSN = item.CameraInfo.InstrumentSN;
                    item.CameraParamsSetting.DisplayModel = item.CameraInfo.DisplayModel;
                    item.CameraParamsSetting.DeviceCode = item.CameraInfo.DeviceCode;
                    // Calls SetAllCameraParams, GetAllCameraParams and SaveConfig in that order
                    // for each camera.
                    item.SetAllCameraParams();
                    item.GetAllCameraParams();
                    item.SaveConfig();
                }
            }
            if (instruments.Count > 0)
            {
                // Recalculation and its blocking wait happen only when at least one camera needs
                // it, and before the completion message is shown.
                CalculateAllChannels(instruments.ToArray());
            }
            FormShowHelper.ShowMessage("同步完成".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
        }

        /// <summary>
        /// 检查连续采集
        /// </summary>
        public string CheckContinuousCollect()
        {
            // Disk space is checked before any limit, so even an unlimited run stops when the free
            // space is unknown (null) or smaller than one acquisition needs.
            long? availableSpace = DiskSpaceHelper.GetAvailableDiskSpace(ContinuousConfig.SaveDirectory);
            if (availableSpace == null || availableSpace.Value < CamerasHelper.GetCollectOnceSpace())
            {
                return "磁盘空间不足，采集已停止".ToMultiLanguage();
            }
            // null means keep collecting; any string returned is the reason to stop.
            if (ContinuousConfig.UnlimitedTime && ContinuousConfig.UnlimitedNumber) {
                return null;
            }
            // Example: with CollectNumber 10, the run stops once CompletedCount reaches 10, and
            // the message reports the 10 acquisitions.
            if (!ContinuousConfig.UnlimitedNumber && ContinuousConfig.CompletedCount >= ContinuousConfig.CollectNumber) {
                return string.Format("采集已完成，共采集{0}次".ToMultiLanguage(), ContinuousConfig.CompletedCount);
            }
            // A time-limited run stops once the current local time reaches ExpirationTime and
            // reports the same completion message as the count limit.
            if (!ContinuousConfig.UnlimitedTime && DateTime.Now >= ContinuousConfig.ExpirationTime) {
                return string.Format("采集已完成，共采集{0}次".ToMultiLanguage(), ContinuousConfig.CompletedCount);
            }
            return null;
        }
    }
}
