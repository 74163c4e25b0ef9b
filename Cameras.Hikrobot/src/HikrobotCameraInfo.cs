/*
 * A plain property bag for one device record, exposed through the ICameraInfo, ICameraInfo2 and
 * ICameraWaveLength interfaces; it has no logic or validation, so every value is whatever a caller
 * assigns.
 */
using Cameras;
using System;
using static Cameras.Hikrobot.Image;

namespace Cameras.Hikrobot
{
    public class HikrobotCameraInfo : ICameraInfo, ICameraInfo2, ICameraWaveLength
    {
        /// <summary>
        /// The setter is internal, so only code in this assembly can assign the handle, unlike the
        /// other properties, which are publicly settable.
        /// </summary>
        public IntPtr IntPtr { get; internal set; }

        public GigEInfo GigE { get; set; }

        public string SensorModel { get; set; }

        public bool SensorSnUnmatched { get; set; }

        public EnumSensorType SensorType { get; set; }

        public string SensorSN { get; set; }

        public EnumConnectionMethod ConnectionMethod { get; set; }

        public int DeviceCode { get; set; }

        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// The array is stored by reference, so later changes to the assigned array show through
        /// this property.
        /// </summary>
        public float[] Coefficients { get; set; }

        public int Binning { get; set; }

        public int Bands { get; set; }

        public int BandStart { get; set; }

        public int BandNumber { get; set; }

        public float PixelSize { get; set; }

        public bool EnableMotor { get; set; }

        public bool EnableDoubleTrackMotor { get; set; }

        public bool EnableMcuShutter { get; set; }

        public bool EnableSensorShutter { get; set; }

        public bool EnableShutter { get; set; }

        public bool RevereseBands { get; set; }

        public bool RevereseSamples { get; set; }

        public bool IsNeutral { get; set; }

        public bool IsPrototype { get; set; }

        /// <summary>
        /// Like Coefficients, this holds the caller's array itself, and it stays null until
        /// assigned.
        /// </summary>
        public float[] FixedWavelengths { get; set; }
    }
}
