/*
 * Each test runs one camera driver (Hikrobot, Toupcam or VOT) against simulated devices: enumerate
 * it, build the camera with a calibration record, open it, set and read back parameters, grab at
 * least three frames, then close. The constructor sets SIMCAM_COUNT to 1 before every test, and
 * Dispose clears it afterwards. Tests that need zero or two devices overwrite the variable inside
 * the test. The last test checks only IPHandler.IsInSameSubnet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cameras;
using Cameras.Hikrobot;
using Cameras.Parms;
using Cameras.Toupcam;
using Cameras.Tools;
using Cameras.Vot;
using Cameras.Vot.Entitys;
using Xunit;

namespace Tests.Cameras
{
    /// <summary>The simulated cameras are counted by one process-wide variable, so these run one at a time.</summary>
    [CollectionDefinition("SimCam", DisableParallelization = true)]
    public class SimCamCollection
    {
    }

    /// <summary>
    /// CameraEnumerateTests joins the same "SimCam" collection and also changes SIMCAM_COUNT, so
    /// the two classes never run at the same time.
    /// </summary>
    [Collection("SimCam")]
    public class CameraJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test begins with one simulated
        /// device of each make, even after an earlier test set the count to 0 or 2.
        /// </summary>
        public CameraJobTests()
        {
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "1");
        }

        /// <summary>
        /// Setting the variable to null removes it, so a count set here or inside a test does not
        /// carry over to test classes outside the collection.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", null);
        }

        /// <summary>The record CameraEnumerate builds from a device's stored calibration.</summary>
        private static BrireToInf RecordOf<T>(T c) where T : ICameraInfo, ICameraInfo2, ICameraWaveLength
        {
            // The type constraint means only an info object that has all three interfaces can be
            // passed. Bands and Binning are narrowed by casts to uint and byte. ModelName fills
            // DisplayModel and SerialNumber fills InstrumentSN.
            return new BrireToInf
            {
                BandNumber = c.BandNumber,
                Bands = (uint)c.Bands,
                Binning = (byte)c.Binning,
                Coefficients = c.Coefficients,
                DeviceCode = c.DeviceCode,
                BandStart = c.BandStart,
                EnableShutter = c.EnableShutter,
                DisplayModel = c.ModelName,
                InstrumentSN = c.SerialNumber,
                SensorSN = c.SensorSN,
                SensorType = c.SensorType,
            };
        }

        /// <summary>Grabs until three frames arrived (or 5 s), then stops.</summary>
        private static List<GrabData> Grab(Camera camera)
        {
            // Frames may arrive on a driver thread while this thread polls, so both the handler
            // and the loop lock the list. The handler is never removed.
            var frames = new List<GrabData>();
            camera.GrabedData += g => { lock (frames) frames.Add(g); };
            camera.StartGrab();
            var until = DateTime.UtcNow.AddSeconds(5);
            // Polls every 20 ms and stops as soon as three frames are in, or after 5 s. In the
            // timeout case fewer frames are returned, and AssertFrames reports how many arrived.
            while (DateTime.UtcNow < until)
            {
                lock (frames) if (frames.Count >= 3) break;
                Thread.Sleep(20);
            }
            camera.StopGrab();
            Assert.False(camera.IsGrab);
            // Returns a copy taken under the lock, so frames still added by the subscribed handler
            // after StopGrab do not change what the caller checks.
            lock (frames) return frames.ToList();
        }

        private static void AssertFrames(List<GrabData> frames, int samples, int bands, EnumPixelFormat format, int bytesPerPixel)
        {
            Assert.True(frames.Count >= 3, $"{frames.Count} frames");
            foreach (var frame in frames)
            {
                Assert.Equal(samples, frame.Samples);
                Assert.Equal(bands, frame.Bands);
                Assert.Equal(format, frame.PixelFormat);
                // The buffer length is samples × bands × bytesPerPixel. For example, the Hikrobot
                // grab expects 1024 × 448 × 2 = 917504.
                Assert.Equal(samples * bands * bytesPerPixel, frame.Values.Length);
            }
            // More than ten distinct values in the first frame shows the buffer holds image data
            // rather than a constant fill.
            Assert.True(frames[0].Values.Distinct().Count() > 10);
        }

        [Fact]
        public void Hikrobot_FindOpenSetGrabClose()
        {
            // Single() fails unless exactly one camera is found, which matches the count of 1 set
            // in the constructor.
            var info = new HikrobotEnumerate().GetCameras().OfType<HikrobotCameraInfo>().Single();
            Assert.Equal(EnumSensorType.Hikrobot, info.SensorType);
            Assert.Equal(EnumConnectionMethod.USB3, info.ConnectionMethod);
            Assert.NotEqual(0, info.DeviceCode);
            Assert.True(info.EnableShutter);
            Assert.False(info.SensorSnUnmatched);

            // The camera gets a record built from its own enumerated info, as when calibration is
            // stored on the device.
            var camera = new HikrobotCamera(info, RecordOf(info));
            var changes = new List<EnumParamType>();
            camera.ParamChanged += p => changes.AddRange(p);
            camera.OpenCamera();
            Assert.True(camera.IsOpen);

            // Each value is set and then read back. The third argument of Assert.Equal rounds both
            // sides to that many decimal places before comparing.
            Assert.True(camera.SetExposureTime(5000));
            Assert.Equal(5000f, camera.GetExposureTime().Value, 1);
            Assert.True(camera.SetGain(6));
            Assert.Equal(6f, camera.GetGain().Value, 2);
            Assert.True(camera.SetAcquisitionFrameRate(50));
            Assert.Equal(50f, camera.GetAcquisitionFrameRate().Value, 1);
            Assert.True(camera.SetPixelFormat(EnumPixelFormat.Bit12));
            Assert.Equal(EnumPixelFormat.Bit12, camera.GetPixelFormat().Value);
            // Driver events arrive under the spellings the program listens for.
            Assert.Contains(EnumParamType.FrameRate, changes);

            // The calibrated band window (rows 32..479) is the region the camera reads.
            Assert.Equal(EnumBinning.One, camera.GetBandBinning().Value);
            Assert.Equal(new[] { EnumBinning.One, EnumBinning.Two, EnumBinning.Four }, camera.GetSampleBinning().Items.ToArray());
            // 448 is the height of the calibrated window, rows 32 through 479 inclusive (479 − 32
            // + 1).
            Assert.Equal(448u, camera.GetBands().Value);
            Assert.Equal(448, camera.GetBandROI().BandZones.Single().Size.Value);
            var wavelength = camera.GetWavelength().Value;
            Assert.Equal(448, wavelength.Length);
            // Only the first and last wavelengths are checked against the 430 to 1100 range.
            Assert.True(wavelength.First() > 430 && wavelength.Last() < 1100);

            // 1024 samples by 448 bands, with Bit12 pixels stored in two bytes each.
            AssertFrames(Grab(camera), 1024, 448, EnumPixelFormat.Bit12, 2);
            camera.CloseCamera();
            Assert.False(camera.IsOpen);
        }

        [Fact]
        public void Toupcam_FindOpenSetGrabClose()
        {
            var info = new ToupcamEnumerate().GetCameras().OfType<ToupcamCameraInfo>().Single();
            Assert.Equal(EnumSensorType.Toupcam, info.SensorType);
            Assert.NotEqual(0, info.DeviceCode);
            Assert.True(info.EnableShutter);

            var camera = new ToupcamCamera(info, RecordOf(info));
            camera.OpenCamera();
            Assert.True(camera.IsOpen);

            Assert.True(camera.SetExposureTime(5000));
            // Exposure is compared exactly here, while gain is compared to two decimal places.
            Assert.Equal(5000f, camera.GetExposureTime().Value);
            Assert.True(camera.SetGain(2.5f));
            Assert.Equal(2.5f, camera.GetGain().Value, 2);
            Assert.True(camera.SetAcquisitionFrameRate(40));
            Assert.Equal(40f, camera.GetAcquisitionFrameRate().Value, 1);
            Assert.True(camera.SetPixelFormat(EnumPixelFormat.Bpp12));
            Assert.Equal(EnumPixelFormat.Bpp12, camera.GetPixelFormat().Value);

            Assert.Equal(EnumBinning.None, camera.GetBandBinning().Value);
            Assert.Equal(480u, camera.GetBands().Value);
            Assert.Equal(1024u, camera.GetSamples().Value);
            // Every band zone must allow at most 480 rows, the full band count read at 602.
            Assert.All(camera.GetBandROI().BandZones, z => Assert.Equal(480, z.Size.Max));

            AssertFrames(Grab(camera), 1024, 480, EnumPixelFormat.Bpp12, 2);
            camera.CloseCamera();
            Assert.False(camera.IsOpen);
        }

        [Fact]
        public void Vot_FindOpenWithSavedParamsSetGrabClose()
        {
            // This record carries only the sensor serial and type, with no calibration fields,
            // unlike the records RecordOf builds.
            var info = new VotEnumerate().GetCameras().OfType<VotCameraInfo>().Single();
            Assert.Equal(EnumSensorType.VOT, info.SensorType);

            var camera = new VotCamera(info, new BrireToInf { SensorSN = info.SensorSN, SensorType = EnumSensorType.VOT });
            var changes = new List<EnumParamType>();
            camera.ParamChanged += p => changes.AddRange(p);
            // Saved settings passed to OpenCamera are applied once the device is open.
            camera.OpenCamera(new ExposureTime(100000, 10, 8000), new Gain(8, 1, 3));
            Assert.True(camera.IsOpen);
            // The test expects the last constructor argument of ExposureTime and Gain (8000 and 3)
            // to be the value applied to the device.
            Assert.Equal(8000f, camera.GetExposureTime().Value);
            Assert.Equal(3f, camera.GetGain().Value);

            Assert.True(camera.SetAcquisitionFrameRate(30));
            Assert.Equal(30f, camera.GetAcquisitionFrameRate().Value);
            Assert.True(camera.SetPixelFormat(EnumPixelFormat.RAW8));
            Assert.Equal(EnumPixelFormat.RAW8, camera.GetPixelFormat().Value);
            Assert.True(camera.SetBandBinning(EnumBinning.None));
            // The test expects sample binning of two to be refused, while band binning None is
            // accepted.
            Assert.False(camera.SetSampleBinning(EnumBinning.Two));
            Assert.True(camera.SetBandROI(new BandZone(0, true, new Integer(512, 0, 1, 0), new Integer(512, 1, 1, 512))));
            Assert.Contains(EnumParamType.FrameRate, changes);

            // RAW8 frames are still expected at two bytes per pixel: 640 × 512 × 2.
            AssertFrames(Grab(camera), 640, 512, EnumPixelFormat.RAW8, 2);
            camera.CloseCamera();
            Assert.False(camera.IsOpen);
        }

        [Fact]
        public void OpeningACameraThatIsGone_Throws()
        {
            // The devices are enumerated while one exists. The count is then set to 0, so every
            // device these infos describe has disappeared before any OpenCamera call.
            var hikrobot = new HikrobotEnumerate().GetCameras().OfType<HikrobotCameraInfo>().Single();
            var toupcam = new ToupcamEnumerate().GetCameras().OfType<ToupcamCameraInfo>().Single();
            var vot = new VotEnumerate().GetCameras().Single();
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "0");

            var cameras = new Camera[]
            {
                new HikrobotCamera(hikrobot, RecordOf(hikrobot)),
                new ToupcamCamera(toupcam, RecordOf(toupcam)),
                new VotCamera(vot, new BrireToInf { SensorSN = vot.SensorSN }),
            };
            foreach (var camera in cameras)
            {
                // Any exception type passes here. Each camera must also report IsOpen as false
                // after the failed open.
                Assert.ThrowsAny<Exception>(() => camera.OpenCamera());
                Assert.False(camera.IsOpen);
            }
        }

        [Fact]
        public void TwoCamerasOfOneModel_AreFoundWhenAsked()
        {
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "2");
            // Distinct makes two devices reporting the same serial count as one, so this also
            // checks that the two serials differ.
            Assert.Equal(2, new HikrobotEnumerate().GetCameras().Select(c => c.SensorSN).Distinct().Count());
            Assert.Equal(2, new ToupcamEnumerate().GetCameras().Select(c => c.SensorSN).Distinct().Count());
            Assert.Equal(2, new VotEnumerate().GetCameras().Select(c => c.SensorSN).Distinct().Count());
        }

        [Theory]
        [InlineData("192.168.1.10", "255.255.255.0", "192.168.1.20", true, "192.168.1.20")]
        [InlineData("192.168.1.10", "192.168.1.20", "255.255.255.0", true, "192.168.1.20")]
        [InlineData("192.168.1.10", "255.255.255.0", "10.0.0.5", false, "192.168.1.11")]
        [InlineData("192.168.1.10", "10.0.0.5", "255.255.255.0", false, "192.168.1.11")]
        public void IsInSameSubnet_TakesTheMaskInEitherPlace(string sysIp, string second, string third, bool same, string select)
        {
            // The mask may come as the second or the third argument. When the addresses share a
            // subnet, selectIP is the non-mask address. Otherwise it is the value in the last
            // column, which differs from both inputs.
            Assert.Equal(same, new IPHandler().IsInSameSubnet(sysIp, second, third, out var selectIP));
            Assert.Equal(select, selectIP);
        }
    }
}
