/*
 * Shows and edits the parameters of the selected camera. SelectCamera fills the combos, text boxes
 * and range labels from the service's CameraParamsSetting, and each user edit goes through a
 * MainViewModel setter, after which SelectCamera runs again to show the values then held in the
 * setting. The eventCancel flag is raised during every refill so that SelectedIndexChanged
 * handlers do not write values back while the control loads them. MainViewModel must be assigned
 * before the edit handlers and buttons are used, since they call it without a null check, and its
 * PropertyChanged events schedule a refill on the UI thread.
 */
using Cameras;
using Cameras.Parms;
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using Globalization;
using SelneLix.ViewModels;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SelneLix.UserControls
{
    /// <summary>
    /// 相机参数：像素格式、合并、帧率、曝光、增益和光谱ROI，修改后经 MainViewModel 写入相机
    /// </summary>
    public partial class CameraParamsCtrl : BaseUserControl, Interface.ICameraChange
    {
        /// <summary>
        /// 加载相机的值时不响应控件事件
        /// </summary>
        private bool eventCancel;

        /// <summary>
        /// Each assignment of a non-null model adds one PropertyChanged subscription to that model.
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
                    // 相机读回的参数改变时刷新显示
                    _mainViewModel.PropertyChanged += PropertyChanged;
                }
            }
        }

        public CameraParamsCtrl()
        {
            InitializeComponent();
            // The panel stays disabled until SelectCamera finds settings for a connected camera.
            panelParams.Enabled = false;
        }

        /// <summary>
        /// 切换相机时，显示该相机的参数
        /// </summary>
        public void SelectCamera(CameraService cameraService)
        {
            // Raised for the whole refill, so any SelectedIndexChanged raised while combos are
            // rebound or reselected returns early instead of sending values to the camera.
            eventCancel = true;
            CameraParamsSetting setting = cameraService?.CameraParamsSetting;
            // No camera selected, or a camera without settings: every box, combo and range label
            // is cleared and the panel is disabled.
            if (setting == null)
            {
                BindComboBox(cboPixelFormat, null, null);
                BindComboBox(cboSpectralBinning, null, null);
                BindComboBox(cboSpaceBinning, null, null);
                BindComboBox(cboBandZone, null, null);
                txtFrameRate.Text = null;
                txtExposureTime.Text = null;
                txtGain.Text = null;
                txtROIOffset.Text = null;
                txtROISize.Text = null;
                lblFrameRateRange.Text = null;
                lblExposureTimeRange.Text = null;
                lblGainRange.Text = null;
                lblROIRange.Text = null;
                panelParams.Enabled = false;
            }
            else
            {
                // Each enum option is shown by its integer value, e.g. a format with value 12
                // appears as "12bit" and a binning with value 2 as "x2"; a missing item list
                // passes null to BindComboBox.
                BindComboBox(cboPixelFormat, setting.PixelFormat?.Items?.Select(i => new ListItem(i, (int)i + "bit")).ToArray(), setting.PixelFormat?.Value);
                BindComboBox(cboSpectralBinning, setting.BandBinning?.Items?.Select(i => new ListItem(i, "x" + (int)i)).ToArray(), setting.BandBinning?.Value);
                BindComboBox(cboSpaceBinning, setting.SampleBinning?.Items?.Select(i => new ListItem(i, "x" + (int)i)).ToArray(), setting.SampleBinning?.Value);
                ShowFloatParam(setting.FrameRate, txtFrameRate, lblFrameRateRange);
                ShowFloatParam(setting.ExposureTime, txtExposureTime, lblExposureTimeRange);
                ShowFloatParam(setting.Gain, txtGain, lblGainRange);

                var zones = setting.BandROI?.BandZones ?? new System.Collections.Generic.List<BandZone>();
                // The previous zone index is read before rebinding so the same zone stays selected
                // across refills, then clamped to the new list, e.g. index 3 with 2 zones selects
                // index 1, and an empty list gives -1.
                int zoneIndex = Math.Max(0, cboBandZone.SelectedIndex);
                // The template is translated before formatting, so the zone number is inserted
                // into the localized text.
                BindComboBox(cboBandZone, zones.Select(i => new ListItem(i, string.Format("区域{0}".ToMultiLanguage(), i.Index))).ToArray(), null);
                cboBandZone.SelectedIndex = zones.Count > 0 ? Math.Min(zoneIndex, zones.Count - 1) : -1;
                // ShowBandZone is called directly because cboBandZone_SelectedIndexChanged returns
                // early while eventCancel is set.
                ShowBandZone(cboBandZone.EditValue is ListItem item ? item.Value as BandZone : null);

                // Parameters of a disconnected camera are still shown, but the panel is only
                // editable when connected.
                panelParams.Enabled = cameraService.Connected;
            }
            eventCancel = false;
        }

        private void ShowFloatParam(FloatParam param, DevExpress.XtraEditors.TextEdit textEdit, DevExpress.XtraEditors.LabelControl rangeLabel)
        {
            // Values and bounds use the format 0.###, at most three decimals without trailing
            // zeros, e.g. 33.3333 shows as 33.333 and 10.5 as 10.5.
            textEdit.Text = param == null ? null : param.Value.ToString("0.###");
            rangeLabel.Text = param == null ? null : string.Format("{0}{1:0.###}~{2:0.###}", "范围：".ToMultiLanguage(), param.Min, param.Max);
        }

        private void ShowBandZone(BandZone zone)
        {
            // A missing Offset or Size leaves its box empty; the range line appears only when both
            // exist, e.g. "起始：0~100  大小：1~200" before translation.
            txtROIOffset.Text = zone?.Offset?.Value.ToString();
            txtROISize.Text = zone?.Size?.Value.ToString();
            lblROIRange.Text = zone?.Offset == null || zone.Size == null ? null
                : string.Format("{0}{1}~{2}  {3}{4}~{5}", "起始：".ToMultiLanguage(), zone.Offset.Min, zone.Offset.Max, "大小：".ToMultiLanguage(), zone.Size.Min, zone.Size.Max);
            // Without a zone the button is disabled; btnSetROI_Click also returns when no zone is
            // selected.
            btnSetROI.Enabled = zone != null;
        }

        /// <summary>
        /// Only these four property types trigger a refill; all others are ignored.
        /// </summary>
        private void PropertyChanged(E_PropertyType type, object obj)
        {
            // 像素格式、ROI、线数、波段数由相机读回后刷新
            if (type == E_PropertyType.可选位深 || type == E_PropertyType.WaveBandZones || type == E_PropertyType.LineZones || type == E_PropertyType.LensAreaZone)
            {
                // BeginInvoke needs a window handle, so events arriving before the handle exists
                // are dropped.
                if (!IsHandleCreated)
                {
                    return;
                }
                // BeginInvoke queues the refill on the UI thread and returns at once, so the event
                // may arrive on any thread; the selected camera is read when the refill runs, not
                // when the event was raised.
                BeginInvoke(new Action(() => SelectCamera(CamerasHelper.CameraServiceSelected)));
            }
        }

        /// <summary>
        /// 没有选择相机时不提示；相机已断开时提示
        /// </summary>
        private bool CheckCamera()
        {
            // Returns false silently when nothing is selected, and with a message when the
            // selected camera is disconnected; callers stop in both cases.
            if (CamerasHelper.CameraServiceSelected == null) return false;
            if (!CamerasHelper.CameraServiceSelected.Connected)
            {
                FormShowHelper.ShowMessage("相机已断开".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        private void cboPixelFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The three combo handlers share one order: skip while loading, skip a value that is
            // not a ListItem, check the camera, skip when the camera already has that value, then
            // write through the view model and refill.
            if (eventCancel || !(cboPixelFormat.EditValue is ListItem item) || !CheckCamera()) return;
            // object.Equals compares the boxed enum values by value; a null current value never
            // matches, so the write still goes ahead.
            if (object.Equals(CamerasHelper.CameraServiceSelected.CameraParamsSetting.PixelFormat?.Value, item.Value)) return;
            _mainViewModel.SetPixelFormat((EnumPixelFormat)item.Value);
            // The refill shows the values held in CameraParamsSetting after the setter call.
            SelectCamera(CamerasHelper.CameraServiceSelected);
        }

        private void cboSpectralBinning_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventCancel || !(cboSpectralBinning.EditValue is ListItem item) || !CheckCamera()) return;
            if (object.Equals(CamerasHelper.CameraServiceSelected.CameraParamsSetting.BandBinning?.Value, item.Value)) return;
            _mainViewModel.SetSpectralBinning((EnumBinning)item.Value);
            SelectCamera(CamerasHelper.CameraServiceSelected);
        }

        private void cboSpaceBinning_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventCancel || !(cboSpaceBinning.EditValue is ListItem item) || !CheckCamera()) return;
            if (object.Equals(CamerasHelper.CameraServiceSelected.CameraParamsSetting.SampleBinning?.Value, item.Value)) return;
            _mainViewModel.SetSpaceBinning((EnumBinning)item.Value);
            SelectCamera(CamerasHelper.CameraServiceSelected);
        }

        private void cboBandZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the zone only refreshes the ROI fields; nothing is sent to the camera until
            // btnSetROI is clicked.
            if (eventCancel) return;
            ShowBandZone(cboBandZone.EditValue is ListItem item ? item.Value as BandZone : null);
        }

        /// <summary>
        /// 帧率、曝光、增益：只写入改变了的值，先帧率后曝光（曝光上限随帧率变化）
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            CameraParamsSetting setting = CamerasHelper.CameraServiceSelected.CameraParamsSetting;
            // All three inputs are checked before any write, so one invalid value cancels the
            // whole apply; the label texts name the field in the range message.
            if (!TryReadFloat(txtFrameRate, setting.FrameRate, lblFrameRate.Text, out float frameRate)
                || !TryReadFloat(txtExposureTime, setting.ExposureTime, lblExposureTime.Text, out float exposureTime)
                || !TryReadFloat(txtGain, setting.Gain, lblGain.Text, out float gain))
            {
                return;
            }
            // A value is written only when it differs exactly from the current Value; a parameter
            // whose setting is null is skipped, since TryReadFloat returned 0 for it.
            if (setting.FrameRate != null && frameRate != setting.FrameRate.Value)
            {
                _mainViewModel.SetAcquisitionFrameRate(frameRate);
            }
            if (setting.ExposureTime != null && exposureTime != setting.ExposureTime.Value)
            {
                _mainViewModel.SetExposureTime(exposureTime);
            }
            if (setting.Gain != null && gain != setting.Gain.Value)
            {
                _mainViewModel.SetGain(gain);
            }
            SelectCamera(CamerasHelper.CameraServiceSelected);
        }

        private bool TryReadFloat(DevExpress.XtraEditors.TextEdit textEdit, FloatParam param, string name, out float value)
        {
            value = 0;
            // A missing parameter counts as valid with the value 0, which btnApply_Click never
            // writes because it checks the parameter for null first.
            if (param == null) return true;
            // float.TryParse without a culture argument uses the current culture, so the decimal
            // separator follows the system settings.
            if (!float.TryParse(textEdit.Text, out value))
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
                textEdit.Focus();
                return false;
            }
            // Bounds are inclusive, e.g. with range 1~100, the values 1 and 100 pass while 100.5
            // is rejected.
            if (value < param.Min || value > param.Max)
            {
                FormShowHelper.ShowMessage(string.Format("[{0}]超出范围：{1}~{2}".ToMultiLanguage(), name, param.Min, param.Max), "提示", MessageBoxButtons.OK);
                textEdit.Focus();
                return false;
            }
            return true;
        }

        private void btnSetROI_Click(object sender, EventArgs e)
        {
            if (!CheckCamera()) return;
            // The selected zone supplies the index, the enable flag and the bounds; the text boxes
            // supply only the offset and size.
            if (!(cboBandZone.EditValue is ListItem item) || !(item.Value is BandZone zone)) return;
            if (!int.TryParse(txtROIOffset.Text, out int offset) || !int.TryParse(txtROISize.Text, out int size))
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
                return;
            }
            // Both numbers must lie within their inclusive bounds; only the bounds are compared,
            // and Inc is copied into the new values unchanged.
            if (offset < zone.Offset.Min || offset > zone.Offset.Max || size < zone.Size.Min || size > zone.Size.Max)
            {
                FormShowHelper.ShowMessage("输入值超出范围", "提示", MessageBoxButtons.OK);
                return;
            }
            // A new BandZone is built rather than the old one being modified; each Integer gets
            // the old Max, Min and Inc followed by the entered value.
            _mainViewModel.SetROI(new BandZone(zone.Index, zone.Enable,
                new Integer(zone.Offset.Max, zone.Offset.Min, zone.Offset.Inc, offset),
                new Integer(zone.Size.Max, zone.Size.Min, zone.Size.Inc, size)));
            // The refill keeps the same zone selected, because SelectCamera reuses the current
            // combo index.
            SelectCamera(CamerasHelper.CameraServiceSelected);
        }
    }
}
