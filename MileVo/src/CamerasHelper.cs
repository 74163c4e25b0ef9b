/*
 * Static hub that keeps every camera service that has been found, coordinates grabs across all
 * connected cameras and the preview cameras, and loads the white reference reflectance table.
 * GetCameraServices discovers services. After connection, InitCamaraDataHandlers gives each one a
 * DataHandler and a LensHelper and hooks its grab start and stop callbacks. StartAllGrabAsync
 * records the cameras in grabServices under grabLock. Each GrabStarted counts towards
 * AllCamera_GrabStarted, while each GrabStopped, and the end of starting, run CheckAllGrabStopped,
 * which raises AllCamera_GrabStopped once no camera is still grabbing. Grabbing and auto exposure
 * call DataHandler without a null check, so InitCamaraDataHandlers must run first.
 */
using BrireToCamModel.Enums;
using Cameras;
using FS2XCameras;
using Globalization;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Log;
using NPOI.SS.UserModel;
using PreviewCameras;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MileVo
{
    /// <summary>
    /// 所有相机的服务：查找、采集、校正数据与白板反射率文件。
    /// </summary>
    public static class CamerasHelper
    {
        /// <summary>某台相机的连接状态改变</summary>
        public static Action AllCameraConnectedStatusChange;

        /// <summary>本次采集的相机都已开始</summary>
        public static Action AllCamera_GrabStarted;

        /// <summary>本次采集的相机都已停止</summary>
        public static Action AllCamera_GrabStopped;

        public static Action AllPreviewCamera_Started;

        public static Action AllPreviewCamera_Stopped;

        /// <summary>
        /// Guards grabServices, isGrabbing, isStarting and startedCount, which both the starting
        /// task and camera callbacks touch.
        /// </summary>
        private static readonly object grabLock = new object();
        /// <summary>
        /// The cameras of the current grab, replaced at each start.
        /// </summary>
        private static List<CameraService> grabServices = new List<CameraService>();
        /// <summary>
        /// True from StartAllGrabAsync until CheckAllGrabStopped raises the stopped event;
        /// callbacks outside that window are ignored.
        /// </summary>
        private static bool isGrabbing;
        /// <summary>
        /// True while cameras are still being started, so an early stop from one camera cannot end
        /// the grab before the rest have begun.
        /// </summary>
        private static bool isStarting;
        private static int startedCount;
        /// <summary>
        /// Null until PreviewCameraServices is first read.
        /// </summary>
        private static List<PreviewCameraService> previewCameraServices;

        /// <summary>已添加（连接过）的相机</summary>
        public static List<CameraService> CameraServices { get; } = new List<CameraService>();

        /// <summary>
        /// A new list on each read, filtered by Connected at that moment.
        /// </summary>
        public static List<CameraService> ConnectedCameraServices => CameraServices.Where(i => i.Connected).ToList();

        /// <summary>预览相机（第一次使用时查找）</summary>
        public static List<PreviewCameraService> PreviewCameraServices => previewCameraServices ?? (previewCameraServices = PreviewCameraService.GetPreviewCameraServices());

        public static CameraService CameraServiceSelected { get; set; }

        public static bool IsPreview { get; set; }

        public static bool ExistsCameraConnected => CameraServices.Exists(i => i.Connected);

        /// <summary>
        /// Reading this looks up the preview cameras if that has not happened yet.
        /// </summary>
        public static bool ExistsPreviewCameraConnected => PreviewCameraServices.Count > 0;

        /// <summary>有已连接的相机带黑校正快门</summary>
        public static bool ExistsBlackCalibrationShutter => ConnectedCameraServices.Exists(i => i.BlackCalibrationShutter);

        /// <summary>已连接的相机都带黑校正快门</summary>
        public static bool AllBlackCalibrationShutter
        {
            get
            {
                var services = ConnectedCameraServices;
                // Without the Count check, All would return true for no connected cameras.
                return services.Count > 0 && services.All(i => i.BlackCalibrationShutter);
            }
        }

        /// <summary>当前（最近一次）采集的类型</summary>
        public static E_GrabType CurrentGrabType { get; set; }

        /// <summary>白板反射率：波长 → 反射率</summary>
        public static Dictionary<float, float> TupWhiteRef { get; set; }

        public static SpectraOfLine SpectraOfLine { get; } = SpectraFactory.SpectraOfLine(EnumInterleave.LINE);

        public static SpectraOfSPE SpectraOfSPE { get; } = SpectraFactory.SpectraOfSPE(EnumInterleave.LINE);

        /// <summary>
        /// 查找相机。已添加的相机保留原服务（连接状态不变）；已连接但这次没有找到的也保留。
        /// </summary>
        public static List<CameraService> GetCameraServices()
        {
            var result = new List<CameraService>();
            foreach (var info in FS2XEnumerate.GetCameraInfos())
            {
                // An existing service is reused by serial number, so its connection survives; new
                // services are not added to CameraServices here.
                var service = GetCameraService(info.SerialNumber) ?? new CameraService { CameraInfo = info };
                // The driver check is redone on every call, for new and reused services alike.
                service.IsDriverInstalled = DriverInstallHelper.CheckDriverInstallation(info.SensorType.ToString());
                // Prevents a duplicate when two found cameras share a serial number and map to the
                // same service.
                if (!result.Contains(service))
                    result.Add(service);
            }
            // Connected cameras that this enumeration did not report are kept in the result.
            result.AddRange(CameraServices.Where(i => i.Connected && !result.Contains(i)));
            return result;
        }

        public static CameraService GetCameraService(string sn)
        {
            // Returns null when no service matches; a service without CameraInfo never matches a
            // non-null serial.
            return CameraServices.FirstOrDefault(i => i.CameraInfo?.SerialNumber == sn);
        }

        public static void SetSelectedCamera(string sn)
        {
            CameraServiceSelected = GetCameraService(sn);
        }

        /// <summary>
        /// 为已连接的相机准备采集（DataHandler）与镜头（LensHelper）；换了相机对象的重新挂接。
        /// </summary>
        public static void InitCamaraDataHandlers()
        {
            foreach (var service in ConnectedCameraServices)
            {
                // A DataHandler is created or rebound only when missing or attached to another
                // camera object; otherwise continue skips the event hookup so handlers are not
                // attached twice.
                if (service.DataHandler == null)
                {
                    service.DataHandler = new DataHandler(service);
                }
                else if (!service.DataHandler.IsSameCamera(service.Camera))
                {
                    service.DataHandler.SetNewCamera(service);
                }
                else
                {
                    continue;
                }
                service.Camera.GrabStarted += Camera_GrabStarted;
                service.Camera.GrabStopped += Camera_GrabStopped;
                // Created once and kept when the camera object changes.
                if (service.LensHelper == null)
                    service.LensHelper = new LensHelper(service);
            }
        }

        /// <summary>
        /// 所有已连接的相机开始采集。dir 不为空时存为 dir\brireto_SN_number（连续采集）。
        /// </summary>
        public static async Task StartAllGrabAsync(E_GrabType grabType, string dir = null, int number = 0)
        {
            var services = ConnectedCameraServices;
            if (services.Count == 0)
                throw new Exception("请先连接相机".ToMultiLanguage());
            // Set before any StartGrab so that start and stop callbacks from early cameras are
            // counted against this grab.
            lock (grabLock)
            {
                CurrentGrabType = grabType;
                grabServices = services;
                startedCount = 0;
                isStarting = true;
                isGrabbing = true;
            }
            try
            {
                // Cameras are started one after another off the calling thread; if one StartGrab
                // throws, the rest are not started and the exception surfaces after the finally
                // block.
                await Task.Run(() =>
                {
                    foreach (var service in services)
                    {
                        service.DataHandler.StartGrab(grabType, dir, number);
                    }
                });
            }
            finally
            {
                lock (grabLock)
                {
                    isStarting = false;
                }
                // A camera may have finished while the others were still being started.
                CheckAllGrabStopped();
            }
        }

        public static async Task StopAllGrabAsync()
        {
            await Task.Run(() =>
            {
                foreach (var service in ConnectedCameraServices)
                {
                    // Stops every connected camera, including ones outside this grab; cameras
                    // without a DataHandler are skipped.
                    service.DataHandler?.StopGrab();
                }
            });
        }

        private static void Camera_GrabStarted()
        {
            bool all;
            lock (grabLock)
            {
                if (!isGrabbing)
                    return;
                // With 3 cameras, the third callback makes the count 3 and fires the event; a
                // fourth callback gives 4, so it does not fire again.
                startedCount++;
                all = startedCount == grabServices.Count;
            }
            if (all)
                AllCamera_GrabStarted?.Invoke();
        }

        private static void Camera_GrabStopped()
        {
            CheckAllGrabStopped();
        }

        private static void CheckAllGrabStopped()
        {
            lock (grabLock)
            {
                // A camera whose Camera is null counts as stopped; setting isGrabbing false below
                // makes the stopped event fire at most once per grab.
                if (!isGrabbing || isStarting || grabServices.Exists(i => i.Camera?.IsGrab ?? false))
                    return;
                isGrabbing = false;
            }
            // Not on the camera's thread: the handler waits for the saving to finish.
            Task.Run(() => AllCamera_GrabStopped?.Invoke());
        }

        public static async Task StartAllPreviewCameraAsync()
        {
            // Preview cameras start one after another; the started event is raised only if none of
            // them throws.
            await Task.Run(() =>
            {
                foreach (var previewCameraService in PreviewCameraServices)
                {
                    previewCameraService.Start();
                }
            });
            AllPreviewCamera_Started?.Invoke();
        }

        public static async Task StopAllPreviewCameraAsync()
        {
            await Task.Run(() =>
            {
                foreach (var previewCameraService in PreviewCameraServices)
                {
                    previewCameraService.Stop();
                }
            });
            AllPreviewCamera_Stopped?.Invoke();
        }

        /// <summary>
        /// 预览前各相机回到预览位置。Cameras 的相机没有扫描机构的接口，位置不变。
        /// </summary>
        public static void SetAllCameraPreviewPosition()
        {
        }

        /// <summary>
        /// 保存本次采集的黑（或白）校正数据
        /// </summary>
        public static async Task SaveAllCalibrationDataAsync(bool black)
        {
            await Task.Run(() =>
            {
                // Only cameras whose DataHandler holds Spe data are saved; others are skipped.
                foreach (var service in ConnectedCameraServices.Where(i => i.DataHandler?.Spe != null))
                {
                    if (black)
                        service.DataHandler.SaveBlackCalibrationData();
                    else
                        service.DataHandler.SaveWhiteCalibrationData();
                }
            });
        }

        /// <summary>
        /// 带黑校正快门的相机：true 打开快门，false 关闭（黑校正）
        /// </summary>
        public static void SetBlackCalibrationShutter(bool open)
        {
            foreach (var service in ConnectedCameraServices.Where(i => i.BlackCalibrationShutter))
            {
                // Cameras without a shutter are left untouched.
                service.Camera.SetMechanicalShutter(open ? EnumMechanicalShutter.On : EnumMechanicalShutter.Off);
            }
        }

        /// <summary>
        /// 各已连接相机依次自动曝光，在调用的界面线程上进行：开始采集时图像控件要同步调用这个线程
        /// </summary>
        public static void AutoExposure()
        {
            foreach (var service in ConnectedCameraServices)
            {
                // Needs a DataHandler on every connected camera.
                service.DataHandler.AutoExposure();
            }
        }

        public static void SaveAllConfig()
        {
            // Covers every added camera with settings, connected or not.
            foreach (var service in CameraServices.Where(i => i.CameraParamsSetting != null))
            {
                service.SaveConfig();
            }
        }

        public static void CloseAllCameras()
        {
            foreach (var service in ConnectedCameraServices)
            {
                service.CloseCamera();
            }
        }

        public static void ClearAllProgress()
        {
            foreach (var service in CameraServices)
            {
                service.DataHandler?.ClearProgress();
            }
        }

        /// <summary>已连接相机的数据都已保存完</summary>
        public static bool GetAllCompleted()
        {
            // True when no camera is connected; a camera without a DataHandler counts as done.
            return ConnectedCameraServices.All(i => !(i.DataHandler?.IsThreadRunning ?? false));
        }

        public static int GetAllWaitSaveCount()
        {
            return ConnectedCameraServices.Sum(i => i.DataHandler?.WaitSaveCount ?? 0);
        }

        /// <summary>本次采集保存的帧数合计</summary>
        public static int GetAllGrabCount()
        {
            return ConnectedCameraServices.Sum(i => i.DataHandler?.SaveGrabCount ?? 0);
        }

        /// <summary>
        /// 所选相机中最慢的预览图计算进度（0–100）；没有相机时为 100
        /// </summary>
        public static int GetSelectedProgress(string[] instruments)
        {
            // instruments must not be null; serials not found are ignored.
            var services = CameraServices.Where(i => i.DataHandler != null && instruments.Contains(i.CameraInfo.SerialNumber)).ToList();
            // The slowest wins: progress values 40 and 90 give 40.
            return services.Count == 0 ? 100 : services.Min(i => i.DataHandler.ProgressRGB);
        }

        /// <summary>
        /// 所有已连接相机采集一次所需的磁盘空间（字节）
        /// </summary>
        public static long GetCollectOnceSpace()
        {
            long space = 0;
            foreach (var service in ConnectedCameraServices)
            {
                var setting = service.CameraParamsSetting;
                long samples = setting.Samples.Value;
                // A full line zone, or none set, counts as many lines as samples; otherwise Size
                // scales them, e.g. 0.5 of 1024 samples gives 512 lines.
                long lines = (setting.LineZone?.AllZoneEnable ?? true) ? samples : (long)Math.Round(setting.LineZone.Size * samples);
                // Any format other than 8-bit counts 2 bytes per value.
                long bytesPerValue = setting.PixelFormat.Value == EnumPixelFormat.Pixel8bit ? 1 : 2;
                // Example: 1024 samples, full zone, 300 bands, 2 bytes give 1024 × 1024 × 300 × 2
                // = 629,145,600 bytes.
                space += lines * samples * setting.Bands.Value * bytesPerValue;
            }
            return space;
        }

        /// <summary>
        /// 读取白板反射率文件（xlsx、xls、csv、.briretoref：每行 波长, 反射率），成功时返回 null
        /// </summary>
        public static string LoadWhiteRefFile(string filePath)
        {
            // Problems come back as a message rather than an exception, and TupWhiteRef stays
            // unchanged on every failure.
            if (string.IsNullOrEmpty(filePath))
                return "请选择白板反射率文件".ToMultiLanguage();
            if (!File.Exists(filePath))
                return "白板反射率文件不存在".ToMultiLanguage();
            var extension = Path.GetExtension(filePath).ToLowerInvariant();
            // A repeated wavelength keeps the last value read.
            var whiteRef = new Dictionary<float, float>();
            try
            {
                switch (extension)
                {
                    case ".xlsx":
                    case ".xls":
                        // FileShare.ReadWrite lets the file be read while another program has it
                        // open for writing.
                        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var workbook = WorkbookFactory.Create(stream))
                        {
                            // Only the first sheet is read.
                            var sheet = workbook.GetSheetAt(0);
                            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                            {
                                var row = sheet.GetRow(r);
                                // Rows whose first two cells are not numbers, such as a heading,
                                // are skipped.
                                if (row != null && TryGetCellValue(row.GetCell(0), out var wave) && TryGetCellValue(row.GetCell(1), out var value))
                                    whiteRef[wave] = value;
                            }
                        }
                        break;
                    case ".csv":
                    case ".briretoref":
                        foreach (var line in File.ReadAllLines(filePath))
                        {
                            // Empty entries are dropped, so "400, 0.98" gives two parts; extra
                            // columns are ignored.
                            var parts = line.Split(new[] { ',', ';', '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length >= 2 && TryParse(parts[0], out var wave) && TryParse(parts[1], out var value))
                                whiteRef[wave] = value;
                        }
                        break;
                    default:
                        // Returns before the count check, with its own message.
                        return "文件类型不支持".ToMultiLanguage();
                }
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("读取白板反射率文件异常", ex);
                // A read error drops any rows already parsed, so the failure message below is
                // returned.
                whiteRef.Clear();
            }
            // A heading row is skipped; a file with no wavelength/value row is refused.
            if (whiteRef.Count == 0)
                return "解析白板反射率文件失败，请检查".ToMultiLanguage();
            // Replaced only after at least one row was parsed.
            TupWhiteRef = whiteRef;
            return null;
        }

        private static bool TryParse(string text, out float value)
        {
            // Invariant culture makes "0.98" parse in any locale, and CSV quotes are stripped:
            // "\"450.5\"" gives 450.5.
            return float.TryParse(text.Trim().Trim('"'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static bool TryGetCellValue(ICell cell, out float value)
        {
            value = 0;
            if (cell == null)
                return false;
            // A formula cell is read by its cached result type, so the value saved in the file is
            // used.
            switch (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType)
            {
                case CellType.Numeric:
                    // The double is narrowed to float.
                    value = (float)cell.NumericCellValue;
                    return true;
                case CellType.String:
                    return TryParse(cell.StringCellValue, out value);
                // Boolean, blank and error cells are rejected.
                default:
                    return false;
            }
        }
    }
}
