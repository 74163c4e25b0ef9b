/*
 * Copies calibration structs read from device storage onto a device-info object. It fills only the
 * interfaces that object implements: ICameraInfo2 gets identity and hardware flags, and
 * ICameraWaveLength gets the wavelength calibration. An object implementing neither is left
 * unchanged.
 */
using System;
using System.Linq;
using Cameras.Structs;

namespace Cameras
{
    /// <summary>把设备存储区里的标定结构写进设备信息</summary>
    public static class CameraInfoExtensions
    {
        public static void ApplyStructCameraInfo(this ICameraInfo info, StructCameraInfo cameraInfo, StructCameraWaveLength waveLength)
        {
            if (info is ICameraInfo2 info2)
            {
                info2.DeviceCode = cameraInfo.DeviceCode;
                info2.ModelName = cameraInfo.ModelName;
                info2.SerialNumber = cameraInfo.SerialNumber;
                info2.EnableMotor = cameraInfo.EnableMotor;
                info2.EnableDoubleTrackMotor = cameraInfo.EnableDoubleTrackMotor;
                info2.EnableMcuShutter = cameraInfo.EnableMcuShutter;
                info2.EnableSensorShutter = cameraInfo.EnableSensorShutter;
                info2.EnableShutter = cameraInfo.EnableShutter;
                info2.IsNeutral = cameraInfo.IsNeutral;
                info2.IsPrototype = cameraInfo.IsPrototype;
                // The record was calibrated on one sensor; a device reporting another serial is flagged.
                info2.SensorSnUnmatched = cameraInfo.DeviceCode != 0 && !string.IsNullOrEmpty(cameraInfo.SensorSN) && cameraInfo.SensorSN != info.SensorSN;
            }
            if (info is ICameraWaveLength wave)
            {
                wave.Binning = waveLength.Binning;
                wave.Bands = waveLength.Bands;
                wave.BandStart = waveLength.BandStart;
                wave.BandNumber = waveLength.BandNumber;
                wave.PixelSize = waveLength.PixelSize;
                wave.RevereseBands = waveLength.RevereseBands;
                wave.RevereseSamples = waveLength.RevereseSamples;
                // Only the first CoefficientCount or FixedCount entries are kept; a count of zero
                // leaves the property null.
                wave.Coefficients = Take(waveLength.Coefficients, waveLength.CoefficientCount);
                wave.FixedWavelengths = Take(waveLength.FixedWavelengths, waveLength.FixedCount);
            }
        }

        private static float[] Take(float[] values, int count)
        {
            if (values == null || count <= 0) return null;
            // The count is clamped to the array length, so a count of 10 over 8 stored values
            // yields 8.
            return values.Take(Math.Min(count, values.Length)).ToArray();
        }
    }
}
