/*
 * Writes each connected camera's hyperspectral capture to disk next to a user-chosen file name,
 * and checks that the stored white and black correction files fit each camera before reflectance
 * is written. SaveProjectFile checks the cameras and their data, asks for a path, runs
 * DataVerify.CheckCorrectionData when reflectance is wanted, then loops over
 * CamerasHelper.CameraServices inside a loading dialog. For each camera it calls the raw,
 * white-copy, black-copy and reflectance savers in that order. The reflex check stores a
 * wavelength-aligned white coefficient on each camera's DataHandler, and SaveReflectivityData
 * refuses to run while that coefficient is null. Progress and cancellation for every camera go
 * through one shared CancellationTokenSource and the dialog's worker.
 */
using SelneLix.ViewModels;
using MileVo;
using MileVo.Utils;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using Globalization;
using Hyperspectral.ReflCharFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Hyperspectral.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;


namespace SelneLix.ViewModels
{
    /// <summary>
    /// 数据保存管理器
    /// 负责高光谱数据、白板/黑板校正文件的保存（含算法校正）
    /// </summary>
    public class DataSaveManager
    {
        /// <summary>
        /// 获取相机服务名称列表
        /// </summary>
        /// <returns>相机服务名称列表，无相机时返回null</returns>
        public List<string> GetCameraServiceList()
        {
            // The null-conditional makes the result null when there is no service list at all; an
            // empty list gives an empty result.
            var services = CamerasHelper.CameraServices;
            return services?.Select(x => x.Caption).ToList();
        }

        #region 白板/黑板校正文件判断

        /// <summary>
        /// 检查单台相机的白板校正文件是否存在
        /// </summary>
        /// <param name="cameraService">相机服务</param>
        /// <returns>存在返回true</returns>
        private bool IsBrireToWhiteAvailable(CameraService cameraService)
        {
            // A null service counts as unavailable; otherwise the path is built from the camera's
            // instrument serial number and must name an existing file.
            if (cameraService is null) return false;
            var whitePath = FileInfoHelper.GetWhiteCorrectFileName(cameraService.CameraInfo.InstrumentSN);
            return !string.IsNullOrEmpty(whitePath) && File.Exists(whitePath);
        }

        /// <summary>
        /// 检查单台相机的黑板校正文件是否存在
        /// </summary>
        /// <param name="cameraService">相机服务</param>
        /// <returns>存在返回true</returns>
        private bool IsBrireToBlackAvailable(CameraService cameraService)
        {
            // Same rule as the white check, using the black correction path for the serial number.
            if (cameraService is null) return false;
            var blackPath = FileInfoHelper.GetBlackCorrectFileName(cameraService.CameraInfo.InstrumentSN);
            return !string.IsNullOrEmpty(blackPath) && File.Exists(blackPath);
        }

        /// <summary>
        /// 检查所有相机的白板校正文件是否全部存在
        /// </summary>
        /// <returns>全部存在返回true</returns>
        public bool IsAllBrireToWhiteAvailable()
        {
            // All returns true for an empty camera list, so with no cameras this reports every
            // white file as present.
            return CamerasHelper.CameraServices.All(x => IsBrireToWhiteAvailable(x));
        }

        /// <summary>
        /// 检查所有相机的黑板校正文件是否全部存在
        /// </summary>
        /// <returns>全部存在返回true</returns>
        public bool IsAllBrireToBlackAvailable()
        {
            // As with the white check, an empty camera list gives true.
            return CamerasHelper.CameraServices.All(x => IsBrireToBlackAvailable(x));
        }

        #endregion

        #region 数据保存核心流程

        /// <summary>
        /// 保存工程文件（原始数据/白板/黑板/反射率数据）
        /// </summary>
        /// <param name="NeedRawData">是否保存原始高光谱数据</param>
        /// <param name="NeedReflectData">是否保存反射率数据</param>
        /// <param name="NeedWhiteSpec">是否保存白板校正文件</param>
        /// <param name="NeedBlackSpec">是否保存黑板校正文件</param>
        /// <param name="spectralSmoothing">光谱平滑处理类型</param>
        /// <param name="spectralFeatureScaling">光谱特征缩放类型</param>
        /// <param name="windowsSize">平滑窗口大小</param>
        public void SaveProjectFile(bool NeedRawData, bool NeedReflectData, bool NeedWhiteSpec, bool NeedBlackSpec, SpectralSmoothingEnum spectralSmoothing, SpectralFeatureScalingEnum spectralFeatureScaling, int windowsSize)
        {
            // 前置校验：相机列表为空
            if (CamerasHelper.CameraServices.Count == 0)
            {
                // This is checked before any dialog opens, so the user is not asked for a path
                // when there are no cameras.
                FormShowHelper.ShowMessage(MultiLanguage.ToMultiLanguage("相机列表为空"), "提示", MessageBoxButtons.OK);
                return;
            }

            // 前置校验：未采集光谱数据
            if (CamerasHelper.CameraServices.Exists(i => i.DataHandler.Spe == null))
            {
                // One camera without captured data (Spe null) blocks the whole save, even when
                // only the correction files were requested.
                FormShowHelper.ShowMessage(MultiLanguage.ToMultiLanguage("请先采集数据"), "提示", MessageBoxButtons.OK);
                return;
            }

            // 文件保存对话框配置
            var dlg = new SaveFileDialog
            {
                Filter = MultiLanguage.ToMultiLanguage("所有文件") + "(*.*)|*.*"
            };
            // The using block disposes the dialog when it ends, including on every early return
            // below.
            using (dlg)
            {
                // 恢复上次保存路径
                if (!string.IsNullOrEmpty(GlobalSettings.UserInfo.LastSavePath) && Directory.Exists(GlobalSettings.UserInfo.LastSavePath))
                {
                    // The last directory is used only if it still exists; otherwise the dialog
                    // picks its own start folder.
                    dlg.InitialDirectory = GlobalSettings.UserInfo.LastSavePath;
                }

                // 用户取消保存
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Only the directory and the name without extension are used later, because each
                // saver appends "_" + serial number and its own suffix, so the typed extension is
                // dropped. LastSavePath is updated before the correction check, so the folder is
                // remembered even if the save is then refused.
                var filePath = dlg.FileName;
                // 更新上次保存路径
                GlobalSettings.UserInfo.LastSavePath = Path.GetDirectoryName(filePath);

                // 反射率数据保存前置校验：校正文件与相机参数是否匹配
                if (NeedReflectData)
                {
                    // The check runs on the UI thread before the worker starts. Besides validating
                    // the files, it fills each camera's ReflexCoefficient; without that value
                    // SaveReflectivityData throws.
                    var dataVerify = PanTilt.Utils.ManagedSingleton<DataVerify>.Instance;
                    var checkResult = dataVerify.CheckCorrectionData();
                    if (!string.IsNullOrEmpty(checkResult))
                    {
                        FormShowHelper.ShowMessage(checkResult, "提示", MessageBoxButtons.OK);
                        return;
                    }
                }

                // Only exceptions that reach this block become the generic failure message. The
                // using statements dispose the form and the token source first.
                try
                {
                    // One token source is shared by every camera and every saver, so a single
                    // cancellation reaches the savers still to run and the break check at the end
                    // of the loop.
                    using (var tokenSource = new CancellationTokenSource())
                    using (var loading = new LoadingForm(MultiLanguage.ToMultiLanguage("保存数据"), MultiLanguage.ToMultiLanguage("正在保存高光谱数据,请稍等..."), "", true))
                    {
                        // The handler is the loading form's work. Progress is reset to 0 for each
                        // camera, so the bar shows progress per camera, not for the whole save.
                        loading.OnDoWork += (eArgs) =>
                        {
                            // 逐台相机保存所选类型数据
                            for (int i = 0; i < CamerasHelper.CameraServices.Count; i++)
                            {
                                // The message shows the camera's Caption, while the file names use
                                // its serial number.
                                loading.SetMessage(string.Format(MultiLanguage.ToMultiLanguage("正在保存[{0}]的高光谱数据,请稍等..."), CamerasHelper.CameraServices[i].Caption));
                                loading.ResetTime();
                                loading.SetProgress(0);

                                // Only the raw and reflectance saves take a progress callback; the
                                // white and black copies run without progress reports or
                                // cancellation checks.
                                if (NeedRawData)
                                {
                                    SaveRawData(filePath, CamerasHelper.CameraServices[i], spectralSmoothing, spectralFeatureScaling, windowsSize,
                                        (value, isEnd) =>
                                        {
                                            // Cancellation is polled only when a saver reports
                                            // progress. A user cancel sets the worker's Cancel
                                            // flag and cancels the shared token, which the saver
                                            // receives and the loop checks below.
                                            if (loading.MyWork.CancellationPending)
                                            {
                                                eArgs.Cancel = true;
                                                tokenSource.Cancel();
                                                return;
                                            }
                                            // Values of 100 or more are not forwarded, so the bar
                                            // stays below 100 until every camera is done; for
                                            // example, 42.7 is reported as 42.
                                            if (value < 100) loading.MyWork.ReportProgress((int)value);
                                        }, tokenSource);
                                }

                                // Steps run in a fixed order for each camera: raw, white, black,
                                // reflectance. The cancel break is checked only after all four.
                                if (NeedWhiteSpec)
                                {
                                    SaveWhiteSpecFile(filePath, CamerasHelper.CameraServices[i]);
                                }

                                if (NeedBlackSpec)
                                {
                                    SaveBlackSpecFile(filePath, CamerasHelper.CameraServices[i]);
                                }

                                // The reflectance callback mirrors the raw one, so cancelling
                                // during either has the same effect.
                                if (NeedReflectData)
                                {
                                    SaveReflectivityData(filePath, CamerasHelper.CameraServices[i], spectralSmoothing, spectralFeatureScaling, windowsSize,
                                        (value, isEnd) =>
                                        {
                                            if (loading.MyWork.CancellationPending)
                                            {
                                                eArgs.Cancel = true;
                                                tokenSource.Cancel();
                                                return;
                                            }
                                            if (value < 100) loading.MyWork.ReportProgress((int)value);
                                        }, tokenSource);
                                }

                                // 取消操作，终止循环
                                if (tokenSource.IsCancellationRequested) break;
                            }

                            // Only a run that was not cancelled reports 100. A cancelled run ends
                            // without reaching it.
                            if (!tokenSource.IsCancellationRequested)
                            {
                                loading.MyWork.ReportProgress(100);
                            }
                        };
                        // ShowDialog blocks until the work ends. The handler is attached first so
                        // the form has work to run when it opens.
                        loading.ShowDialog();
                    }
                }
                catch
                {
                    // The user sees one generic message and the exception detail is discarded;
                    // files already written for earlier cameras stay on disk.
                    FormShowHelper.ShowMessage(MultiLanguage.ToMultiLanguage("数据保存失败"), "提示", MessageBoxButtons.OK);
                    return;
                }
            }
        }

        #endregion

        #region 单类型数据保存

        /// <summary>
        /// 保存原始高光谱数据（.spe + .hdr文件）
        /// </summary>
        /// <param name="fileName">用户选择的文件名</param>
        /// <param name="service">相机服务</param>
        /// <param name="spectralSmoothing">平滑类型</param>
        /// <param name="spectralFeatureScaling">特征缩放类型</param>
        /// <param name="windowsSize">平滑窗口大小</param>
        /// <param name="onProgress">进度回调</param>
        /// <param name="cts">取消令牌源</param>
        private void SaveRawData(string fileName, CameraService service, SpectralSmoothingEnum spectralSmoothing, SpectralFeatureScalingEnum spectralFeatureScaling, int windowsSize, Action<float, bool> onProgress, CancellationTokenSource cts)
        {
            // Example: a chosen file C:\out\scan.dat with serial SN01 gives the data file
            // C:\out\scan_SN01.spe.
            var prefix = GetSavePathPrefix(fileName);
            // 拼接hdr文件路径（前缀_相机SN.hdr）
            var hdrFilePath = Path.Combine(prefix.Item1, prefix.Item2 + "_" + $"{service.CameraInfo.InstrumentSN}" + ".hdr");
            // 拼接spe光谱数据文件路径
            var speFilePath = Path.Combine(prefix.Item1, prefix.Item2 + "_" + $"{service.CameraInfo.InstrumentSN}" + ".spe");

            // Edits go to the Clone() result rather than to Spe.Hdr itself. Each pixel's spectrum
            // passes through ScalingHandler.PreSpectra, with the window size wrapped in a
            // one-element array; the pixel's x and y are ignored.
            var hdr   = service.DataHandler.Spe.Hdr.Clone();
            // 开启光谱特征缩放时，强制加载类型为4(浮点)
            if (spectralFeatureScaling != SpectralFeatureScalingEnum.NoScale)
            {
                // Only a scaling choice forces type 4 and clears the thresholds. Smoothing alone
                // keeps the source data type and thresholds.
                hdr.DataType = 4;
                hdr.DefaultThresholds = null; // 浮点类型清空显示阈值
            }
            // 保存原始数据+光谱平滑处理
            service.DataHandler.Spe.SaveWithHandlePixel(
                speFilePath, 
                hdr,
                (x, y, values) => ScalingHandler.PreSpectra(values, spectralSmoothing, spectralFeatureScaling, new int[] { windowsSize }),
                onProgress, 
                10, 
                cts);
        }

        /// <summary>
        /// 将文件路径拆分为 [目录, 不带扩展名的文件名] 作为前缀
        /// </summary>
        /// <param name="fileName">完整文件路径</param>
        /// <returns>文件保存路径前缀</returns>
        private (string, string) GetSavePathPrefix(string fileName)
        {
            // Example: C:\out\scan.dat gives ("C:\out", "scan"); a name with several dots such as
            // a.b.dat gives "a.b".
            return (Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName));
        }

        /// <summary>
        /// 保存白板校正文件（从预置目录复制到工程目录）
        /// </summary>
        /// <param name="fileName">保存目标文件名</param>
        /// <param name="service">相机服务</param>
        private void SaveWhiteSpecFile(string fileName, CameraService service)
        {
            var prefix = GetSavePathPrefix(fileName);
            // The preset white file for this serial is copied to <dir>\<name>_<SN>.briretowhite.
            // No existence check is made here; IsAllBrireToWhiteAvailable is the separate check
            // for that.
            var whiteFilePath = Path.Combine(prefix.Item1, prefix.Item2 + "_" + $"{service.CameraInfo.InstrumentSN}" + ".briretowhite");
            FileInfoHelper.CopyFile(FileInfoHelper.GetWhiteCorrectFileName(service.CameraInfo.InstrumentSN), whiteFilePath);
        }

        /// <summary>
        /// 保存黑板校正文件（从预置目录复制到工程目录）
        /// </summary>
        /// <param name="fileName">保存目标文件名</param>
        /// <param name="service">相机服务</param>
        private void SaveBlackSpecFile(string fileName, CameraService service)
        {
            var prefix = GetSavePathPrefix(fileName);
            // Same naming as the white copy, with the .briretoblack suffix.
            var blackFilePath = Path.Combine(prefix.Item1, prefix.Item2 + "_" + $"{service.CameraInfo.InstrumentSN}" + ".briretoblack");
            FileInfoHelper.CopyFile(FileInfoHelper.GetBlackCorrectFileName(service.CameraInfo.InstrumentSN), blackFilePath);
        }

        /// <summary>
        /// float数组转换为byte数组（用于文件写入）
        /// </summary>
        /// <param name="data">float数组</param>
        /// <returns>对应的byte数组</returns>
        private unsafe byte[] FloatConvertByte(float[] data)
        {
            // The buffer holds four bytes per float: 3 floats give 12 bytes.
            var bytes = new byte[data.Length * sizeof(float)];
            fixed (float* floatPtr = data)
            fixed (byte* bytePtr = bytes)
            {
                // Both arrays are pinned so the raw bits copy in one block, in the machine's
                // native byte order, with no conversion of each value.
                Buffer.MemoryCopy(floatPtr, bytePtr, bytes.Length, bytes.Length);
            }
            return bytes;
        }

        /// <summary>
        /// 保存反射率数据（.spe + .hdr文件）
        /// </summary>
        /// <param name="fileName">用户选择的文件名</param>
        /// <param name="service">相机服务</param>
        /// <param name="spectralSmoothing">平滑类型</param>
        /// <param name="spectralFeatureScaling">特征缩放类型</param>
        /// <param name="windowsSize">平滑窗口大小</param>
        /// <param name="onProgress">进度回调</param>
        /// <param name="cts">取消令牌源</param>
        /// <exception cref="Exception">白板反射率数据为空时抛出异常</exception>
        private void SaveReflectivityData(string fileName, CameraService service, SpectralSmoothingEnum spectralSmoothing, SpectralFeatureScalingEnum spectralFeatureScaling, int windowsSize, Action<float, bool> onProgress, CancellationTokenSource cts)
        {
            // Paths follow the raw naming with an added _Ref suffix: C:\out\scan.dat and serial
            // SN01 give C:\out\scan_SN01_Ref.spe.
            var fileBaseDir = Path.GetDirectoryName(fileName);
            var fileBaseName = Path.GetFileNameWithoutExtension(fileName);
            // 拼接反射率数据hdr文件路径
            var hdrFilePath = Path.Combine(fileBaseDir, fileBaseName + "_" + $"{service.CameraInfo.InstrumentSN}" + "_Ref.hdr");
            // 拼接反射率数据spe文件路径
            var speFilePath = Path.Combine(fileBaseDir, fileBaseName + "_" + $"{service.CameraInfo.InstrumentSN}" + "_Ref.spe");
            // Both helpers use BIL layout: within one line frame, band i of sample y sits at index
            // i*samples+y.
            var spectraOfPoint = SpectraFactory.SpectraOfPoint(EnumInterleave.BIL);
            var spectraOfLine = SpectraFactory.SpectraOfLine(EnumInterleave.BIL);

            // 白板反射率数据空值校验
            if (service.DataHandler.ReflexCoefficient == null)
            {
                // ReflexCoefficient is set by DataVerify.CheckReflexCoefficient, which
                // SaveProjectFile runs before the worker when reflectance is requested. This throw
                // happens before any reflectance file is started for this camera.
                throw new Exception("whiteboardReflectivity is null");
            }

            var hdrCloned = service.DataHandler.Spe.Hdr.Clone();
            var displaySetting = CamerasHelper.CameraServiceSelected.DisplaySetting;
            hdrCloned.DataType = 4; // 强制浮点类型
            // The default RGB bands come from the selected camera's display settings, not from the
            // camera being saved, and they apply to every camera's reflectance file. The
            // thresholds are fixed at 0.8.
            hdrCloned.DefaultBands = new uint[] { displaySetting.IndexR, displaySetting.IndexG, displaySetting.IndexB };
            hdrCloned.DefaultThresholds = new float[] { 0.8f, 0.8f, 0.8f };
            // Comparing with true treats a null flag like false, so only an explicit true enables
            // dark-current deduction in the k/b calculation.
            var isDeductBlack = hdrCloned.DeductingDarkCurrent == true; // 黑电流扣除标识
            var samples = hdrCloned.Samples;
            var bands = hdrCloned.Bands;
            // The source type is used to decode each raw frame, while the output is always written
            // as floats.
            var dataType = service.DataHandler.Spe.DataType;

            // The correction type also comes from the selected camera's settings, and is then
            // capped by the white file's own type below.
            var selectedWhiteCorrectType = (int)CamerasHelper.CameraServiceSelected.CorrectSetting.WhiteCorrectType;
            Rectangle rect = new Rectangle(0, 0, hdrCloned.Lines, samples);

            // Both correction files stay open until the method returns. They must outlive
            // SaveWithHandleFrame because the Surface case reads them for every frame.
            using var whiteCorrectionData = new CorrectionData(FileInfoHelper.GetWhiteCorrectFileName(service.CameraInfo.InstrumentSN));
            using var blackCorrectionData = new CorrectionData(FileInfoHelper.GetBlackCorrectFileName(service.CameraInfo.InstrumentSN));

            // 光谱预处理：逐个样点的光谱，与原始数据相同（一行数据按波段存放）
            void PreSpectraOfLine(float[] line)
            {
                // The local function rewrites one BIL line frame in place. It extracts each
                // sample's spectrum, runs PreSpectra on it, and writes the result back at index
                // i*samples+y; with 4 samples and 3 bands, sample 1 band 2 is index 9.
                for (int y = 0; y < samples; y++)
                {
                    var spectrum = ScalingHandler.PreSpectra(spectraOfLine.ToPoint(line, samples, bands, y), spectralSmoothing, spectralFeatureScaling, new int[] { windowsSize });
                    for (int i = 0; i < bands; i++)
                        line[i * samples + y] = spectrum[i];
                }
            }

            // 矫正类型兼容处理：取较低等级
            if (selectedWhiteCorrectType > (int)whiteCorrectionData.Header.Type)
            {
                // Example: a selected value of 2 with a white file whose Type is 1 gives 1; a
                // selected value at or below the file's Type is kept.
                selectedWhiteCorrectType = (int)whiteCorrectionData.Header.Type;
            }
            var correctType = (E_WhiteCorrectType)selectedWhiteCorrectType;
            switch (correctType)
            {
                case E_WhiteCorrectType.Pixel:
                case E_WhiteCorrectType.Line:
                    // 逐点校正：预计算斜率/截距
                    // A line white gives each sample its own white; the point correction one white for all.
                    var (k, b) = correctType == E_WhiteCorrectType.Line
                        ? Calculate.LinearEquationFromLine(whiteCorrectionData, blackCorrectionData, isDeductBlack, null)
                        : Calculate.LinearEquationFromPoint(whiteCorrectionData, blackCorrectionData, samples, isDeductBlack, null);
                    // For Pixel and Line, k and b are computed once and reused for every frame, so
                    // each frame costs only the calibration and the preprocessing.
                    service.DataHandler.Spe.SaveWithHandleFrame(
                        speFilePath,
                        hdrCloned,
                        (x, frame) =>
                        {
                            // 逐点反射率校正处理
                            var data = Numbers.ToFloat(frame, dataType);
                            // Each frame is decoded from the source type to floats, calibrated
                            // with k and b, preprocessed, then packed into bytes to match the
                            // header's type 4.
                            data = spectraOfLine.ReflexCalibrationFromLine(data, k, b, samples, bands);
                            PreSpectraOfLine(data);
                            return FloatConvertByte(data);
                        },
                        rect,
                        null,
                        onProgress,
                        10,
                        cts);
                    break;
                case E_WhiteCorrectType.Surface:
                    // 逐面校正：实时计算斜率/截距
                    service.DataHandler.Spe.SaveWithHandleFrame(
                        speFilePath,
                        hdrCloned,
                        (x, frame) =>
                        {
                            // Here k and b depend on the frame index x, so they are recomputed for
                            // each frame from the open correction data.
                            var (k, b) = Calculate.LinearEquationFromSuface(x, whiteCorrectionData, blackCorrectionData, isDeductBlack, null);
                            // 逐面反射率校正处理
                            var data = Numbers.ToFloat(frame, dataType);
                            data = spectraOfLine.ReflexCalibrationFromLine(data, k, b, samples, bands);
                            PreSpectraOfLine(data);
                            return FloatConvertByte(data);
                        },
                        rect,
                        null, 
                        onProgress, 
                        10, 
                        cts);
                    break;
                // This case is reached when the capped value matches none of the three listed
                // cases. The raw, white and black steps for this camera have already run, but no
                // reflectance file is started.
                default:
                    // Any other value aborts the save.
                    throw new Exception("Correct type error");
            }
        }
        #endregion
    }

    /// <summary>
    /// 数据校验管理器（单例）
    /// 负责：反射率系数校验、白板/黑板校正文件校验
    /// </summary>
    public class DataVerify : PanTilt.Utils.ManagedSingleton<DataVerify>
    {
        /// <summary>
        /// 属性变更回调
        /// </summary>
        public PropertyChangedHandler PropertyChanged;

        /// <summary>
        /// 校正文件校验锁
        /// </summary>
        private object CheckCorrectionDataLock = new object();

        /// <summary>
        /// 属性变更回调初始化方法
        /// </summary>
        /// <param name="propertyChangedHandler">属性变更回调</param>
        public void Init(PropertyChangedHandler propertyChangedHandler)
        {
            // Init replaces any earlier handler. Until it is called, ResetSetting's callback does
            // nothing because of the null-conditional invoke.
            PropertyChanged = propertyChangedHandler;
        }

        #region 白板反射率校验

        /// <summary>
        /// 校验白板反射率系数有效性
        /// </summary>
        /// <returns>校验失败返回提示信息，成功返回null</returns>
        public string CheckReflexCoefficient()
        {
            // 读取白板光谱文件
            if (!(CamerasHelper.TupWhiteRef?.Count > 0))
            {
                // The white reference file is loaded only when TupWhiteRef is null or empty. Once
                // loaded it is reused, so a changed WhiteSpectralFileName is not read while data
                // remains. A non-empty result from LoadWhiteRefFile is an error message and is
                // returned as it is.
                var referenceFileName = FileInfoHelper.GetReflectityFileName(GlobalSettings.UserInfo.WhiteSpectralFileName);
                var readWhiteResult = CamerasHelper.LoadWhiteRefFile(referenceFileName);
                if (!string.IsNullOrEmpty(readWhiteResult))
                {
                    return readWhiteResult;
                }
            }

            // 匹配每台相机的波长系数
            foreach (var service in CamerasHelper.CameraServices)
            {
                // Each camera's wavelengths are matched against the reference. The first camera
                // without a match stops the loop, and the cameras before it keep their already
                // updated coefficients.
                var checkResult = CheckWhitecoefficient(service.CameraParamsSetting.WaveLength);
                if (checkResult == null)
                {
                    return string.Format(MultiLanguage.ToMultiLanguage("白板反射率数据与[{0}]的波长系数不匹配"), service.Caption);
                }
                // SaveReflectivityData's null check depends on this assignment having run.
                service.DataHandler.ReflexCoefficient = checkResult;
            }

            return null;
        }

        #endregion

        #region 白板/黑板校正文件校验

        /// <summary>
        /// 全局校正文件校验：先校验反射率，再校验所有相机的白板/黑板文件
        /// </summary>
        /// <returns>校验失败返回提示信息，成功返回null</returns>
        public string CheckCorrectionData()
        {
            // 加锁保证线程安全（防止并发保存触发重复校验）
            lock (CheckCorrectionDataLock)
            {
                // 校验白板反射率
                var checkResult = CheckReflexCoefficient();
                // The first failure message is returned, and no further checks run after a
                // failure.
                if (!string.IsNullOrEmpty(checkResult))
                {
                    return checkResult;
                }

                // 逐台校验每台相机的校正文件
                foreach (var service in CamerasHelper.CameraServices)
                {
                    // 校验黑板校正文件
                    var blackCheckResult = CheckCorrectionData(true, service);
                    // For each camera the black file is checked before the white one, so a camera
                    // missing both reports only the black problem.
                    if (!string.IsNullOrEmpty(blackCheckResult))
                    {
                        return blackCheckResult;
                    }
                    // 校验白板校正文件
                    var whiteCheckResult = CheckCorrectionData(false, service);
                    if (!string.IsNullOrEmpty(whiteCheckResult))
                    {
                        return whiteCheckResult;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 单台相机的校正文件校验（白板/黑板通用）
        /// </summary>
        /// <param name="isBlack">true=黑板，false=白板</param>
        /// <param name="service">相机服务</param>
        /// <returns>校验失败返回提示信息，成功返回null</returns>
        private string CheckCorrectionData(bool isBlack, CameraService service)
        {
            // 拼接文件路径（区分黑/白）
            var file = isBlack ? FileInfoHelper.GetBlackCorrectFileName(service.CameraInfo.InstrumentSN) : FileInfoHelper.GetWhiteCorrectFileName(service.CameraInfo.InstrumentSN);
            // The title only labels the message; the same checks apply to both kinds of file.
            var title = isBlack ? MultiLanguage.ToMultiLanguage("黑校正") : MultiLanguage.ToMultiLanguage("白校正");

            // 校正文件存在性校验
            if (!File.Exists(file))
            {
                // 重置显示设置
                ResetSetting();
                // This message names the camera by serial number, whereas CheckReflexCoefficient
                // uses the Caption.
                return string.Format(MultiLanguage.ToMultiLanguage("[{0}]的{1}数据不存在"), service.CameraInfo.InstrumentSN, title);
            }

            // 读取并校验文件参数（相机SN/采样数/波段数/波长系数）
            var data = new CorrectionData(file);
            // The header is read after Dispose; the comparison below uses only Header fields.
            data.Dispose();
            // A file matches when its serial, bands and wavelengths equal the camera's. Samples
            // must also match unless the file type is PIXEL: a PIXEL file of 1 sample passes on a
            // 640-sample camera, while a non-PIXEL file of that size fails.
            if (data.Header.CameraSN != service.CameraInfo.InstrumentSN || (data.Header.Samples != service.CameraParamsSetting.Samples.Value && data.Header.Type != CorrectionHeader.CorrectionType.PIXEL) || data.Header.Bands != service.CameraParamsSetting.Bands.Value || !CommonEx.FloatArrayEqual(data.Header.WaveLength, service.CameraParamsSetting.WaveLength))
            {
                // 重置显示设置
                ResetSetting();
                return string.Format(MultiLanguage.ToMultiLanguage("[{0}]的{1}数据参数与相机参数不匹配"), service.CameraInfo.InstrumentSN, title);
            }

            return null;
        }

        /// <summary>
        /// 重置相机显示设置到默认值
        /// </summary>
        private void ResetSetting()
        {
            // Resets the selected camera's display, whichever camera failed, then notifies through
            // PropertyChanged with ImageType.
            var displaySetting = CamerasHelper.CameraServiceSelected.DisplaySetting;
            // 重置光谱显示类型为默认
            displaySetting.SpecDisplayType = E_SpecDisplayType.SPID;
            // 重置图像显示类型为默认
            displaySetting.DisplayType     = E_DisplayType.PseudoColor;
            // 触发属性变更回调
            PropertyChanged?.Invoke(E_PropertyType.ImageType, null);
        }
        #endregion

        #region 内部工具方法

        /// <summary>
        /// 校验并匹配白板反射率系数与相机波长
        /// </summary>
        /// <param name="WaveLength">相机波长数组</param>
        /// <returns>对齐后的反射率系数，无匹配返回null</returns>
        internal float[]? CheckWhitecoefficient(float[] WaveLength)
        {
            // Null wavelengths or a reference that is not loaded return null, which
            // CheckReflexCoefficient reports as a wavelength mismatch.
            if (WaveLength == null || !(CamerasHelper.TupWhiteRef?.Count > 0))
            {
                return null;
            }

            // GetSignalByAppointWavelength does the resampling to the camera's wavelengths; a null
            // from it also counts as a mismatch for the caller.
            return Calculate.GetSignalByAppointWavelength(CamerasHelper.TupWhiteRef, WaveLength);
        }
        #endregion
    }
}
