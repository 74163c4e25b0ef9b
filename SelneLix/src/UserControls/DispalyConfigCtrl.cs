/*
 * Lets the user edit the selected camera's display type and the wavelength and threshold for R, G,
 * B and grey, then asks the main view model to recompute images for cameras that hold captured
 * data. SelectCamera fills the fields from a camera's DisplaySetting while eventCancel is raised,
 * so the radio group's change handler ignores those programmatic writes. A display type change
 * goes to the view model at once. Channel and threshold values are written only on Apply, to the
 * selected camera plus the other cameras when parameter sync is allowed and switched on.
 * View-model notifications reload the fields on the UI thread.
 */
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using Globalization;
using PanTilt.Utils;
using SelneLix.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SelneLix.UserControls
{
    /// <summary>
    /// 显示设置：图像类型、RGB 与灰度的通道波长和阈值；修改后重新计算已采集数据的图像
    /// </summary>
    public partial class DispalyConfigCtrl : BaseUserControl, Interface.ICameraChange
    {
        /// <summary>
        /// 加载相机的设置时不响应控件事件
        /// </summary>
        private bool eventCancel;

        /// <summary>
        /// Must be assigned before the radio group or the Apply button is used, since both handlers
        /// and GetTargetServices call into it directly.
        /// </summary>
        private MainViewModel _mainViewModel;
        public MainViewModel MainViewModel
        {
            get { return _mainViewModel; }
            set
            {
                _mainViewModel = value;
                if (_mainViewModel != null)
                {
                    // 显示设置在别处被重置或通道随波长改变时刷新显示
                    _mainViewModel.PropertyChanged += PropertyChanged;
                }
            }
        }

        public DispalyConfigCtrl()
        {
            InitializeComponent();
            // Stays disabled until SelectCamera receives a camera that has a DisplaySetting.
            panelDisplay.Enabled = false;
        }

        /// <summary>
        /// 切换相机时，显示该相机的显示设置
        /// </summary>
        public void SelectCamera(CameraService cameraService)
        {
            // Raised so that setting EditValue below does not run rdoDisplayType_EditValueChanged
            // and push the loaded type back into the view model; it is lowered again at the end.
            eventCancel = true;
            DisplaySetting setting = cameraService?.DisplaySetting;
            if (setting == null)
            {
                // A null camera or a null setting clears every field and disables the panel.
                rdoDisplayType.EditValue = null;
                txtChannelR.Text = txtChannelG.Text = txtChannelB.Text = txtChannelGrey.Text = null;
                txtThresholdR.Text = txtThresholdG.Text = txtThresholdB.Text = txtThresholdGrey.Text = null;
                panelDisplay.Enabled = false;
            }
            else
            {
                rdoDisplayType.EditValue = (int)setting.DisplayType;
                // "0.##" keeps at most two decimals and drops trailing zeros, e.g. 550.126 shows
                // as 550.13 and 550 shows as 550.
                txtChannelR.Text = setting.ChannelR.ToString("0.##");
                txtChannelG.Text = setting.ChannelG.ToString("0.##");
                txtChannelB.Text = setting.ChannelB.ToString("0.##");
                txtChannelGrey.Text = setting.ChannelGrey.ToString("0.##");
                txtThresholdR.Text = setting.ThresholdR.ToString("0.##");
                txtThresholdG.Text = setting.ThresholdG.ToString("0.##");
                txtThresholdB.Text = setting.ThresholdB.ToString("0.##");
                txtThresholdGrey.Text = setting.ThresholdGrey.ToString("0.##");
                SetChannelEnabled(setting.DisplayType);
                panelDisplay.Enabled = true;
            }
            eventCancel = false;
        }

        /// <summary>
        /// 灰度图只用灰度通道，其它类型用 RGB 通道
        /// </summary>
        private void SetChannelEnabled(E_DisplayType type)
        {
            // Only E_DisplayType.Grey enables the grey row; every other type, including Extract,
            // enables the R, G and B rows instead.
            bool grey = type == E_DisplayType.Grey;
            txtChannelR.Enabled = txtChannelG.Enabled = txtChannelB.Enabled = !grey;
            txtThresholdR.Enabled = txtThresholdG.Enabled = txtThresholdB.Enabled = !grey;
            txtChannelGrey.Enabled = txtThresholdGrey.Enabled = grey;
        }

        private void PropertyChanged(E_PropertyType type, object obj)
        {
            if (type == E_PropertyType.ImageType || type == E_PropertyType.DisplaySetting)
            {
                // Notifications that arrive before the handle exists are dropped, because
                // BeginInvoke needs a window handle.
                if (!IsHandleCreated)
                {
                    return;
                }
                // Queues the reload on the UI thread, as the notification may come from another
                // thread; the selected camera is read when the queued call runs, not when the
                // event fired.
                BeginInvoke(new Action(() => SelectCamera(CamerasHelper.CameraServiceSelected)));
            }
        }

        /// <summary>
        /// 当前相机，以及参数同步时的其它相机
        /// </summary>
        private List<CameraService> GetTargetServices()
        {
            // The selected camera always comes first; with sync on, every other camera is appended
            // once, compared by reference.
            var services = new List<CameraService> { CamerasHelper.CameraServiceSelected };
            if (_mainViewModel.CanSyncCameraParams() && _mainViewModel.SyncCameraParamsEnabled)
            {
                services.AddRange(CamerasHelper.CameraServices.Where(i => i != CamerasHelper.CameraServiceSelected));
            }
            return services;
        }

        /// <summary>
        /// 已有采集数据的相机按新的设置重新计算图像
        /// </summary>
        private void CalculateChannels(List<CameraService> services)
        {
            // Only cameras whose DataHandler.Spe is set contribute their instrument serial number,
            // e.g. three targets with one of them captured give a one-element array.
            string[] instruments = services.Where(i => i.DataHandler?.Spe != null).Select(i => i.CameraInfo.InstrumentSN).ToArray();
            if (instruments.Length > 0)
            {
                // Skipped when no target has data, so the view model is never called with an empty
                // array.
                _mainViewModel.CalculateAllChannels(instruments);
            }
        }

        private void rdoDisplayType_EditValueChanged(object sender, EventArgs e)
        {
            // Also ignores a cleared selection (EditValue null) and any value that is not an int.
            if (eventCancel || CamerasHelper.CameraServiceSelected == null || !(rdoDisplayType.EditValue is int value))
            {
                return;
            }
            E_DisplayType type = (E_DisplayType)value;
            // The view model receives the type before the Extract check runs; a failed check then
            // reloads the fields from the camera's current setting.
            _mainViewModel.SetDisplayType(type);
            SetChannelEnabled(type);
            if (type == E_DisplayType.Extract)
            {
                // 提取的图像需要白、黑校正数据；校验失败时显示设置已被重置
                string message = ManagedSingleton<DataVerify>.Instance.CheckCorrectionData();
                if (!string.IsNullOrEmpty(message))
                {
                    FormShowHelper.ShowMessage(message);
                    SelectCamera(CamerasHelper.CameraServiceSelected);
                    return;
                }
            }
            // Reached only when the type is not Extract or the correction check returned no
            // message.
            CalculateChannels(GetTargetServices());
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            if (CamerasHelper.CameraServiceSelected == null)
            {
                FormShowHelper.ShowMessage("请先连接相机".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            // Fields are read in this order and || stops at the first invalid one, so only that
            // field gets the message and focus; nothing is written unless all eight parse.
            if (!TryRead(txtChannelR, false, out float channelR) || !TryRead(txtChannelG, false, out float channelG)
                || !TryRead(txtChannelB, false, out float channelB) || !TryRead(txtChannelGrey, false, out float channelGrey)
                || !TryRead(txtThresholdR, true, out float thresholdR) || !TryRead(txtThresholdG, true, out float thresholdG)
                || !TryRead(txtThresholdB, true, out float thresholdB) || !TryRead(txtThresholdGrey, true, out float thresholdGrey))
            {
                return;
            }
            // Every target camera receives the same eight values.
            List<CameraService> services = GetTargetServices();
            foreach (var service in services)
            {
                DisplaySetting setting = service.DisplaySetting;
                setting.ChannelR = channelR;
                setting.ChannelG = channelG;
                setting.ChannelB = channelB;
                setting.ChannelGrey = channelGrey;
                setting.ThresholdR = thresholdR;
                setting.ThresholdG = thresholdG;
                setting.ThresholdB = thresholdB;
                setting.ThresholdGrey = thresholdGrey;
                // 通道取相机最接近的波段，并记下波段索引
                if (service.CameraParamsSetting?.WaveLength?.Length > 0)
                {
                    // Skipped when the camera has no wavelength list, so the typed values stay as
                    // entered.
                    service.RefreshDisplaySetting();
                }
            }
            // Reloading shows the selected camera's values as stored, which after
            // RefreshDisplaySetting may differ from what was typed.
            SelectCamera(CamerasHelper.CameraServiceSelected);
            CalculateChannels(services);
        }

        /// <summary>
        /// 读取输入的数值；阈值必须大于 0
        /// </summary>
        private bool TryRead(DevExpress.XtraEditors.TextEdit textEdit, bool isThreshold, out float value)
        {
            // Rejects unparsable text and negatives; zero passes for a wavelength but not for a
            // threshold, e.g. "0" is accepted in txtChannelR and refused in txtThresholdR. Parsing
            // uses the current culture.
            if (!float.TryParse(textEdit.Text, out value) || value < 0 || (isThreshold && value == 0))
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
                textEdit.Focus();
                return false;
            }
            return true;
        }
    }
}
