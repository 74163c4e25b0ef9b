/*
 * Managed layouts of the calibration records stored on the camera, marshaled byte for byte. Pack =
 * 1 removes padding, strings are fixed 32-byte ANSI fields, and each bool is one byte.
 * CameraInfoExtensions copies both structs onto the device-info object.
 */
using System.Runtime.InteropServices;

namespace Cameras.Structs
{
    /// <summary>
    /// 存在相机存储区（海康内存 0x400000 / Toupcam EEPROM 0）里的相机信息，后面紧跟 StructCameraWaveLength。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct StructCameraInfo
    {
        /// <summary>设备代码，0 表示没有有效标定</summary>
        public int DeviceCode;

        /// <summary>
        /// ByValTStr with SizeConst 32 holds at most 31 characters plus the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string ModelName;

        /// <summary>设备序列号</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string SerialNumber;

        /// <summary>标定时的传感器序列号</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string SensorSN;

        [MarshalAs(UnmanagedType.U1)] public bool EnableMotor;
        [MarshalAs(UnmanagedType.U1)] public bool EnableDoubleTrackMotor;
        [MarshalAs(UnmanagedType.U1)] public bool EnableMcuShutter;
        [MarshalAs(UnmanagedType.U1)] public bool EnableSensorShutter;
        [MarshalAs(UnmanagedType.U1)] public bool EnableShutter;
        [MarshalAs(UnmanagedType.U1)] public bool IsNeutral;
        [MarshalAs(UnmanagedType.U1)] public bool IsPrototype;
    }

    /// <summary>存在相机存储区里的波长标定</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructCameraWaveLength
    {
        /// <summary>
        /// These constants fix the array sizes; the count fields say how many leading entries are
        /// real.
        /// </summary>
        public const int MaxCoefficients = 8;
        public const int MaxFixedWavelengths = 128;

        /// <summary>标定时的合并倍数</summary>
        public int Binning;

        /// <summary>传感器总行数（以 Binning 计）</summary>
        public int Bands;

        public int BandStart;

        public int BandNumber;

        public float PixelSize;

        [MarshalAs(UnmanagedType.U1)] public bool RevereseBands;
        [MarshalAs(UnmanagedType.U1)] public bool RevereseSamples;

        /// <summary>
        /// May be 0 or larger than MaxCoefficients. CameraInfoExtensions clamps it to the array
        /// length and turns 0 into null.
        /// </summary>
        public int CoefficientCount;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxCoefficients)]
        public float[] Coefficients;

        public int FixedCount;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxFixedWavelengths)]
        public float[] FixedWavelengths;
    }
}
