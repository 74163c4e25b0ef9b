/*
 * A plain data record describing one camera, exposing its fields through three interfaces at once,
 * so callers typed against any of them see the same values. It holds no logic: every member is a
 * public read-write auto-property, so each value stays at its type default (null, false or zero)
 * until a caller assigns it.
 */
namespace Cameras.Toupcam
{
    public class ToupcamCameraInfo : ICameraInfo, ICameraInfo2, ICameraWaveLength
    {
        public string Id
        {
            get;
            set;
        }
        /// <summary>
        /// Stored as a full 64-bit unsigned value; nothing here interprets its bits.
        /// </summary>
        public ulong CameraFlag
        {
            get;
            set;
        }
        public EnumSensorType SensorType
        {
            get;
            set;
        }
        public string SensorSN
        {
            get;
            set;
        }
        public bool SensorSnUnmatched
        {
            get;
            set;
        }

        public string SensorModel
        {
            get;
            set;
        }

        public EnumConnectionMethod ConnectionMethod
        {
            get;
            set;
        }
        public string FpgaVersion
        {
            get;
            set;
        }
        public int DeviceCode
        {
            get;
            set;
        }
        public string ModelName
        {
            get;
            set;
        }
        public string SerialNumber
        {
            get;
            set;
        }
        public bool EnableMotor
        {
            get;
            set;
        }
        public bool EnableDoubleTrackMotor
        {
            get;
            set;
        }
        public bool EnableMcuShutter
        {
            get;
            set;
        }
        public bool EnableSensorShutter
        {
            get;
            set;
        }
        public bool EnableShutter
        {
            get;
            set;
        }
        public bool IsNeutral
        {
            get;
            set;
        }
        public bool IsPrototype
        {
            get;
            set;
        }

        /// <summary>
        /// Null until assigned, and no length is checked, so readers must handle null and any
        /// element count.
        /// </summary>
        public float[] Coefficients
        {
            get;
            set;
        }

        /// <summary>
        /// These band and pixel figures are plain numbers with no range checks; zero or negative
        /// values are accepted.
        /// </summary>
        public int Binning
        {
            get;
            set;
        }
        public int Bands
        {
            get;
            set;
        }
        public int BandStart
        {
            get;
            set;
        }
        public int BandNumber
        {
            get;
            set;
        }
        public float PixelSize
        {
            get;
            set;
        }
        public bool RevereseBands
        {
            get;
            set;
        }
        public bool RevereseSamples
        {
            get;
            set;
        }

        /// <summary>
        /// Same as Coefficients: null by default with an unchecked length, and the array reference
        /// itself is exposed, so callers can change its elements.
        /// </summary>
        public float[] FixedWavelengths
        {
            get;
            set;
        }
    }
}
