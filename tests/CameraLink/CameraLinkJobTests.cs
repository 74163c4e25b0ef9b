/*
 * Runs each of the three camera drivers end to end through the frame grabber and serial ports.
 * Find takes the single camera its enumerator lists and builds the matching camera class. The
 * first theory opens it, sets exposure and frame rate, collects at least three frames, stops and
 * closes. The second hides the grabber's .ccf files, or for the USB camera points at another
 * device id, and checks the error text from opening, then puts the files back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cameras;
using Cameras.Enum;
using Cameras.Tools;
using Cameras.ToupcamCameraLink;
using Cameras.Zenlano;
using Cameras.Zenlano.Entitys;
using Cameras.ZenlanoCameraLink;
using Xunit;

namespace Tests.CameraLink
{
    /// <summary>
    /// The simulated cameras of CamTHCL (serial port COM3 and USB) and CamTCL (COM7) behind the
    /// simulated frame grabber; one grabber and one process-wide driver state, so one at a time.
    /// </summary>
    public class CameraLinkJobTests
    {
        /// <summary>
        /// Runs once before the first test, so COM7 is in the extra ports variable before any
        /// enumeration reads it. Names already there are kept with COM7 appended, e.g. "COM5"
        /// becomes "COM5,COM7". Nothing is added when COM7 is already listed, so it never appears
        /// twice.
        /// </summary>
        static CameraLinkJobTests()
        {
            // The SWIR camera's port is listed only when named.
            var ports = Environment.GetEnvironmentVariable(MultiPlatformSerialPort.ExtraPortsVariable);
            if (!MultiPlatformSerialPort.GetPortNames().Contains("COM7"))
                Environment.SetEnvironmentVariable(MultiPlatformSerialPort.ExtraPortsVariable, string.IsNullOrEmpty(ports) ? "COM7" : ports + ",COM7");
        }

        /// <summary>Finds the driver's one camera and builds it as CameraEnumerate does, with a band range of rows 130..332.</summary>
        private static Camera Find(string driver)
        {
            // Every driver name other than the two Zenlano ones gets the ToupcamCameraLink
            // enumerator.
            Enumerate enumerate = driver == "ZenlanoCameraLink" ? new ZenlanoCameraLinkEnumerate()
                : driver == "Zenlano" ? new ZenlanoEnumerate() : (Enumerate)new ToupcamCameraLinkEnumerate();
            // Fails the test when the driver lists no camera or more than one.
            var info = Assert.Single(enumerate.GetCameras());
            Assert.False(string.IsNullOrEmpty(info.SensorSN));
            var inf = new BrireToInf { SensorSN = info.SensorSN, SensorType = info.SensorType, Binning = 1, BandStart = 130, BandNumber = 203 };
            // Chooses the class by the SensorType the enumerator reports, not by the driver string
            // passed in.
            switch (info.SensorType)
            {
                case EnumSensorType.ZenlanoCameraLink: return new ZenlanoCameraLinkCamera(info, inf);
                case EnumSensorType.Zenlano: return new ZenlanoCamera(info, inf);
                default: return new ToupcamCameraLinkCamera(info, inf);
            }
        }

        // The Zenlano sensors take rows in steps of 4 (start 130 and 203 rows give 128 and 200), the SWIR one in steps of 2.
        [Theory]
        [InlineData("ZenlanoCameraLink", 200, EnumPixelFormat.MONO8, 1)]
        [InlineData("Zenlano", 200, EnumPixelFormat.MONO8, 1)]
        [InlineData("ToupcamCameraLink", 202, EnumPixelFormat.PixelFormat_Mono16, 2)]
        public void Finds_opens_sets_grabs_stops_and_closes(string driver, int bands, EnumPixelFormat format, int bytesPerPixel)
        {
            var camera = Find(driver);
            camera.OpenCamera();
            try
            {
                Assert.True(camera.SetExposureTime(2000));
                Assert.Equal(2000f, camera.GetExposureTime().Value);
                Assert.True(camera.SetAcquisitionFrameRate(50));
                Assert.Equal(50f, camera.GetAcquisitionFrameRate().Value);
                Assert.Equal((uint)bands, camera.GetBands().Value);

                var frames = new List<GrabData>();
                // The handler runs on the grab thread, so the list is locked here and again when
                // read below.
                camera.GrabedData += g => { lock (frames) frames.Add(g); };
                camera.StartGrab();
                // Waits up to 250 polls of 20 ms, about 5 seconds, and stops as soon as three
                // frames have arrived.
                for (int i = 0; i < 250 && frames.Count < 3; i++) Thread.Sleep(20);
                camera.StopGrab();
                Assert.False(camera.IsGrab);
                lock (frames)
                {
                    Assert.True(frames.Count >= 3, $"{frames.Count} frames");
                    Assert.All(frames, f =>
                    {
                        Assert.Equal(640, f.Samples);
                        Assert.Equal(bands, f.Bands);
                        Assert.Equal(format, f.PixelFormat);
                        // Expects samples × bands × bytes per pixel, e.g. 640 × 202 × 2 = 258560
                        // bytes for the Mono16 camera.
                        Assert.Equal(640 * bands * bytesPerPixel, f.Values.Length);
                    });
                }
            }
            finally
            {
                // Closing in finally frees the single grabber even when an assertion fails, so the
                // next test can open it.
                camera.CloseCamera();
            }
            Assert.False(camera.IsOpen);
        }

        // Without a grabber configuration beside the program, or when the USB device is gone, opening fails.
        [Theory]
        [InlineData("ZenlanoCameraLink", EnumResultErrorCode.CONFIGPATH)]
        [InlineData("ToupcamCameraLink", EnumResultErrorCode.ERR_CAMERA_CONFIGPATH_NULL_OR_NOFOUND)]
        [InlineData("Zenlano", EnumResultErrorCode.COM_OPEN)]
        public void Open_fails_without_ccf_file_or_device(string driver, EnumResultErrorCode code)
        {
            var camera = Find(driver);
            // The list is taken before any file moves, so the finally block can put back exactly
            // these files.
            var ccfs = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.ccf");
            // The USB camera keeps its driver name but gets the id "ZLUSB#9" and its .ccf files
            // stay in place; the other drivers lose their .ccf files instead.
            if (camera.CameraInfo is ZenlanoInfo usb) usb.Device = new ZenlanoCom_Device { driverName = usb.Device.driverName, driverId = "ZLUSB#9" };
            else foreach (var f in ccfs) File.Move(f, f + ".away");
            try
            {
                // Assert.Throws needs the exact type Exception, not a subclass, and the message
                // must equal the text ResultErrorMessages gives for the code.
                var ex = Assert.Throws<Exception>(() => camera.OpenCamera());
                Assert.Equal(ResultErrorMessages.Get(code), ex.Message);
                Assert.False(camera.IsOpen);
            }
            finally
            {
                foreach (var f in ccfs.Where(f => File.Exists(f + ".away"))) File.Move(f + ".away", f);
                camera.CloseCamera();
            }
        }
    }
}
