/*
 * Runs the camera service layer end to end against a simulated camera. It covers discovery and
 * connection, capture to SPE/HDR files, numbered continuous capture, black and white references
 * with dark-current and lens correction, auto exposure, copying settings to a second camera, and
 * loss of connection. The SIMCAM_COUNT environment variable sets how many simulated cameras
 * discovery finds. The SimCam collection keeps these tests from running in parallel, since they
 * share CamerasHelper's static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using Cameras;
using FS2XCameras;
using Globalization;
using Hyperspectral.ReflCharFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.Tools;
using MileVo;
using Xunit;

namespace Tests.MileVo
{
    [Collection("SimCam")]
    public class CameraServiceJobTests : MileVoTestBase
    {
        [Fact]
        public void FindConnectSetAndReconnect_RestoresSavedParameters()
        {
            // Discovery returns each camera found, and the test keeps the one sensor type it
            // expects.
            var found = CamerasHelper.GetCameraServices();
            var service = found.Single(i => i.CameraInfo.SensorType == FS2XSensorType.CamH);
            Assert.Equal("BTH00001", service.CameraInfo.SerialNumber);
            // For this camera the instrument serial equals the sensor serial.
            Assert.Equal(service.CameraInfo.SerialNumber, service.CameraInfo.InstrumentSN);
            // The service must report the same driver state as the installer helper gives for that
            // sensor name.
            Assert.Equal(DriverInstallHelper.CheckDriverInstallation("CamH"), service.IsDriverInstalled);
            Assert.NotNull(DriverInstallHelper.GetDriverOption(service.CameraInfo.SensorType.ToString()));

            Connect(service);
            Assert.True(service.Connected);
            // Connecting leaves display, correction and camera config files for the serial number.
            foreach (var file in new[] { FileInfoHelper.GetDisplayConfigFileName("BTH00001"), FileInfoHelper.GetCorrectConfigFileName("BTH00001"), FileInfoHelper.GetCameraConfigFileName("BTH00001") })
                Assert.True(File.Exists(file), file);
            // Visible camera: red snapped from 620 nm to the nearest band.
            Assert.InRange(service.DisplaySetting.ChannelR, 615, 625);
            // ChannelR must be exactly the wavelength at IndexR, so the snapped value and its
            // index agree.
            Assert.Equal(service.CameraParamsSetting.WaveLength[service.DisplaySetting.IndexR], service.DisplaySetting.ChannelR);

            // Set a parameter on the camera: the service follows through ParamChanged.
            Assert.True(service.Camera.SetExposureTime(5000));
            Assert.Equal(5000, service.CameraParamsSetting.ExposureTime.Value);

            bool closed = false;
            // Subscribed before closing, so the event is seen.
            service.Camera.CameraClosed += () => closed = true;
            service.CloseCamera();
            Assert.True(closed);
            Assert.False(service.Connected);

            // Someone else changes the device in between; connecting again puts the saved value back.
            using (var other = FS2XEnumerate.InitCamera(service.CameraInfo))
            {
                other.OpenCamera();
                other.SetExposureTime(7000);
            }
            Connect(service);
            // Both the device and the settings read 5000, so reconnecting wrote the saved value to
            // the camera instead of adopting the device's 7000.
            Assert.Equal(5000, service.Camera.GetExposureTime().Value);
            Assert.Equal(5000, service.CameraParamsSetting.ExposureTime.Value);
        }

        [Fact]
        public void CaptureOnce_WritesSpeAndHdrWithTheFrames()
        {
            var service = ConnectAll().Single();
            ShortScan(service);
            // The expected line count is 2% of Samples, rounded.
            int lines = (int)Math.Round(0.02f * service.CameraParamsSetting.Samples.Value);

            GrabAndWait(E_GrabType.Grab);

            // A single capture is written to the application file folder under a fixed base name
            // ending in the serial number.
            var basePath = Path.Combine(GlobalSettings.ApplyInfo.AppFilePath, "brireto_BTH00001");
            Assert.Equal(lines, service.DataHandler.SaveGrabCount);
            Assert.Equal(lines, CamerasHelper.GetAllGrabCount());
            Assert.Contains("interleave = bil", File.ReadAllText(basePath + ".hdr"));
            var hdr = HDR.FromFile(basePath + ".hdr");
            Assert.Equal(lines, hdr.Lines);
            Assert.Equal(EnumInterleave.bil, hdr.Interleave);
            // File length equals lines × samples × bands, so each value takes one byte in this
            // capture.
            Assert.Equal((long)lines * hdr.Samples * hdr.Bands, new FileInfo(basePath + ".spe").Length);
            Assert.Equal(lines, service.DataHandler.Spe.Lines);
            Assert.NotNull(service.DataHandler.MeasuredImage);

            // Redrawing the preview after a display change (ImageViewCtrl, MainViewModel.CalculateAllChannels).
            CamerasHelper.ClearAllProgress();
            // Recomputes the preview; progress for this serial reaches 100, and the image is one
            // pixel wide per captured line.
            service.DataHandler.CalBestImage();
            Assert.Equal(100, CamerasHelper.GetSelectedProgress(new[] { "BTH00001" }));
            Assert.Equal(lines, service.DataHandler.MeasuredImage.Width);
        }

        [Fact]
        public void ContinuousCapture_WritesNumberedFilesIntoTheFolder()
        {
            var service = ConnectAll().Single();
            ShortScan(service);
            var dir = Path.Combine(Path.GetTempPath(), "milevo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Lens correction switched on with no file chosen: refused by the check, and a grab that
            // starts anyway still saves its frames.
            service.CorrectSetting.IsLensCorrect = true;
            // The check returns the serial in brackets followed by the translated message.
            Assert.Equal("[BTH00001]" + "请选择镜头校正文件".ToMultiLanguage(), CommonEx.VerifyLensCorrectFile());
            try
            {
                // Grabs into dir with 3 as the last argument, and the output file names end in _3.
                GrabAndWait(E_GrabType.Grab, dir, 3);
                Assert.True(service.DataHandler.SaveGrabCount > 0);
                Assert.True(File.Exists(Path.Combine(dir, "brireto_BTH00001_3.spe")));
                Assert.Equal(service.DataHandler.SaveGrabCount, HDR.FromFile(Path.Combine(dir, "brireto_BTH00001_3.hdr")).Lines);
            }
            finally
            {
                // Releases the data handler before its folder is deleted.
                service.DataHandler.MyDispose(true);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void BlackAndWhiteReferences_ThenCaptureWithDarkCurrentAndLensCorrection()
        {
            // The Toupcam camera has a calibration shutter: closed for the black reference as MainForm does it.
            var service = ConnectAll(FS2XSensorType.Toupcam).Single();
            ShortScan(service);
            var sn = service.CameraInfo.SerialNumber;
            // The sensor reports a calibration shutter, so the shutter calls below apply.
            Assert.True(CamerasHelper.AllBlackCalibrationShutter);

            CamerasHelper.SetBlackCalibrationShutter(false);
            GrabAndWait(E_GrabType.BlackGrab);
            CamerasHelper.SetBlackCalibrationShutter(true);
            // true saves the black reference; the white saves further down pass false.
            CamerasHelper.SaveAllCalibrationDataAsync(true).GetAwaiter().GetResult();
            float darkLevel;
            using (var black = new CorrectionData(FileInfoHelper.GetBlackCorrectFileName(sn)))
            {
                Assert.Equal(CorrectionHeader.CorrectionType.Line, black.Header.Type);
                Assert.Equal(CorrectionHeader.CorrectionDataType.BlackCorrection, black.Header.DataType);
                // The black file holds a single averaged line although 100 lines were captured.
                Assert.Equal(1, black.Header.Lines);
                Assert.Equal(100, service.DataHandler.Spe.Lines);
                // Mean dark value, used below to bound the corrected captures.
                darkLevel = black.GetLineData(0).Average();
            }

            // One reflectance value per band for the white target; it must appear in the white
            // file's header.
            service.DataHandler.ReflexCoefficient = Enumerable.Repeat(0.99f, (int)service.CameraParamsSetting.Bands.Value).ToArray();
            // Surface white (WhiteGrab) takes every sample as a line: a 2 GB float file for this sensor, not run here.
            foreach (var (grabType, type) in new[] { (E_GrabType.LineWhiteGrab, CorrectionHeader.CorrectionType.Line), (E_GrabType.White, CorrectionHeader.CorrectionType.Point) })
            {
                GrabAndWait(grabType);
                // The white point is set before saving; the point white is read from that
                // position.
                service.DataHandler.WhitePoint = new System.Drawing.Point(10, 5);
                CamerasHelper.SaveAllCalibrationDataAsync(false).GetAwaiter().GetResult();
                using (var white = new CorrectionData(FileInfoHelper.GetWhiteCorrectFileName(sn)))
                {
                    Assert.Equal(type, white.Header.Type);
                    Assert.Equal(CorrectionHeader.CorrectionDataType.WhiteCorrection, white.Header.DataType);
                    Assert.Equal(sn, white.Header.CameraSN);
                    Assert.Equal(0.99f, white.Header.ReflexCoefficient[0]);
                    // The point white is the spectrum captured at the white point.
                    if (type == CorrectionHeader.CorrectionType.Point)
                        Assert.Equal(service.DataHandler.Spe[service.DataHandler.WhitePoint.Value], white.GetPointData(0, 0));
                }
            }

            // Plain capture, well above the dark level; then the same with the dark file subtracted and a lens file of 0.5.
            GrabAndWait(E_GrabType.Grab);
            double plain = Mean(service.DataHandler.Spe);
            // The dark level must stay below a tenth of the plain mean, so its subtraction can be
            // seen.
            Assert.InRange(darkLevel, 0, plain / 10);
            var lensFile = "sim.briretolenstxt";
            // A 1×1 lens file with coefficient 0.5 for both line and surface modes.
            LensAdjustInfo.Save(FileInfoHelper.GetLensCorrectFileName(lensFile), new LensAdjustInfo
            {
                Bands = 1,
                Samples = 1,
                Line = { [0] = new[] { 0.5f } },
                Surface = { [0] = new[] { new[] { 0.5f } } },
            });
            service.CorrectSetting.DeductDarkcurrent = true;
            service.CorrectSetting.IsLensCorrect = true;
            service.CorrectSetting.LensCorrectFileName = lensFile;
            // An empty string means the check found no problem.
            Assert.Equal(string.Empty, CommonEx.VerifyCalibrationFile());
            Assert.Equal(string.Empty, CommonEx.VerifyLensCorrectFile());

            GrabAndWait(E_GrabType.Grab);
            var hdr = service.DataHandler.Spe.Hdr;
            Assert.True(hdr.DeductingDarkCurrent);
            Assert.True(hdr.LensAdjust);
            // The header records that the lens correction used the surface mode.
            Assert.Equal(EnumLensAdjustMode.surface, hdr.LensAdjustMode);
            // The expected mean is about half of plain minus dark; the range allows 0.4 to 0.6 of
            // it.
            Assert.InRange(Mean(service.DataHandler.Spe), (plain - darkLevel) * 0.4, (plain - darkLevel) * 0.6);

            service.CorrectSetting.DeductDarkcurrent = false;
            GrabAndWait(E_GrabType.Grab);
            Assert.False(service.DataHandler.Spe.Hdr.DeductingDarkCurrent);
            // Without dark subtraction only the 0.5 lens factor remains.
            Assert.InRange(Mean(service.DataHandler.Spe), plain * 0.4, plain * 0.6);
            File.Delete(FileInfoHelper.GetLensCorrectFileName(lensFile));
        }

        /// <summary>
        /// Sums the data of each line (spe[i]) as doubles and divides by lines × samples × bands,
        /// giving the mean of every value in the cube.
        /// </summary>
        private static double Mean(SPE spe)
        {
            double sum = 0;
            for (int i = 0; i < spe.Lines; i++)
                sum += spe[i].Sum(b => (double)b);
            return sum / ((double)spe.Lines * spe.Samples * spe.Bands);
        }

        [Fact]
        public void AutoExposure_ReachesThreeQuartersOfFullScale()
        {
            var service = ConnectAll().Single();
            service.Camera.SetGain(0);
            service.Camera.SetAcquisitionFrameRate(100);
            // Mono12 gives a full scale of 4096.
            service.Camera.SetPixelFormat(EnumPixelFormat.Mono12);
            Assert.Equal(4096, service.CameraParamsSetting.BitSize);

            // After auto exposure the camera must have stopped grabbing and be back in internal
            // trigger mode.
            CamerasHelper.AutoExposure();

            Assert.False(service.Camera.IsGrab);
            Assert.Equal(EnumWorkingMode.Internal, service.Camera.WorkingMode);
            // At 0 dB the brightest pixels of the simulated scene are about 0.95 × exposure / 20 ms of full scale.
            Assert.InRange(service.CameraParamsSetting.ExposureTime.Value, 20000f * (3072 - 500) / 4095 / 0.95f, 20000f * (3072 + 500) / 4095 / 0.95f);
        }

        [Fact]
        public void SyncSettings_CopiesToTheSecondCameraOfTheSameModel()
        {
            // The next discovery must report two simulated cameras.
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "2");
            var services = ConnectAll();
            Assert.Equal(2, services.Length);
            Assert.Equal(services[0].CameraInfo.DisplayModel, services[1].CameraInfo.DisplayModel);
            var selected = CamerasHelper.CameraServiceSelected;
            var other = services.Single(i => i != selected);
            selected.Camera.SetExposureTime(4321);
            selected.Camera.SetGain(2);

            // MainViewModel.SyncToCameraConfig
            other.CameraParamsSetting = selected.CameraParamsSetting.DeepClone();
            other.CorrectSetting = selected.CorrectSetting.DeepClone();
            other.DisplaySetting = selected.DisplaySetting.DeepClone();
            // The copied settings carry the selected camera's instrument serial, so the other
            // camera's own serial is put back before saving.
            other.CameraParamsSetting.InstrumentSN = other.CameraInfo.InstrumentSN;
            // Writes the copied settings to the device, reads them back, then saves the config
            // file.
            other.SetAllCameraParams();
            other.GetAllCameraParams();
            other.SaveConfig();

            Assert.Equal(4321, other.Camera.GetExposureTime().Value);
            Assert.NotSame(selected.CameraParamsSetting, other.CameraParamsSetting);
            // The saved config keeps the second camera's own instrument serial.
            Assert.Equal("BTH00002", FileInfoHelper.GetModelFromFile<BrireToCamModel.Entitys.CameraParamsSetting>(FileInfoHelper.GetCameraConfigFileName(other.CameraInfo.SerialNumber)).InstrumentSN);
        }

        [Fact]
        public void LostConnection_EndsTheGrabAndDropsTheCamera()
        {
            var service = ConnectAll().Single();
            service.Camera.SetAcquisitionFrameRate(50);
            int statusChanges = 0;
            // Interlocked, because the status callback may run on another thread.
            CamerasHelper.AllCameraConnectedStatusChange = () => Interlocked.Increment(ref statusChanges);
            using (var stopped = new ManualResetEventSlim())
            {
                CamerasHelper.AllCamera_GrabStopped = () => stopped.Set();
                CamerasHelper.StartAllGrabAsync(E_GrabType.Grab).GetAwaiter().GetResult();
                Thread.Sleep(300);
                // With the count at 0, the simulated camera disappears in the middle of the grab.
                Environment.SetEnvironmentVariable("SIMCAM_COUNT", "0");
                Assert.True(stopped.Wait(10000), "grab did not stop");
            }
            var until = DateTime.UtcNow.AddSeconds(10);
            while ((service.Connected || !CamerasHelper.GetAllCompleted()) && DateTime.UtcNow < until) Thread.Sleep(20);
            Assert.False(service.Connected);
            // The service's camera is null once it has been dropped.
            Assert.Null(service.Camera);
            Assert.True(statusChanges > 0);
            Assert.False(CamerasHelper.ExistsCameraConnected);
        }
    }
}
