/*
 * Runs the ThermoGroup and Garlalin GigE drivers against simulated network cameras: find, open,
 * set and read back, grab and close. It also checks that opening fails when no camera answers or
 * when the camera is already open. Unlike the other test classes, it sets no environment variables
 * and joins no collection. Its Grab and AssertFrames helpers match those in CameraJobTests, except
 * that the frame check here fixes the pixel size at two bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Cameras;
using Cameras.Garlalin;
using Cameras.ThermoGroup;
using Cameras.ThermoGroup.Entitys;
using Cameras.Tools;
using Xunit;

namespace Tests.GigE
{
    /// <summary>The simulated GigE cameras of CamGT (003) and CamR (006) sit on this machine's own interface.</summary>
    public class GigECameraTests
    {
        /// <summary>Grabs until three frames arrived (or 5 s), then stops.</summary>
        private static List<GrabData> Grab(Camera camera)
        {
            var frames = new List<GrabData>();
            camera.GrabedData += g => { lock (frames) frames.Add(g); };
            camera.StartGrab();
            var until = DateTime.UtcNow.AddSeconds(5);
            while (DateTime.UtcNow < until)
            {
                lock (frames) if (frames.Count >= 3) break;
                Thread.Sleep(20);
            }
            camera.StopGrab();
            Assert.False(camera.IsGrab);
            lock (frames) return frames.ToList();
        }

        private static void AssertFrames(List<GrabData> frames, int samples, int bands, EnumPixelFormat format)
        {
            Assert.True(frames.Count >= 3, $"{frames.Count} frames");
            // Assert.All checks every frame and reports every frame that fails, not just the
            // first.
            Assert.All(frames, f =>
            {
                Assert.Equal(samples, f.Samples);
                Assert.Equal(bands, f.Bands);
                Assert.Equal(format, f.PixelFormat);
                // The byte count is samples × bands × 2. For example, ThermoGroup gives 640 × 256
                // × 2 = 327680.
                Assert.Equal(samples * bands * 2, f.Values.Length);
            });
            Assert.True(frames[0].Values.Distinct().Count() > 10);
        }

        [Fact]
        public void ThermoGroup_FindOpenSetGrabClose()
        {
            var info = new ThermoGroupEnumerate().GetCameras().OfType<ThermoGroupCameraInfo>().Single();
            Assert.Equal(EnumSensorType.LINE_D, info.SensorType);
            // The enumerated system address, mask and camera address are passed in that order,
            // with the mask second, one of the two orders the subnet theory covers.
            Assert.True(new IPHandler().IsInSameSubnet(info.GigE.SysIp, info.GigE.SysMask, info.GigE.Ip, out _));

            // The calibrated band window (rounded to steps of 4: rows 64..319) becomes the sensor window.
            var camera = new ThermoGroupCamera(info, new BrireToInf { Binning = 1, BandStart = 66, BandNumber = 258 });
            var changes = new List<EnumParamType>();
            camera.ParamChanged += p => changes.AddRange(p);
            camera.OpenCamera();
            Assert.True(camera.IsOpen);
            // 5000 is the exposure read straight after opening, before any set.
            Assert.Equal(5000f, camera.GetExposureTime().Value);

            Assert.True(camera.SetExposureTime(8000));
            Assert.Equal(8000f, camera.GetExposureTime().Value);
            Assert.True(camera.SetAcquisitionFrameRate(50));
            Assert.Equal(50f, camera.GetAcquisitionFrameRate().Value);
            Assert.Contains(EnumParamType.FrameRate, changes);
            // Sample direction is set reverse and then positive, with band reverse in between. The
            // reads at 841 and 842 show that setting one direction leaves the other unchanged.
            Assert.True(camera.SetSampleDirection(EnumDirection.DIRECTION_REVERSE));
            Assert.True(camera.SetBandDirection(EnumDirection.DIRECTION_REVERSE));
            Assert.True(camera.SetSampleDirection(EnumDirection.DIRECTION_POSITIVE));
            Assert.Equal(EnumDirection.DIRECTION_POSITIVE, camera.GetSampleDirection().Value);
            Assert.Equal(EnumDirection.DIRECTION_REVERSE, camera.GetBandDirection().Value);
            Assert.True(camera.SetTriggerActivation(EnumTriggerActivation.TriggerActivationFallingEdge));
            Assert.Equal(EnumTriggerActivation.TriggerActivationFallingEdge, camera.GetTriggerActivation().Value);
            Assert.Equal(256u, camera.GetBands().Value);
            Assert.Equal(640u, camera.GetSamples().Value);

            AssertFrames(Grab(camera), 640, 256, EnumPixelFormat.PIXELTYPE_XZY16);
            camera.CloseCamera();
            Assert.False(camera.IsOpen);
        }

        [Fact]
        public void ThermoGroup_OpeningAnAddressWhereNoCameraAnswers_Throws()
        {
            var info = new ThermoGroupEnumerate().GetCameras().OfType<ThermoGroupCameraInfo>().Single();
            var address = IPAddress.Parse(info.GigE.Ip).GetAddressBytes();
            // Adds one to the last byte of the camera's address so that nothing answers there. A
            // last byte of 255 wraps to 0.
            address[3]++;
            info.GigE.Ip = new IPAddress(address).ToString();

            var camera = new ThermoGroupCamera(info, new BrireToInf());
            // Assert.Throws requires exactly System.Exception; a derived exception type would fail
            // this test.
            Assert.Throws<Exception>(() => camera.OpenCamera());
            Assert.False(camera.IsOpen);
        }

        [Fact]
        public void Garlalin_FindOpenSetGrabClose()
        {
            var info = new GarlalinEnumerate().GetCameras().Single();
            Assert.Equal(EnumSensorType.CustomCamera, info.SensorType);
            Assert.Equal(EnumConnectionMethod.Gigabit, info.ConnectionMethod);

            // The calibrated band window (rows 64..319) is cut out of each full-height frame.
            var camera = new GarlalinCamera(info, new BrireToInf { Binning = 1, BandStart = 64, BandNumber = 256 });
            var changes = new List<EnumParamType>();
            camera.ParamChanged += p => changes.AddRange(p);
            camera.OpenCamera();
            Assert.True(camera.IsOpen);

            Assert.True(camera.SetExposureTime(2000));
            Assert.Equal(2000f, camera.GetExposureTime().Value);
            // The exposure bounds the frame rate: 1 s / 2000 µs.
            Assert.Equal(500f, camera.GetAcquisitionFrameRate().Max);
            // 200 lies within the maximum of 500 allowed by the 2000 µs exposure set just before.
            Assert.True(camera.SetAcquisitionFrameRate(200));
            Assert.Equal(200f, camera.GetAcquisitionFrameRate().Value);
            Assert.Contains(EnumParamType.FrameRate, changes);
            Assert.True(camera.SetGain(2.5f));
            Assert.Equal(2.5f, camera.GetGain().Value);
            Assert.True(camera.SetPixelFormat(EnumPixelFormat.Mono12));
            Assert.Equal(EnumPixelFormat.Mono12, camera.GetPixelFormat().Value);
            Assert.True(camera.SetSampleDirection(EnumDirection.Negative));
            Assert.Equal(EnumDirection.Negative, camera.GetSampleDirection().Value);
            // 256 rows are the calibrated window from 64 through 319. Samples keep the full width
            // of 1024.
            Assert.Equal(256u, camera.GetBands().Value);
            Assert.Equal(1024u, camera.GetSamples().Value);

            AssertFrames(Grab(camera), 1024, 256, EnumPixelFormat.Mono12);
            camera.CloseCamera();
            Assert.False(camera.IsOpen);
        }

        [Fact]
        public void Garlalin_OpeningACameraInUse_Throws()
        {
            var info = new GarlalinEnumerate().GetCameras().Single();
            var first = new GarlalinCamera(info, new BrireToInf());
            first.OpenCamera();
            try
            {
                var second = new GarlalinCamera(info, new BrireToInf());
                // The second camera for the same device must throw exactly System.Exception and
                // stay closed while the first holds the device.
                Assert.Throws<Exception>(() => second.OpenCamera());
                Assert.False(second.IsOpen);
            }
            finally
            {
                // The first camera is closed even when the assertions fail, so later tests can
                // open the device.
                first.CloseCamera();
            }
        }
    }
}
