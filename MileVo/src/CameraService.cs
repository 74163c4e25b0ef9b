/*
 * Wraps one FS2X camera, together with its display, correction and parameter settings, which are
 * stored per serial number. OpenCamera opens the device, using saved parameters when a camera
 * config file exists. InitCameraConfig then subscribes to ParamChanged, loads or seeds the
 * settings, reads them back from the device and saves them. Device ParamChanged events go to
 * Camera_ParmChanged, which copies the new values into CameraParamsSetting and raises
 * PropertyChanged, but only for the selected service. The syncParam flag is shared by
 * SetAllCameraParams and Camera_ParmChanged: while it is false, incoming change events are
 * ignored.
 */
using Cameras;
using Cameras.Parms;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using FS2XCameras;
using Globalization;
using Log;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MileVo
{
    public class CameraService
    {
        /// <summary>
        /// While false, Camera_ParmChanged returns at once; SetAllCameraParams holds it false while
        /// writing to the device, so any ParamChanged arriving during those writes is ignored.
        /// </summary>
        private bool syncParam = true;

    /// <summary>
    /// Invoked by ChangeValue with an E_PropertyType and a null second argument, and only when this
    /// instance is the selected service.
    /// </summary>
    public PropertyChangedHandler PropertyChanged;

        /// <summary>
        /// False when Camera is null, which is the state Camera_ConnectionLost leaves behind.
        /// </summary>
        public bool Connected => Camera?.IsOpen ?? false;

        public bool IsRetain { get; set; } = true;

        public bool IsDriverInstalled { get; set; } = true;

        /// <summary>
        /// Reads CameraInfo.SerialNumber directly, so CameraInfo must be set before the caption is
        /// used.
        /// </summary>
        public string Caption => "相机".ToMultiLanguage() + ": " + CameraInfo.SerialNumber;

        /// <summary>
        /// False when there is no camera or its Info is null.
        /// </summary>
        public bool BlackCalibrationShutter => Camera?.Info?.BlackCalibrationShutter ?? false;

        public FS2XCameraInfo CameraInfo { get; set; }

        public FS2XCamera Camera { get; set; }

        public CameraParamsSetting CameraParamsSetting { get; set; }

        public CorrectSetting CorrectSetting { get; set; }

        public DisplaySetting DisplaySetting { get; set; }

        public DataHandler DataHandler { get; set; }

        public LensHelper LensHelper { get; set; }

        /// <summary>
        /// Camera and CameraInfo must already be assigned. The ConnectionLost handler is attached
        /// before the device is opened.
        /// </summary>
        public void OpenCamera()
        {
            Camera.ConnectionLost += Camera_ConnectionLost;
            // Null when no camera config file exists yet for this serial number; the camera then
            // opens with no parameters passed.
            var userSetting = FileInfoHelper.GetModelFromFile<CameraParamsSetting>(FileInfoHelper.GetCameraConfigFileName(CameraInfo.SerialNumber));
            if (userSetting != null)
            {
                var baseParams = new List<IBaseParam>();
                // The list order is the order in which the parameters are passed to
                // Camera.OpenCamera.
                baseParams.AddRange(new List<IBaseParam>
                {
                userSetting.PixelFormat,
                userSetting.ExposureTime,
                userSetting.FrameRate,
                userSetting.Gain,
                userSetting.SampleBinning,
                userSetting.BandBinning,
                userSetting.BandROI, // 线扫描时不生效
                userSetting.Samples,
                userSetting.Bands,
                });
                Camera.OpenCamera(baseParams.ToArray());
            }
            else
                Camera.OpenCamera();

        }

        /// <summary>
        /// Disposes and drops the camera so Connected reports false, then notifies the shared
        /// helper that connection status has changed.
        /// </summary>
        private void Camera_ConnectionLost()
        {
            Camera?.Dispose();
            Camera = null;
            CamerasHelper.AllCameraConnectedStatusChange?.Invoke();
        }

        /// <summary>
        /// Needs an opened Camera. Display and correction settings fall back to new defaults when
        /// their files are missing; the camera settings decide between the new-machine and
        /// old-machine branches.
        /// </summary>
        public void InitCameraConfig()
        {
            Camera.ParamChanged += Camera_ParmChanged;
            DisplaySetting = FileInfoHelper.GetModelFromFile<DisplaySetting>(FileInfoHelper.GetDisplayConfigFileName(CameraInfo.SerialNumber)) ?? new DisplaySetting();
            CorrectSetting = FileInfoHelper.GetModelFromFile<CorrectSetting>(FileInfoHelper.GetCorrectConfigFileName(CameraInfo.SerialNumber)) ?? new CorrectSetting();
            CameraParamsSetting = FileInfoHelper.GetModelFromFile<CameraParamsSetting>(FileInfoHelper.GetCameraConfigFileName(CameraInfo.SerialNumber));
            if (CameraParamsSetting == null)
            {
                // 新机器
                CameraParamsSetting = new CameraParamsSetting();
                // 初始化通道
                CameraParamsSetting.WaveLength = Camera.GetWavelength().Value;
                // Visible range means the first wavelength is at least 300 and the last at most
                // 1100. For example, 400..1000 gives R/G/B/Grey 620/550/450/700, while 900..1700
                // puts every channel at 1250. These are target wavelengths that
                // RefreshDisplaySetting later snaps to actual entries.
                var isVisible = CameraParamsSetting.WaveLength.First() >= 300 && CameraParamsSetting.WaveLength.Last() <= 1100;
                DisplaySetting.ChannelR = isVisible ? 620 : 1250;
                DisplaySetting.ChannelG = isVisible ? 550 : 1250;
                DisplaySetting.ChannelB = isVisible ? 450 : 1250;
                DisplaySetting.ChannelGrey = isVisible ? 700 : 1250;
                // Thresholds are fractions of BitSize. With BitSize 4096, the visible case gives
                // Grey 2048 and R 1187.84, and the non-visible case gives 512 for every channel.
                DisplaySetting.ThresholdGrey = isVisible ? CameraParamsSetting.BitSize * 0.5f : CameraParamsSetting.BitSize * 0.125f;
                DisplaySetting.ThresholdR = isVisible ? CameraParamsSetting.BitSize * 0.29f : CameraParamsSetting.BitSize * 0.125f;
                DisplaySetting.ThresholdG = isVisible ? CameraParamsSetting.BitSize * 0.4f : CameraParamsSetting.BitSize * 0.125f;
                DisplaySetting.ThresholdB = isVisible ? CameraParamsSetting.BitSize * 0.146f : CameraParamsSetting.BitSize * 0.125f;
            }
            else
            {
                // 老机器
                SetAllCameraParams();
            }
            // Runs in both branches, so the settings end up holding what the device reports.
            // Through WaveLengthChanges, this also recomputes the display channels and indices.
            GetAllCameraParams();
            // Identity fields are overwritten from CameraInfo on every init, so they always match
            // the connected camera rather than the stored file.
            CameraParamsSetting.DeviceCode = CameraInfo.DeviceCode;
            CameraParamsSetting.InstrumentSN = CameraInfo.SerialNumber;
            CameraParamsSetting.DisplayModel = CameraInfo.ModelName;

            var isSupportLensSetting = Camera.GetLensSupport();
            CameraParamsSetting.IsSupportLensSetting = isSupportLensSetting;
            Console.WriteLine("是否支持自动调整镜头:" + isSupportLensSetting);
            // Writes all three files, which creates them on first use of a camera.
            SaveConfig();
        }

        /// <summary>
        /// Pushes saved values in a fixed order: pixel format, exposure, frame rate, band binning,
        /// sample binning, then each band zone. Gain, Samples and Bands are not written here.
        /// </summary>
        public void SetAllCameraParams()
        {
            syncParam = false;
            Camera.SetPixelFormat(CameraParamsSetting.PixelFormat.Value);
            Camera.SetExposureTime(CameraParamsSetting.ExposureTime.Value);
            Camera.SetAcquisitionFrameRate(CameraParamsSetting.FrameRate.Value);
            Camera.SetBandBinning(CameraParamsSetting.BandBinning.Value);
            Camera.SetSampleBinning(CameraParamsSetting.SampleBinning.Value);
            // Skipped when BandROI or BandZones is null or empty, because the null-conditional
            // count then yields null, not a value above 0.
            if (CameraParamsSetting.BandROI?.BandZones?.Count > 0)
            {
                foreach (var bandZone in CameraParamsSetting.BandROI.BandZones)
                {
                    Camera.SetBandROI(bandZone);
                }
            }

            // Turning syncParam back on lets later device events update the settings again;
            // GetAllCameraParams is what reads the applied values back.
            syncParam = true;
        }

        public void GetAllCameraParams()
        {
            // Reuses the change handler as a full read-back covering every listed parameter type.
            // Nothing is read while syncParam is false.
            Camera_ParmChanged(EnumParamType.PixelFormat, EnumParamType.SampleBinning, EnumParamType.BandBinning, EnumParamType.Gain, EnumParamType.FrameRate, EnumParamType.ExposureTime, EnumParamType.WaveLengthChanges, EnumParamType.BandROI, EnumParamType.Samples, EnumParamType.Bands, EnumParamType.BandDirection, EnumParamType.SampleDirection);

        }

        /// <summary>
        /// Saves before touching the device. Unlike connection loss, Camera is disposed here but
        /// not set to null.
        /// </summary>
        public void CloseCamera()
        {
            SaveConfig();
            // Treats a null camera as not grabbing.
            if (Camera?.IsGrab ?? false)
            {
                Camera.StopGrab();

            }
            if (Connected)
                Camera.CloseCamera();
            Camera?.Dispose();
        }

        /// <summary>
        /// Processes a batch in two passes: the first copies device values into
        /// CameraParamsSetting, and the second raises notifications once the whole batch is stored.
        /// PixelFormat also raises a notification during the first pass.
        /// </summary>
        public void Camera_ParmChanged(params EnumParamType[] paramTypes)
        {
            if (!syncParam)
            {
                return;
            }
            foreach (var paramType in paramTypes)
            {
                switch (paramType)
                {
                    case EnumParamType.ExposureTime:
                        CameraParamsSetting.ExposureTime = Camera.GetExposureTime();
                        break;
                    case EnumParamType.FrameRate:
                        CameraParamsSetting.FrameRate = Camera.GetAcquisitionFrameRate();
                        break;
                    case EnumParamType.BandBinning:
                        CameraParamsSetting.BandBinning = Camera.GetBandBinning();
                        break;
                    case EnumParamType.SampleBinning:
                        CameraParamsSetting.SampleBinning = Camera.GetSampleBinning();
                        break;
                    case EnumParamType.PixelFormat:
                        CameraParamsSetting.PixelFormat = Camera.GetPixelFormat();
                        ChangeValue(E_PropertyType.可选位深);
                        break;
                    case EnumParamType.Gain:
                        CameraParamsSetting.Gain = Camera.GetGain();
                        break;
                    case EnumParamType.WaveLengthChanges:
                        // Value is stored as WaveLength and Items as AllWaveLength; the display
                        // channels are then re-snapped to the new wavelength list.
                        CameraParamsSetting.WaveLength = Camera.GetWavelength().Value;
                        CameraParamsSetting.AllWaveLength = Camera.GetWavelength().Items;
                        RefreshDisplaySetting();
                        break;
                    case EnumParamType.BandROI:
                        CameraParamsSetting.BandROI = Camera.GetBandROI();
                        break;
                    case EnumParamType.Samples:
                        CameraParamsSetting.Samples = Camera.GetSamples();
                        // A null or all-zone LineZone is replaced by a zone of Size 1. Otherwise
                        // the size is clamped to Samples: for example, Size 512 with Samples 400
                        // becomes a new zone of Size 400 that keeps the old AllZoneEnable value.
                        if ((CameraParamsSetting.LineZone == null) || CameraParamsSetting.LineZone.AllZoneEnable)
                        {
                            CameraParamsSetting.LineZone = new LineZone
                            {
                                Size = 1,
                            };

                        }
                        else if (CameraParamsSetting.LineZone.Size > CameraParamsSetting.Samples.Value)
                        {

                            CameraParamsSetting.LineZone = new LineZone
                            {
                                AllZoneEnable = CameraParamsSetting.LineZone.AllZoneEnable,
                                Size = CameraParamsSetting.Samples.Value,
                            };
                        }
                        break;
                    case EnumParamType.Bands:
                        CameraParamsSetting.Bands = Camera.GetBands();
                        break;
                    case EnumParamType.SampleDirection:
                        CameraParamsSetting.SampleDirection = Camera.GetSampleDirection();
                        break;
                    case EnumParamType.BandDirection:
                        CameraParamsSetting.BandDirection = Camera.GetBandDirection();
                        break;
                    default:
                        break;
                }
            }
            foreach (var paramType in paramTypes)
            {
                switch (paramType)
                {
                    case EnumParamType.PixelFormat:
                        ChangeValue(E_PropertyType.可选位深);
                        break;
                    case EnumParamType.WaveLengthChanges:
                        ChangeValue(E_PropertyType.DisplaySetting);
                        break;
                    case EnumParamType.BandROI:
                        ChangeValue(E_PropertyType.WaveBandZones);
                        break;
                    case EnumParamType.Samples:
                        ChangeValue(E_PropertyType.LineZones);
                        break;
                    case EnumParamType.Bands:
                        ChangeValue(E_PropertyType.LensAreaZone);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Notifications are suppressed unless this instance is
        /// CamerasHelper.CameraServiceSelected, so events from unselected cameras reach no
        /// listeners.
        /// </summary>
        private void ChangeValue(E_PropertyType type)
        {
            if ((CamerasHelper.CameraServiceSelected == null) || (this != CamerasHelper.CameraServiceSelected))
                return;
            PropertyChanged?.Invoke(type, null);
        }

        /// <summary>
        /// Each settings object goes to its own file named from the serial number, the same names
        /// used when loading in OpenCamera and InitCameraConfig.
        /// </summary>
        public void SaveConfig()
        {
            FileInfoHelper.SaveModelToFile(DisplaySetting, FileInfoHelper.GetDisplayConfigFileName(CameraInfo.SerialNumber));
            FileInfoHelper.SaveModelToFile(CorrectSetting, FileInfoHelper.GetCorrectConfigFileName(CameraInfo.SerialNumber));
            FileInfoHelper.SaveModelToFile(CameraParamsSetting, FileInfoHelper.GetCameraConfigFileName(CameraInfo.SerialNumber));
        }

        public void RefreshDisplaySetting()
        {
            // For each channel, the value and index returned by CommonEx.GetAbsNearValue against
            // WaveLength replace the channel's wavelength and index. The four channels are handled
            // independently and in the same way.
            var (newWaveLengthR, indexR) = CommonEx.GetAbsNearValue(CameraParamsSetting.WaveLength, DisplaySetting.ChannelR);
            var (newWaveLengthG, indexG) = CommonEx.GetAbsNearValue(CameraParamsSetting.WaveLength, DisplaySetting.ChannelG);
            var (newWaveLengthB, indexB) = CommonEx.GetAbsNearValue(CameraParamsSetting.WaveLength, DisplaySetting.ChannelB);
            var (newWaveLengthGrey, indexGrey) = CommonEx.GetAbsNearValue(CameraParamsSetting.WaveLength, DisplaySetting.ChannelGrey);
            DisplaySetting.ChannelR = newWaveLengthR;
            DisplaySetting.IndexR = indexR;
            DisplaySetting.ChannelG = newWaveLengthG;
            DisplaySetting.IndexG = indexG;
            DisplaySetting.ChannelB = newWaveLengthB;
            DisplaySetting.IndexB = indexB;
            DisplaySetting.ChannelGrey = newWaveLengthGrey;
            DisplaySetting.IndexGrey = indexGrey;
        }

    }
}
