/*
 * Drives one line-scan acquisition: StartGrab sizes and starts the camera grab, the camera's start
 * callback resets counters and queues and launches two thread-pool workers, and the frame callback
 * pushes each raw line into a queue. CalcPixelData takes lines off that queue, applies
 * dark-current and lens correction, passes each to a save queue and turns it into a preview row.
 * SavePixelData streams the corrected lines into a .spe file and, if it wrote at least one line,
 * writes the .hdr header and loads the result as Spe. The stop flags chain in order: the camera's
 * stop callback clears isGrabRunning, the compute loop drains and then clears isCaluRunning, and
 * the save loop drains and then clears IsThreadRunning. The finished Spe feeds the black and white
 * correction file writers and preview regeneration, while AutoExposure reuses the raw queue in
 * Calibration mode to scale the exposure time toward a target signal.
 */
using Cameras;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using FS2XCameras;
using Globalization;
using Hyperspectral;
using Hyperspectral.Images;
using Hyperspectral.LensCorrectionFile;
using Hyperspectral.ReflCharFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Hyperspectral.Tools;
using Log;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MileVo
{
    /// <summary>
    /// An instance is bound to one CameraService; all settings are read through that service, and
    /// the camera events it subscribes to run the acquisition pipeline.
    /// </summary>
    public class DataHandler
    {
        /// <summary>
        /// Line-interleaved helper used here for lens calibration and for averaging black line data
        /// to a point; dark subtraction itself goes through CamerasHelper.SpectraOfLine.
        /// </summary>
        private Hyperspectral.SpectralProc.SpectraOfLine spectraOfLine = Hyperspectral.SpectralProc.SpectraFactory.SpectraOfLine(EnumInterleave.LINE);

        private FS2XCamera camera;
        private CameraService service;
        /// <summary>
        /// Read through the service on every access, so a setting changed on the service is seen by
        /// the next grab or save.
        /// </summary>
        private BrireToCamModel.Entitys.CameraParamsSetting CameraParams
        {
            get { return service.CameraParamsSetting; }
        }
        private BrireToCamModel.Entitys.CorrectSetting CorrectConfig
        {
            get { return service.CorrectSetting; }
        }
        private BrireToCamModel.Entitys.DisplaySetting DisplayConfig
        {
            get { return service.DisplaySetting; }
        }
        /// <summary>
        /// 保存时使用的临时文件名
        /// </summary>
        private string saveFileName;
        /// <summary>
        /// Captured in StartGrab; SaveHDR, GetCorrectionHeader, lens correction and the preview
        /// bitmap width all use these values rather than the live settings.
        /// </summary>
        private int _samples;
        private int _bands;
        private BrireToCamModel.Entitys.AutoExposurePara autoExposure;
        /// <summary>
        /// 采集帧数量计数
        /// </summary>
        private int _grabQuantity = 0;
        /// <summary>
        /// 计算帧数量计数
        /// </summary>
        private int _calcQuantity = 0;
        /// <summary>
        /// 保存帧数量计数
        /// </summary>
        private int _saveQuantity = 0;
        /// <summary>
        /// isGrabRunning is set by StartGrab and cleared by the camera stop callback; the compute
        /// loop keeps running while it is set or raw frames remain.
        /// </summary>
        private bool isGrabRunning;
        /// <summary>
        /// Held true by the compute worker; the save loop keeps running while it is set or frames
        /// still wait to be written.
        /// </summary>
        private bool isCaluRunning;
        /// <summary>
        /// 获取的采集数据
        /// </summary>
        private ConcurrentQueue<GrabData> _pixelData = new ConcurrentQueue<GrabData>();
        /// <summary>
        /// 等待保存的数据帧
        /// </summary>
        private ConcurrentQueue<GrabData> _waitSaveData = new ConcurrentQueue<GrabData>();
        /// <summary>
        /// 镜头校正模式
        /// </summary>
        private EnumLensAdjustMode? _lensAdjustMode;
        /// <summary>
        /// A Black grab always requests this many frames, whatever the sample count or line zone.
        /// </summary>
        private const int BlackFrameCount = 100;

        /// <summary>
        /// The service must already hold a camera, because SetNewCamera reads service.Camera
        /// straight away and subscribes to its events.
        /// </summary>
        public DataHandler(CameraService service)
        {
            this.service = service;
            SetNewCamera(service);
        }

        /// <summary>
        /// Reference comparison, so a caller can tell whether SetNewCamera is needed after the
        /// service's camera changes.
        /// </summary>
        public bool IsSameCamera(FS2XCamera newCamera)
        {
            return this.camera == newCamera;
        }

        /// <summary>
        /// Handlers are attached with +=, and nothing in this class detaches them from a previous
        /// camera.
        /// </summary>
        public void SetNewCamera(CameraService service)
        {
            this.camera = service.Camera;
            camera.GrabedData += new GrabedDataEvent(Camera_GrabedData);
            camera.GrabStarted += new GrabStartedEvent(Camera_GrabStarted);
            camera.GrabStopped += new GrabStoppedEvent(Camera_GrabStopped);
        }
        /// <summary>
        /// 相机视频数据回调
        /// </summary>
        /// <param name="grabData"></param>
        private void Camera_GrabedData(GrabData grabData)
        {
            // Runs on the camera's callback; frames queue in arrival order, and the compute worker
            // (or CalcExposure during auto exposure) removes them.
            _pixelData.Enqueue(grabData);
            _grabQuantity += 1;
        }

        /// <summary>
        /// Clears the white point and region selection; the measured cube is disposed only on
        /// request, and the Spe reference itself is kept.
        /// </summary>
        public void MyDispose(bool disSpe = false)
        {
            WhitePoint = null;
            WhiteRect = null;
            if (disSpe)
            {
                Spe?.Dispose();
            }
        }

        /// <summary>
        /// 开始采集
        /// </summary>
        /// <param name="grabType"></param>
        public void StartGrab(E_GrabType grabType = E_GrabType.Expore, string dir = null, int number = 0)
        {
            // A second call while a grab or its workers are still active returns silently rather
            // than throwing.
            if (isGrabRunning || this.IsThreadRunning)
                return;

            isGrabRunning = true;

            GrabType = grabType;

            // count is what camera.StartGrab receives: by default the sample count, scaled by the
            // line zone when not all zones are enabled, e.g. 640 samples with a zone Size of 0.25
            // gives Math.Round(160.0) = 160.
            _samples = (int)CameraParams.Samples.Value;
            _lensAdjustMode = null;

            int count = _samples;

            if (!(service.CameraParamsSetting.LineZone.AllZoneEnable))
            {
                var zoneSize = service.CameraParamsSetting.LineZone.Size;
                count = (int)Math.Round(zoneSize * _samples);
            }

            // Lens-adjust grabs ignore the zone and use the full sample count; Black grabs use the
            // fixed frame count; every other type keeps the zone-based count.
            if (grabType == E_GrabType.LensAdjust)
            {
                count = _samples;
            }
            else if (grabType == E_GrabType.Black)
            {
                count = BlackFrameCount;
            }
            _bands = (int)CameraParams.Bands.Value;

            // The base name gets ".spe" and ".hdr" added in SavePixelData; with a directory it is
            // brireto_{SN}_{number}, otherwise brireto_{SN} under the application file path.
            if (!string.IsNullOrEmpty(dir))
            {
                this.saveFileName = Path.Combine(dir, string.Format("brireto_{0}_{1}", CameraParams.InstrumentSN, number));
            }
            else
            {
                this.saveFileName = FileInfoHelper.ToLocalPath(Path.Combine(BrireToCamModel.Settings.GlobalSettings.ApplyInfo.AppFilePath, "brireto_" + CameraParams.InstrumentSN));
            }

            // On any failure the grab is stopped and the flag cleared so a later StartGrab is not
            // blocked, then the original exception is rethrown.
            try
            {
                if (!camera.IsOpen)
                    throw new Exception(MultiLanguage.ToMultiLanguage("相机未连接"));

                // When the camera already reports a grab, the method returns without starting
                // another.
                if (camera.IsGrab)
                    return;
                camera.StartGrab(CameraParams.FrameRate.Value, count, (int)CameraParams.SampleBinning.Value);
            }
            catch
            {
                this.StopGrab();
                isGrabRunning = false;
                throw;
            }

        }
        /// <summary>
        /// 停止采集
        /// </summary>
        public void StopGrab()
        {
            // A failure is rethrown as a localized message with the camera's exception kept as the
            // inner exception.
            try
            {
                if (camera.IsGrab)
                {
                    camera.StopGrab();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(MultiLanguage.ToMultiLanguage("停止采集失败"), ex);
            }
        }
        /// <summary>
        /// 相机开始视频采集回调
        /// </summary>
        private void Camera_GrabStarted()
        {
            // The worker threads start from this callback, not from StartGrab, so they begin only
            // once the camera confirms the grab.
            Console.WriteLine("开始采集命令回调：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            OpenThread();
        }

        /// <summary>
        /// 开启线程
        /// </summary>
        private void OpenThread()
        {
            // Fresh queues and zeroed counters come before the early return, so a Calibration grab
            // also starts clean; it then leaves the raw queue to CalcExposure and starts no
            // workers.
            if (this.IsThreadRunning) return;

            _pixelData = new ConcurrentQueue<GrabData>();
            _waitSaveData = new ConcurrentQueue<GrabData>();
            _grabQuantity = 0;
            _calcQuantity = 0;
            _saveQuantity = 0;
            if (GrabType == E_GrabType.Calibration)
            {
                return;
            }
            // Clearing MeasuredImage also empties the preview rows; the previous cube is disposed
            // only when it holds raw data.
            this.MeasuredImage = null;
            if (this.Spe?.Raw != null)
            {
                Spe?.Dispose();
                this.Spe = null;
            }

            // Both flags are set before either worker is queued; otherwise a save worker that
            // started first would see isCaluRunning false and an empty queue and finish at once.
            this.IsThreadRunning = true;
            this.isCaluRunning = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(CalcPixelData), null);
            ThreadPool.QueueUserWorkItem(new WaitCallback(SavePixelData), null);
        }

        /// <summary>
        /// 相机停止采集回调
        /// </summary>
        private void Camera_GrabStopped()
        {
            // Only the flag changes here; the compute loop still drains every frame already queued
            // before it stops.
            isGrabRunning = false;//停止标志
        }

        #region -->获取黑（白）校正数据
        /// <summary>
        /// Returns null data unless dark subtraction is enabled, the grab is an exposure grab, the
        /// file exists, its band count matches and its exposure is within 10 of the current one,
        /// e.g. 5 against 12 differs by 7 and is used. The type defaults to Line when no file is
        /// read.
        /// </summary>
        private (CorrectionHeader.CorrectionType, float[] blackCorrectionData) GetBlackCorrectionData()
        {
            var blackType = CorrectionHeader.CorrectionType.Line;
            float[] blackCorrectionData = null;
            string black_path = FileInfoHelper.GetBlackCorrectFileName(CameraParams.InstrumentSN);
            if (CorrectConfig.DeductDarkcurrent && GrabType == E_GrabType.Expore &&
                File.Exists(black_path))
            {
                // The file is disposed once its data has been copied out, so only the float array
                // stays in use for the rest of the grab.
                using (CorrectionData blackData = new CorrectionData(black_path))
                {
                    blackType = blackData.Header.Type;
                    if (blackData.Bands == _bands && Math.Abs(blackData.Header.ExposureTime - CameraParams.ExposureTime.Value) < 10)
                    {
                        if (blackType == CorrectionHeader.CorrectionType.Point)
                            blackCorrectionData = blackData.GetPointData();
                        else
                            blackCorrectionData = blackData.GetLineData();
                    }
                }
            }

            return (blackType, blackCorrectionData);
        }

        /// <summary>
        /// A null array leaves the frame untouched; otherwise grabData.Values is replaced with the
        /// subtracted result, using point data (one spectrum) or line data (one spectrum per
        /// sample) according to the file type.
        /// </summary>
        private void CalculateBlackCalibration(GrabData grabData, CorrectionHeader.CorrectionType blackType, float[] blackCorrectionData, int dataType)
        {
            if (blackCorrectionData == null)
                return;

            if (blackType == CorrectionHeader.CorrectionType.Point)
            {
                grabData.Values = CamerasHelper.SpectraOfLine.BlackCalibrationFormPoint(grabData.Values,
                    blackCorrectionData,
                    grabData.Samples,
                    grabData.Bands,
                    dataType);
            }
            else
            {
                grabData.Values = CamerasHelper.SpectraOfLine.BlackCalibrationFormLine(grabData.Values,
                blackCorrectionData,
                grabData.Samples,
                grabData.Bands, dataType);
            }
        }

        /// <summary>
        /// sampleReverse starts from the camera's direction and is flipped when a .briretolens
        /// header is reversed, e.g. camera Reverse and header true gives false. Text files yield a
        /// Custom LensAdjustInfo, .briretolens files a LensCorrectionData whose header type sets
        /// _lensAdjustMode, and a null path or other extension yields no lens data.
        /// </summary>
        private void GetLensCorrectionData(out bool sampleReverse, out LensAdjustInfo lensCorrectionData1, out LensCorrectionData lensCorrectionData2, out int[] lensTargetBands, out float[] lensLineCofficients)
        {
            lensCorrectionData1 = null;
            lensCorrectionData2 = null;
            lensTargetBands = null;
            lensLineCofficients = null;

            sampleReverse = CameraParams.SampleDirection.Value == EnumDirection.Reverse;
            if (CorrectConfig.IsLensCorrect && GrabType == E_GrabType.Expore)
            {
                string filepath = FileInfoHelper.GetLensCorrectFileName(CorrectConfig.LensCorrectFileName);
                if (filepath != null)
                {
                    if (filepath.EndsWith(".briretolenstxt") || filepath.EndsWith(".txt"))
                    {
                        lensCorrectionData1 = LensAdjustInfo.FromFile(filepath);
                        _lensAdjustMode = EnumLensAdjustMode.Custom;
                    }
                    else if (filepath.EndsWith(".briretolens"))
                    {
                        lensCorrectionData2 = new LensCorrectionData(filepath);
                        _lensAdjustMode = (EnumLensAdjustMode)lensCorrectionData2.Header.Type;
                        sampleReverse = sampleReverse != lensCorrectionData2.Header.SampleReverse;

                        // Target band indexes are looked up only when the camera reports
                        // wavelengths; otherwise they stay null and the file's own band layout is
                        // used.
                        if (CameraParams.WaveLength != null)
                            lensTargetBands = lensCorrectionData2.GetTargetWaveIndex(CameraParams.WaveLength);


                        // For Line files the coefficients do not depend on the frame, so they are
                        // read once here (row 0); other file types leave them null and
                        // CalculateLensCorrection fetches them per frame.
                        if (lensCorrectionData2.Header.Type == LensCorrectionHeader.CorrectionType.Line)
                        {
                            if (lensTargetBands != null)
                            {
                                lensLineCofficients = lensCorrectionData2.GetTargetLineData(0, lensTargetBands, _samples, sampleReverse);
                            }
                            else
                            {
                                lensLineCofficients = lensCorrectionData2.GetLineData();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// _calcQuantity counts frames already processed, so it is the zero-based index of the
        /// current frame; per-frame coefficients and the surface calibration both use it as the
        /// line position.
        /// </summary>
        private void CalculateLensCorrection(GrabData grabData, int dataType, LensAdjustInfo lensCorrectionData1, LensCorrectionData lensCorrectionData2, int[] lensTargetBands, float[] lensLineCofficients, bool sampleReverse)
        {
            if (CorrectConfig.IsLensCorrect && GrabType == E_GrabType.Expore)
            {
                if (lensCorrectionData1 != null)
                {
                    spectraOfLine.SufaceLensCalibration(grabData.Values, _calcQuantity, grabData.Samples, grabData.Bands, dataType, lensCorrectionData1.Surface, lensCorrectionData1.Bands, lensCorrectionData1.Samples);
                }
                else if (lensCorrectionData2 != null)
                {
                    var coefficients = lensLineCofficients;
                    if (lensLineCofficients == null)
                    {
                        if (lensTargetBands != null)
                        {
                            coefficients = lensCorrectionData2.GetTargetLineData(_calcQuantity, lensTargetBands, _samples, sampleReverse);
                        }
                        else
                        {
                            // Maps the frame index proportionally onto the file's lines and clamps
                            // to the last one, e.g. 500 file lines and 1000 samples give 0.5,
                            // frame 301 gives 150.5 rounded away from zero to 151, and frame 1500
                            // gives 750 clamped to 499.
                            float lenpLine = (float)lensCorrectionData2.Lines / (float)_samples;
                            int line = (int)Math.Round(_calcQuantity * lenpLine, MidpointRounding.AwayFromZero);
                            line = Math.Min(lensCorrectionData2.Lines - 1, line);
                            coefficients = lensCorrectionData2.GetFaceData(line);
                        }
                    }

                    // With target bands the coefficients already match the frame's bands; without
                    // them the file's band and sample counts are passed along with the
                    // coefficients.
                    if (lensTargetBands != null)
                    {
                        spectraOfLine.LineLensCalibration(grabData.Values,
                        grabData.Samples,
                        grabData.Bands,
                        dataType,
                        coefficients);
                    }
                    else
                    {
                        spectraOfLine.LineLensCalibration(grabData.Values,
                        grabData.Samples,
                        grabData.Bands,
                        dataType,
                        coefficients,
                        lensCorrectionData2.Header.Bands,
                        lensCorrectionData2.Samples);
                    }
                }
            }
        }

        /// <summary>
        /// 计算采集的数据
        /// </summary>
        /// <param name="obj"></param>
        private void CalcPixelData(object obj)
        {
            // Correction data is loaded once per grab, before the loop, so files changed during a
            // grab take effect only at the next one.
            isCaluRunning = true;

            try
            {
                var (blackType, blackData) = GetBlackCorrectionData();

                GetLensCorrectionData(out var sampleReverse, out var lensData1, out var lensData2, out var lensTargetBands, out var lensLineCofficients);


                // Exits only when the grab has stopped and the raw queue is empty; an empty queue
                // while grabbing is polled every 2 ms.
                while (isGrabRunning || _pixelData.Count > 0)
                {
                    if (!_pixelData.TryDequeue(out var grabData))
                    {
                        Thread.Sleep(2);
                        continue;
                    }

                    // Codes match the header DataType written by SaveHDR: 1 for 8-bit pixels, 12
                    // for every other format.
                    int dataType = grabData.PixelFormat == EnumPixelFormat.Pixel8bit ? 1 : 12;
                    // Dark subtraction comes before lens correction, and the same corrected object
                    // then goes to both the save queue and the preview.
                    CalculateBlackCalibration(grabData, blackType, blackData, dataType);
                    CalculateLensCorrection(grabData, dataType, lensData1, lensData2, lensTargetBands, lensLineCofficients, sampleReverse);

                    // Queued for saving before the preview row is built, so disk writing does not
                    // wait on rendering.
                    _waitSaveData.Enqueue(grabData);

                    var imgbytes = GrabDataToRGBData(grabData);

                    // The lock is needed because the MeasuredImage getter trims and copies the
                    // same list from another thread.
                    lock (olock)
                    {
                        _imageBytes.Add(imgbytes);
                    }

                    // Incremented only after the frame is done, so it stays the zero-based index
                    // of the next frame for lens correction.
                    _calcQuantity += 1;

                }
                // Disposed only when the loop ends normally; on an exception the catch below logs
                // it and does not rethrow, because this runs on a thread-pool thread.
                lensData2?.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine("计算采集数据发生异常：" + ex.Message);
                LogTool.WriteLog("计算采集数据发生异常：" + ex.Message);
            }
            finally
            {
                Console.WriteLine("_grabQuantity=" + _grabQuantity);
                Console.WriteLine("_calcQuantity=" + _calcQuantity);
                Console.WriteLine("计算采集数据结束");
                // Clearing this lets the save worker finish once its queue is drained; StopGrab in
                // finally makes sure the camera stops even when the loop ended with an exception.
                isCaluRunning = false;
                StopGrab();
            }
        }
        #endregion

        /// <summary>
        /// 在后台保存pixel数据
        /// </summary>
        /// <param name="obj"></param>
        private async void SavePixelData(object obj)
        {
            // Runs as an async void thread-pool callback, so the flag resets in finally happen
            // after the last awaited write. Frames are written back to back in dequeue order,
            // which is the line order the header describes.
            string hdr_path = saveFileName + ".hdr";
            string spe_path = saveFileName + ".spe";
            try
            {
                // 1 << 19 = 524288 bytes for the write buffer; the stream is opened for
                // asynchronous I/O to match WriteAsync.
                int BUFFER_SIZE = 1 << 19;

                using (FileStream fsWrite = new FileStream(spe_path, FileMode.Create, FileAccess.Write, FileShare.Write, BUFFER_SIZE, true))
                {
                    // Ends only when the compute worker has finished and every processed frame is
                    // written; an empty queue is polled every 5 ms.
                    while (isCaluRunning || _waitSaveData.Count > 0)
                    {
                        if (_waitSaveData.TryDequeue(out var graData))
                        {
                            await fsWrite.WriteAsync(graData.Values, 0, graData.Values.Length);
                            _saveQuantity += 1;
                        }
                        else
                        {
                            Thread.Sleep(5);
                        }
                    }
                    Console.WriteLine("_saveQuantity=" + _saveQuantity);
                }

                // With no saved lines no header is written and Spe is not replaced.
                if (_saveQuantity > 0)
                {
                    SaveHDR(hdr_path);
                    Spe = new SPE(spe_path);
                }
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("Error saving pixel data: " + ex.Message);
                Console.WriteLine("Error saving pixel data:" + ex.Message);

            }
            finally
            {
                // Clearing this releases the StartGrab guard and makes WaitSaveCount report 0; new
                // empty queues drop any leftover frames.
                IsThreadRunning = false;
                _pixelData = new ConcurrentQueue<GrabData>();
                _waitSaveData = new ConcurrentQueue<GrabData>();
                LogTool.WriteLog(string.Format("--------------------------------保存采集数据结束, 采集帧数{0},计算帧数{1},保存帧数{2}", _grabQuantity, _calcQuantity, _saveQuantity));
            }

        }

        /// <summary>
        /// RGB display writes separate band indexes and thresholds; every other display type,
        /// including Custom, writes the grey index and threshold for all three channels.
        /// </summary>
        private void SaveHDR(string hdr_path)
        {
            bool rgb = DisplayConfig.DisplayType == E_DisplayType.RGB;
            uint r = rgb ? DisplayConfig.IndexR : DisplayConfig.IndexGrey;
            uint g = rgb ? DisplayConfig.IndexG : DisplayConfig.IndexGrey;
            uint b = rgb ? DisplayConfig.IndexB : DisplayConfig.IndexGrey;

            float trd = rgb ? DisplayConfig.ThresholdR : DisplayConfig.ThresholdGrey;
            float trg = rgb ? DisplayConfig.ThresholdG : DisplayConfig.ThresholdGrey;
            float trb = rgb ? DisplayConfig.ThresholdB : DisplayConfig.ThresholdGrey;

            // Lines is the count of lines actually saved, not the count requested; dark and lens
            // flags are recorded only for exposure grabs, the only grabs where those corrections
            // are applied. SampleReverse records the camera setting alone, not the value combined
            // with the lens file.
            var mHeader = new HDR()
            {
                Samples = _samples,
                Lines = _saveQuantity,
                Bands = _bands,
                HeaderOffset = 0,
                DataType = CameraParams.PixelFormat.Value == EnumPixelFormat.Pixel8bit ? 1 : 12,
                Interleave = EnumInterleave.LINE,
                DefaultBands = new uint[] { r, g, b },
                WaveLength = CameraParams.WaveLength,
                DefaultThresholds = new float[3] { trd, trg, trb },
                SpaceBinning = (uint)CameraParams.SampleBinning.Value,
                SpectrumBinning = (uint)CameraParams.BandBinning.Value,
                GrabMethod = EnumMeasureMethod.Push,
                ExposureTime = CameraParams.ExposureTime.Value,
                Gain = CameraParams.Gain.Value,
                FXModel = CameraParams.DisplayModel,
                SN = CameraParams.InstrumentSN,
                DeductingDarkCurrent = CorrectConfig.DeductDarkcurrent && GrabType == E_GrabType.Expore,
                LensAdjust = CorrectConfig.IsLensCorrect && GrabType == E_GrabType.Expore,
                LensAdjustMode = _lensAdjustMode,
                SampleReverse = CameraParams.SampleDirection.Value == EnumDirection.Reverse,
                BandReverse = CameraParams.BandDirection.Value == EnumDirection.Reverse,
            };

            HDR.Save(hdr_path, mHeader);
        }

        /// <summary>
        /// Defaults describe one line covering all samples; black headers hold raw data with no
        /// reflectance coefficients, white headers are marked Divide and carry ReflexCoefficient.
        /// Callers change Type, Lines or Samples afterwards as needed.
        /// </summary>
        private CorrectionHeader GetCorrectionHeader(bool isblack = true)
        {
            CorrectionHeader hdr = new CorrectionHeader()
            {
                VersionCode = 1,
                Lines = 1,//本次保存的数据行
                Samples = _samples,
                SamplesBinning = (int)CameraParams.SampleBinning.Value,
                Bands = _bands,
                BandsBinning = (int)CameraParams.BandBinning.Value,
                ExposureTime = CameraParams.ExposureTime.Value,
                FrameRate = CameraParams.FrameRate.Value,
                Gain = CameraParams.Gain.Value,
                CameraSN = CameraParams.InstrumentSN,
                DataType = isblack ? CorrectionHeader.CorrectionDataType.RawData : CorrectionHeader.CorrectionDataType.Divide,
                SaveType = EnumInterleave.LINE,
                Type = CorrectionHeader.CorrectionType.Line,
                WaveLength = CameraParams.WaveLength,
                ReflexCoefficient = isblack ? null : ReflexCoefficient
            };

            return hdr;
        }

        /// <summary>
        /// 保存黑校正数据
        /// </summary>
        public void SaveBlackCalibrationData()
        {
            // Averages every line of the finished cube into one line and writes it to the same
            // path GetBlackCorrectionData reads, so the next exposure grab uses it when band count
            // and exposure match. Any failure, including no cube, is only logged.
            try
            {
                string path = FileInfoHelper.GetBlackCorrectFileName(CameraParams.InstrumentSN);
                CorrectionHeader hdr = GetCorrectionHeader();
                float[] blackData = CamerasHelper.SpectraOfSPE.GetAveragedFrameFromMultiple(Spe, 0, Spe.Lines, 1);
                using (var data = new CorrectionData(hdr))
                {
                    data.AddLineData(0, blackData);
                    data.CreateVerificationCode();
                    data.Save(path);
                }
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("保存黑校正文件异常", ex);
            }
        }
        /// <summary>
        /// 保存白校正数据
        /// </summary>
        public void SaveWhiteCalibrationData()
        {
            // Branches on CamerasHelper.CurrentGrabType, not on this handler's GrabType; an
            // unrecognized type throws, and the catch below logs it so no file is written.
            try
            {
                string path = FileInfoHelper.GetWhiteCorrectFileName(CameraParams.InstrumentSN);
                CorrectionHeader hdr = GetCorrectionHeader(false);
                if (CamerasHelper.CurrentGrabType == E_GrabType.LensAdjust)//镜头校正白校正文件
                {
                    // A lens-adjust white file keeps every line as its own row (Face type), each
                    // converted to float from the header's data type.
                    hdr.Type = CorrectionHeader.CorrectionType.Face;
                    hdr.Lines = Spe.Lines;
                    using (var data = new CorrectionData(hdr))
                    {
                        for (int i = 0; i < Spe.Lines; i++)
                        {
                            data.AddLineData(i, Hyperspectral.Tools.Numbers.ToFloat(Spe[i], Spe.Hdr.DataType));
                        }
                        data.CreateVerificationCode();
                        data.Save(path);
                    }
                }
                else if (CamerasHelper.CurrentGrabType == E_GrabType.White)
                {
                    // A White grab stores a single spectrum, so the header is cut down to one
                    // sample; with neither a point nor a region selected nothing is saved.
                    hdr.Type = CorrectionHeader.CorrectionType.Point;
                    hdr.Samples = 1;
                    // When both are set, the point is used and the region is ignored.
                    if (WhitePoint != null || WhiteRect != null)
                    {
                        float[] whiteData = null;
                        using (var lensHelper = new LensCorrectionHelper(service))
                        {
                            if (WhitePoint != null)
                            {
                                whiteData = Spe[WhitePoint.Value];
                                var coft = lensHelper.GetPointLensCoffcients(WhitePoint.Value.X, WhitePoint.Value.Y);
                                // Lens coefficients are applied only when their length equals the
                                // band count; otherwise the raw spectrum is kept.
                                if (coft?.Length == whiteData.Length)
                                {
                                    for (int i = 0; i < whiteData.Length; i++)
                                    {
                                        whiteData[i] /= coft[i];
                                    }
                                }
                            }
                            else //框选区域计算白校正数据
                            {
                                // One spectrum per pixel, stored row-major relative to the region
                                // origin, e.g. a region at (10,20) of width 5 puts pixel (12,21)
                                // at (21-20)*5+(12-10) = 7; the spectra are then averaged band by
                                // band.
                                var floats = new float[WhiteRect.Value.Width * WhiteRect.Value.Height][];
                                service.DataHandler.Spe.ParallelFor(WhiteRect.Value, (x, y, progress, data) =>
                                {
                                    int index = (y - WhiteRect.Value.Y) * WhiteRect.Value.Width + (x - WhiteRect.Value.X);
                                    var coft = lensHelper.GetPointLensCoffcients(x, y);
                                    if (coft?.Length == data.Length)
                                    {
                                        for (int i = 0; i < data.Length; i++)
                                        {
                                            data[i] /= coft[i];
                                        }
                                    }
                                    floats[index] = data;
                                });
                                whiteData = floats.ToAverage();
                            }
                        }
                        // When the cube was dark-subtracted, the black spectrum is added back so
                        // the saved white includes the dark level, e.g. 800 plus black 60 gives
                        // 860. Line black data is first averaged across samples to one spectrum;
                        // nothing is added when the band counts differ.
                        if (Spe.Hdr.DeductingDarkCurrent == true && whiteData != null)
                        {
                            using (var blackData = new CorrectionData(FileInfoHelper.GetBlackCorrectFileName(service.CameraInfo.SerialNumber)))
                            {
                                float[] black = null;
                                if (blackData.Header.Type == CorrectionHeader.CorrectionType.Point)
                                {
                                    black = blackData.GetPointData();
                                }
                                else
                                {
                                    var data = blackData.GetLineData();
                                    black = spectraOfLine.AverageToPoint(data, blackData.Samples, blackData.Bands);
                                }
                                if (blackData.Bands == whiteData.Length)
                                {
                                    for (int j = 0; j < whiteData.Length; j++)
                                    {
                                        whiteData[j] += black[j];
                                    }
                                }
                            }
                        }
                        using (var Wdata = new CorrectionData(hdr))
                        {
                            Wdata.AddLineData(0, whiteData);
                            Wdata.CreateVerificationCode();
                            Wdata.Save(path);
                        }
                    }
                }
                else if (CamerasHelper.CurrentGrabType == E_GrabType.LineWhiteGrab)
                {
                    // A line white file keeps one line: every line of the grab averaged.
                    using (var data = new CorrectionData(hdr))
                    {
                        data.AddLineData(0, CamerasHelper.SpectraOfSPE.GetAveragedFrameFromMultiple(Spe, 0, Spe.Lines, 1));
                        data.CreateVerificationCode();
                        data.Save(path);
                    }
                }
                else
                {
                    // Thrown inside the try, so it ends up only in the log below.
                    throw new Exception("未知的 GrabType");
                }
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("保存白校正文件异常", ex);
            }
        }

        public int ProgressRGB { get; private set; }

        public void ClearProgress()
        {
            ProgressRGB = 0;
        }

        /// <summary>
        /// 按当前显示设置重新生成已采集图像的预览（MeasuredImage），ProgressRGB 从 0 到 100 报告进度
        /// </summary>
        public void CalBestImage()
        {
            // Rebuilds the preview from the saved cube with the current display settings; header
            // DataType 0 or 1 is treated as 8-bit, anything else as 16-bit.
            ProgressRGB = 0;
            var spe = Spe;
            if (spe != null)
            {
                this.MeasuredImage = null;
                var pixelFormat = spe.Hdr.DataType == 0 || spe.Hdr.DataType == 1 ? EnumPixelFormat.Pixel8bit : EnumPixelFormat.Mono16;
                for (int i = 0; i < spe.Lines; i++)
                {
                    var imgbytes = GrabDataToRGBData(new GrabData { Samples = spe.Samples, Bands = spe.Bands, PixelFormat = pixelFormat, Values = spe[i] });
                    lock (olock)
                    {
                        _imageBytes.Add(imgbytes);
                    }
                    // Held at 99 or below during the loop so 100 means finished, e.g. 250 lines at
                    // i = 124 gives 125*100/250 = 50. It is set to 100 even when there is no cube.
                    ProgressRGB = Math.Min(99, (i + 1) * 100 / spe.Lines);
                }
            }
            ProgressRGB = 100;
        }

        /// <summary>
        /// Set by OpenThread and cleared when the save worker ends; AutoExposure also sets and
        /// clears it directly to drive CalcExposure.
        /// </summary>
        public bool IsThreadRunning { get; private set; }
        public E_GrabType GrabType { get; set; }

        /// <summary>
        /// 实时显示的图片数据
        /// </summary>
        private readonly object olock = new object();
        /// <summary>
        /// Each entry is one preview row of Samples*3 bytes; the MeasuredImage getter trims the
        /// list to the newest imageFrameNumber rows.
        /// </summary>
        private List<byte[]> _imageBytes = new List<byte[]>();
        private Bitmap _measuredImage;

        /// <summary>
        /// Custom and RGB use three separate bands and thresholds, Grey repeats the grey ones, and
        /// any other type leaves band 0 and threshold 0 on all channels.
        /// </summary>
        private (ValueTuple<int, int, int>, ValueTuple<float, float, float>) GetChannelThreshold()
        {
            ValueTuple <int, int, int> indexsRGB = new ValueTuple<int, int, int>() ;
            ValueTuple<float, float, float> thresholdRGB = new ValueTuple<float, float, float>();

            switch (DisplayConfig.DisplayType)
            {
                case E_DisplayType.Custom:
                case E_DisplayType.RGB:
                    indexsRGB.Item1 = (int)DisplayConfig.IndexR;
                    indexsRGB.Item2 = (int)DisplayConfig.IndexG; 
                    indexsRGB.Item3 = (int)DisplayConfig.IndexB; 
                    thresholdRGB.Item1 = DisplayConfig.ThresholdR;
                    thresholdRGB.Item2 = DisplayConfig.ThresholdG;
                    thresholdRGB.Item3 = DisplayConfig.ThresholdB;
                    break;
                case E_DisplayType.Grey:
                    indexsRGB.Item1 = (int)DisplayConfig.IndexGrey;
                    indexsRGB.Item2 = (int)DisplayConfig.IndexGrey;
                    indexsRGB.Item3 = (int)DisplayConfig.IndexGrey;
                    thresholdRGB.Item1 = DisplayConfig.ThresholdGrey;
                    thresholdRGB.Item2 = DisplayConfig.ThresholdGrey;
                    thresholdRGB.Item3 = DisplayConfig.ThresholdGrey;
                    break;
                default:
                    break;
            }

            return (indexsRGB, thresholdRGB);
            }

        /// <summary>
        /// Frames are band-major within a line, so sample y of band b sits at b*Samples+y, e.g. 640
        /// samples, band 50, sample 10 gives 32010. Each value is divided by its channel threshold
        /// and scaled to 255, e.g. 2048/4096*255 = 127.5 before ToByte.
        /// </summary>
        private unsafe byte[] GrabDataToRGBData(GrabData grabData)
        {
            var (channelIndexes, channelThresholds) = this.GetChannelThreshold();

            var data = new byte[grabData.Samples * 3];
            Parallel.For(0, grabData.Samples, (y) =>
            {
                try
                {
                    // The array is pinned per sample because this runs in parallel; in 16-bit mode
                    // the indexes count 2-byte elements through the ushort pointer.
                    fixed (byte* values = grabData.Values)
                    {
                        byte red = 0;
                        byte green = 0;
                        byte blue = 0;

                        int redIndex = y + channelIndexes.Item1 * grabData.Samples;
                        int greenIndex = y + channelIndexes.Item2 * grabData.Samples;
                        int blueIndex = y + channelIndexes.Item3 * grabData.Samples;

                        if (grabData.PixelFormat == EnumPixelFormat.Pixel8bit)
                        {
                            blue = (values[blueIndex] / channelThresholds.Item3 * 255f).ToByte();
                            green = (values[greenIndex] / channelThresholds.Item2 * 255f).ToByte();
                            red = (values[redIndex] / channelThresholds.Item1 * 255f).ToByte();
                        }
                        else
                        {
                            ushort* voluesWord = (ushort*)values;

                            blue = ((*(ushort*)(voluesWord + blueIndex)) / channelThresholds.Item3 * 255f).ToByte();
                            green = ((*(ushort*)(voluesWord + greenIndex)) / channelThresholds.Item2 * 255f).ToByte();
                            red = ((*(ushort*)(voluesWord + redIndex)) / channelThresholds.Item1 * 255f).ToByte();
                        }

                        // Bytes are stored blue, green, red for each sample; a sample whose read
                        // throws is skipped by the empty catch and stays 0.
                        data[y * 3] = blue;
                        data[y * 3 + 1] = green;
                        data[y * 3 + 2] = red;
                    }
                }
                catch { }
            });

            return data;
        }

        /// <summary>
        /// With no pending rows the getter returns a clone of the last bitmap or null; otherwise it
        /// keeps only the newest 2*Samples rows (1280 for 640 samples) and returns a freshly built
        /// cached bitmap, not a clone. The setter replaces the cached bitmap and empties the row
        /// list.
        /// </summary>
        public Bitmap MeasuredImage
        {
            get
            {
                if (_imageBytes.Count == 0)
                {
                    if (_measuredImage != null)
                        return (Bitmap)_measuredImage.Clone();
                    else
                        return null;
                }


                byte[][] arr = null;
                lock (olock)
                {
                    if (_imageBytes.Count > imageFrameNumber)
                    {
                        _imageBytes.RemoveRange(0, _imageBytes.Count - imageFrameNumber);
                    }

                    arr = _imageBytes.ToArray();
                }
                if (arr.Length > 0)
                {
                    // Height is the number of rows kept and width is the sample count captured at
                    // StartGrab.
                    _measuredImage = Hyperspectral.Images.Images.ToBitmap(arr, arr.Length, _samples);
                }
                else
                {
                    _measuredImage = null;
                }
                return _measuredImage;
            }
            set
            {
                _measuredImage = value;
                _imageBytes.Clear();
            }
        }

        /// <summary>
        /// Assigned only by the save worker after a grab and disposed by MyDispose or the next
        /// grab.
        /// </summary>
        public SPE Spe { get; private set; }

        /// <summary>
        /// 反射率系数文件数据
        /// </summary>
        public float[] ReflexCoefficient { get; set; }

        /// <summary>
        /// 白校正选点
        /// </summary>
        public Point? WhitePoint { get; set; }

        /// <summary>
        /// 白校正选区域
        /// </summary>
        public Rectangle? WhiteRect { get; set; }

        /// <summary>
        /// 等待保存的数据帧数量
        /// </summary>
        public int WaitSaveCount
        {
            get
            {
                // Counts frames not yet written, in both queues, and reports 0 once the save
                // worker has finished.
                if (!IsThreadRunning) return 0;
                return _waitSaveData.Count + _pixelData.Count;
            }
        }

        /// <summary>
        /// 已经保存的数据帧数量
        /// </summary>
        public int SaveGrabCount => _saveQuantity;

        /// <summary>
        /// 拍摄图像帧数（取决于图像行数 lines）
        /// </summary>
        private int imageFrameNumber => _samples * 2;

        #region -->自动曝光

        /// <summary>
        /// Switches to CAM mode (and returns if that fails), then repeats short Calibration grabs,
        /// scaling the exposure each pass, while the time is valid, the average is more than 500
        /// from the target and ep_num is at most 10, which allows at most 11 passes. It then
        /// returns to Internal mode, applies the new exposure and sets the highest frame rate.
        /// </summary>
        public void AutoExposure()
        {
            autoExposure = new AutoExposurePara()
            {
                AutoExposure = true,
                Calculating = false,
                OldAcquisitionFrameRate = CameraParams.FrameRate.Value,
                OldExposureTime = CameraParams.ExposureTime.Value,
                MaxSignal = CameraParams.BitSize,
                NewAcquisitionFrameRate = CameraParams.FrameRate.Value,
            };

            int ep_num = 0;

            if (!camera.SetWorkingMode(EnumWorkingMode.CAM)) return;

            do
            {

                _grabQuantity = 0;
                ep_num++;

                Console.WriteLine("计算次数:" + ep_num);
                autoExposure.Calculating = autoExposure.AutoExposure;
                camera.SetExposureTime(autoExposure.NewExposureTime);
                // A Calibration grab gets fresh queues from OpenThread but no workers, so
                // CalcExposure below is the only consumer of the raw queue.
                StartGrab(E_GrabType.Calibration);
                // Set here because OpenThread returns before setting it for Calibration;
                // CalcExposure loops only while it is true.
                IsThreadRunning = true;
                Task.Run(() =>
                {
                    CalcExposure(null);
                });
                int count = 0;
                // Waits up to 500 * 10 ms, about 5 s, for CalcExposure to clear Calculating.
                while (autoExposure.Calculating && count < 500)
                {
                    count++;
                    Thread.Sleep(10);
                }
                Console.WriteLine("等待次数：" + count);
                // Clearing the flag lets CalcExposure leave its loop if it is still waiting for
                // frames.
                if (camera.IsGrab)
                {
                    IsThreadRunning = false;
                    StopGrab();
                }

                Console.WriteLine("是否为有效时间：" + autoExposure.IsValidExposureTime + "目标信号量：" + autoExposure.TargetSignal + "平均信号量：" + autoExposure.AverageSignal);

            } while (autoExposure.IsValidExposureTime && ((Math.Abs(autoExposure.TargetSignal - autoExposure.AverageSignal) > 500) && ep_num <= 10));
            Console.WriteLine("算出来的曝光时间为" + autoExposure.NewExposureTime);
            var state = camera.SetWorkingMode(EnumWorkingMode.Internal);
            camera.SetExposureTime(autoExposure.NewExposureTime);
            camera.SetAcquisitionFrameRate(camera.GetAcquisitionFrameRate().Max);
            Console.WriteLine("设置为CAM模式" + state);
        }

        /// <summary>
        /// For each frame it keeps the top 40% of the per-sample band maxima (256 of 640 samples),
        /// stops after GrabQuantity frames, then averages the top half of everything kept. With no
        /// frames it only clears Calculating and keeps the exposure.
        /// </summary>
        private void CalcExposure(object objEvent)
        {
            List<ushort> valuesTemp = new List<ushort>();
            int num = 0;
            while (IsThreadRunning || _pixelData.Count > 0)
            {
                if (_pixelData.TryDequeue(out var grabData) == false)
                {
                    Thread.Sleep(5);
                    continue;
                }
                var maxs = GetMaxWaveLength(grabData);
                valuesTemp.AddRange(maxs.AsParallel().OrderByDescending(i => i).Take((int)(maxs.Length * 0.4)));
                num++;
                if (num >= autoExposure.GrabQuantity)
                {
                    Console.WriteLine("已接到十帧数据");
                    break;
                }
            }
            if (valuesTemp.Count == 0)
            {
                autoExposure.Calculating = false;
                return;
            }
            autoExposure.AverageSignal = valuesTemp
                .AsParallel().OrderByDescending(i => i)
                .Take((int)(valuesTemp.Count * 0.5)).Average(i => i);
            // Scales exposure linearly with signal, e.g. target 3000, current exposure 10 and
            // average 1500 give 20.
            autoExposure.NewExposureTime = (float)((autoExposure.TargetSignal) * autoExposure.NewExposureTime / autoExposure.AverageSignal);
            autoExposure.Calculating = false;
            valuesTemp = null;
        }

        /// <summary>
        /// 获取每个像素点的最大信号量
        /// </summary>
        /// <param name="grabData"></param>
        /// <returns></returns>
        public static ushort[] GetMaxWaveLength(GrabData grabData)
        {
            if (grabData.PixelFormat == EnumPixelFormat.Pixel8bit)
            {
                return GetMaxWaveLength8bit(grabData);
            }
            return GetMaxWaveLength16bit(grabData);
        }

        /// <summary>
        /// An exception stops the loop, and samples not yet reached stay 0.
        /// </summary>
        private static ushort[] GetMaxWaveLength8bit(GrabData grabData)
        {
            ushort[] maxValues = new ushort[grabData.Samples];
            try
            {
                for (int i = 0; i < grabData.Samples; i++)
                {
                    maxValues[i] = GetWaveLengthBySample8bit(i, grabData).Max();//最大信号量
                }
            }
            catch
            {
            }

            return maxValues;
        }

        /// <summary>
        /// Same as the 8-bit version, with any sample not reached after an exception left at 0.
        /// </summary>
        private static ushort[] GetMaxWaveLength16bit(GrabData grabData)
        {
            ushort[] maxValues = new ushort[grabData.Samples];
            try
            {
                for (int i = 0; i < grabData.Samples; i++)
                {
                    maxValues[i] = GetWaveLengthBySample16bit(i, grabData).Max();//最大信号量
                }
            }
            catch
            {
            }

            return maxValues;
        }

        /// <summary>
        /// Reads one sample across every band with a stride of Samples bytes, e.g. 640 samples,
        /// sample 3, band 2 gives byte 1283.
        /// </summary>
        private static unsafe ushort[] GetWaveLengthBySample8bit(int sample, GrabData grabData)
        {
            ushort[] waveLength = new ushort[grabData.Bands];
            try
            {
                fixed (byte* data = grabData.Values)
                {
                    for (int i = 0; i < grabData.Bands; i++)
                    {
                        waveLength[i] = (data + sample)[i * grabData.Samples];
                    }
                }
            }
            catch { }

            return waveLength;
        }

        /// <summary>
        /// Same layout in 2-byte elements: the short pointer offset counts elements, so sample 3,
        /// band 2 with 640 samples is element 1283, byte offset 2566, read as unsigned.
        /// </summary>
        private static unsafe ushort[] GetWaveLengthBySample16bit(int sample, GrabData grabData)
        {
            ushort[] waveLength = new ushort[grabData.Bands];
            try
            {
                fixed (byte* data = grabData.Values)
                {
                    for (int i = 0; i < grabData.Bands; i++)
                    {
                        waveLength[i] = *((ushort*)((short*)data + sample + i * grabData.Samples));
                    }
                }
            }
            catch { }

            return waveLength;
        }

        #endregion

    }
}
