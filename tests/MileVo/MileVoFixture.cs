using System;
using System.IO;
using System.Linq;
using System.Threading;
using BrireToCamModel.Settings;
using FS2XCameras;
using MileVo;
using Xunit;

namespace Tests.MileVo
{
    /// <summary>
    /// Connects the simulated Hikrobot cameras the way ConnectForm does. The settings live under the
    /// Personal folder (Mono caches HOME at start), so the files of the simulated serials are removed
    /// before and after each test.
    /// </summary>
    public abstract class MileVoTestBase : IDisposable
    {
        protected static readonly string[] SimSerials = { "BTH00001", "BTH00002", "BTH00003", "BTT00001" };

        protected MileVoTestBase(int cameras = 1)
        {
            Assert.True(Environment.GetEnvironmentVariable("MONO_IOMAP") == "all" || Path.DirectorySeparatorChar == '\\',
                "run the tests with MONO_IOMAP=all (ApplyInfo builds paths with backslashes)");
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", cameras.ToString());
            RemoveSimFiles();
        }

        public virtual void Dispose()
        {
            CamerasHelper.CloseAllCameras();
            CamerasHelper.CameraServices.Clear();
            CamerasHelper.CameraServiceSelected = null;
            CamerasHelper.AllCamera_GrabStarted = null;
            CamerasHelper.AllCamera_GrabStopped = null;
            CamerasHelper.AllCameraConnectedStatusChange = null;
            CamerasHelper.TupWhiteRef = null;
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", null);
            RemoveSimFiles();
        }

        private static void RemoveSimFiles()
        {
            foreach (var sn in SimSerials)
            {
                foreach (var file in new[]
                {
                    FileInfoHelper.GetDisplayConfigFileName(sn), FileInfoHelper.GetCorrectConfigFileName(sn),
                    FileInfoHelper.GetCameraConfigFileName(sn), FileInfoHelper.GetBlackCorrectFileName(sn),
                    FileInfoHelper.GetWhiteCorrectFileName(sn),
                    Path.Combine(GlobalSettings.ApplyInfo.AppFilePath, "brireto_" + sn + ".spe"),
                    Path.Combine(GlobalSettings.ApplyInfo.AppFilePath, "brireto_" + sn + ".hdr"),
                })
                {
                    if (File.Exists(file)) File.Delete(file);
                }
            }
        }

        /// <summary>ConnectForm: InitCamera, CameraOpened → InitCameraConfig and add, OpenCamera; then MainForm's InitCamaraDataHandlers.</summary>
        protected static CameraService Connect(CameraService service)
        {
            service.Camera = FS2XEnumerate.InitCamera(service.CameraInfo);
            service.Camera.CameraOpened += () =>
            {
                service.InitCameraConfig();
                if (!CamerasHelper.CameraServices.Contains(service))
                    CamerasHelper.CameraServices.Add(service);
            };
            service.OpenCamera();
            CamerasHelper.InitCamaraDataHandlers();
            if (CamerasHelper.CameraServiceSelected == null)
                CamerasHelper.CameraServiceSelected = service;
            return service;
        }

        /// <summary>Connects the cameras of one make: Hikrobot, or Toupcam, whose shutter closes for the black reference.</summary>
        protected static CameraService[] ConnectAll(FS2XSensorType make = FS2XSensorType.CamH)
        {
            return CamerasHelper.GetCameraServices()
                .Where(i => i.CameraInfo.SensorType == make)
                .OrderBy(i => i.CameraInfo.SerialNumber)
                .Select(Connect).ToArray();
        }

        /// <summary>A short scan: 8 bit, 200 fps, 2 % of the samples as lines.</summary>
        protected static void ShortScan(CameraService service)
        {
            // The simulated devices keep their settings for the whole test run.
            service.Camera.SetPixelFormat(global::Cameras.EnumPixelFormat.Mono8);
            service.Camera.SetAcquisitionFrameRate(200);
            service.CameraParamsSetting.LineZone.AllZoneEnable = false;
            service.CameraParamsSetting.LineZone.Size = 0.02f;
        }

        /// <summary>Runs one StartAllGrabAsync to its end: all cameras stopped and every frame saved.</summary>
        protected static void GrabAndWait(BrireToCamModel.Enums.E_GrabType grabType, string dir = null, int number = 0)
        {
            using (var stopped = new ManualResetEventSlim())
            {
                CamerasHelper.AllCamera_GrabStopped = () => stopped.Set();
                CamerasHelper.StartAllGrabAsync(grabType, dir, number).GetAwaiter().GetResult();
                Assert.True(stopped.Wait(30000), "grab did not stop");
                var until = DateTime.UtcNow.AddSeconds(30);
                while (!CamerasHelper.GetAllCompleted() && DateTime.UtcNow < until) Thread.Sleep(20);
                Assert.True(CamerasHelper.GetAllCompleted(), "saving did not end");
            }
        }
    }
}
