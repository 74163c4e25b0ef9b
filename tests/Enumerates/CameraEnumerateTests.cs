/*
 * Checks CameraEnumerate in two ways: building cameras from what the simulated devices report,
 * with devices lacking calibration dropped, and building cameras from records the caller supplies.
 * Each test starts with SIMCAM_COUNT set to 1 and SIMCAM_COM_PORTS set to COM7, and Dispose
 * removes both. It shares the "SimCam" collection, so it never runs alongside CameraJobTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cameras;
using Cameras.Enumerates;
using Cameras.Toupcam;
using Xunit;

namespace Tests.Enumerates
{
    [Collection("SimCam")]
    public class CameraEnumerateTests : IDisposable
    {
        public CameraEnumerateTests()
        {
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "1");
            Environment.SetEnvironmentVariable("SIMCAM_COM_PORTS", "COM7");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", null);
            Environment.SetEnvironmentVariable("SIMCAM_COM_PORTS", null);
        }

        [Fact]
        public void FromTheDevicesOwnData_GivesOpenableHikrobotAndToupcamCameras()
        {
            // With an empty sensor-type list, the expected result is exactly one Hikrobot and one
            // Toupcam camera. The names are sorted so enumeration order does not matter.
            var cameras = CameraEnumerate.GetCameras(new EnumSensorType[0]);
            Assert.Equal(new[] { "HikrobotCamera", "ToupcamCamera" }, cameras.Select(c => c.GetType().Name).OrderBy(n => n));
            foreach (var camera in cameras)
            {
                // Each returned camera must open and report a positive exposure; it is then closed
                // and disposed.
                camera.OpenCamera();
                Assert.True(camera.IsOpen);
                Assert.True(camera.GetExposureTime().Value > 0);
                camera.CloseCamera();
                camera.Dispose();
            }
        }

        [Fact]
        public void ADeviceWithoutCalibration_IsDropped()
        {
            // Saves the first four EEPROM bytes of the first Toupcam device before zeroing them.
            var id = ToupcamExtern.EnumV2()[0].id;
            var saved = new byte[4];
            using (var device = ToupcamExtern.Open(id))
            {
                device.read_EEPROM(0, saved);
                device.write_EEPROM(0, new byte[4]); // DeviceCode 0
            }
            try
            {
                Assert.Equal(new[] { "HikrobotCamera" }, CameraEnumerate.GetCameras(EnumSensorType.Hikrobot, EnumSensorType.Toupcam).Select(c => c.GetType().Name));
            }
            finally
            {
                // The saved bytes are written back even if the assertion fails, so later tests see
                // the calibration again.
                using (var device = ToupcamExtern.Open(id))
                    device.write_EEPROM(0, saved);
            }
        }

        [Fact]
        public void FromTheCallersRecords_GivesACameraOfEachMakeWithARecord()
        {
            // Each key is the driver class name the matching enumerator's camera is expected to
            // have.
            var makes = new Dictionary<string, Enumerate>
            {
                ["HikrobotCamera"] = new global::Cameras.Hikrobot.HikrobotEnumerate(),
                ["ToupcamCamera"] = new ToupcamEnumerate(),
                ["VotCamera"] = new global::Cameras.Vot.VotEnumerate(),
                ["ZenlanoCamera"] = new global::Cameras.Zenlano.ZenlanoEnumerate(),
                ["ZenlanoCameraLinkCamera"] = new global::Cameras.ZenlanoCameraLink.ZenlanoCameraLinkEnumerate(),
                ["ToupcamCameraLinkCamera"] = new global::Cameras.ToupcamCameraLink.ToupcamCameraLinkEnumerate(),
                ["ThermoGroupCamera"] = new global::Cameras.ThermoGroup.ThermoGroupEnumerate(),
                ["GarlalinCamera"] = new global::Cameras.Garlalin.GarlalinEnumerate(),
            };
            // A bare record holding only serial and type is made for every camera found.
            var records = makes.Values.SelectMany(e => e.GetCameras())
                .Select(i => new BrireToInf { SensorSN = i.SensorSN, SensorType = i.SensorType }).ToList();
            // The test expects every key except the last to appear. It therefore relies on each
            // make giving one camera and on the last record coming from the last enumerator.
            var dropped = records.Last();
            records.Remove(dropped);

            var cameras = CameraEnumerate.GetCameras(records.ToArray());

            Assert.Equal(makes.Keys.Take(makes.Count - 1).OrderBy(n => n), cameras.Select(c => c.GetType().Name).OrderBy(n => n));
            Assert.Equal(records.Select(r => r.SensorSN).OrderBy(s => s), cameras.Select(c => c.Inf.SensorSN).OrderBy(s => s));
        }
    }
}
