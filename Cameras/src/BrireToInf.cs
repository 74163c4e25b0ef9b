/*
 * Holds one instrument's calibration record and exposes its band and wavelength fields through
 * ICameraWaveLength. ToCameraWaveLength builds an InfWaveLength over this record once and returns
 * that same object afterwards. Every property of that object reads and writes the record's own
 * fields, so band values rounded through it, as in the Toupcam constructor, land in the record.
 * The band helpers rescale BandStart and BandNumber from the record's Binning to another binning
 * by integer division, and WavelengthAt evaluates the calibration polynomial at a row.
 */
using System;

namespace Cameras
{
    /// <summary>
    /// 仪器标定记录：相机的型号、序列号与波长标定。BandStart / BandNumber 以 Binning 倍合并下的行计。
    /// </summary>
    public class BrireToInf
    {
        /// <summary>
        /// Null until the first ToCameraWaveLength call, then the one wrapper used for this record.
        /// </summary>
        private ICameraWaveLength waveLength;

        public int BandNumber { get; set; }

        public int BandStart { get; set; }

        public int DeviceCode { get; set; }

        public uint Bands { get; set; }

        /// <summary>
        /// Stored as a byte, so the wrapper's int setter narrows whatever it is given.
        /// </summary>
        public byte Binning { get; set; }

        public float[] Coefficients { get; set; }

        public float[] FixedWavelengths { get; set; }

        public float[] Wavelengths { get; set; }

        public bool EnableShutter { get; set; }

        public bool EnableMotor { get; set; }

        public bool EnableWavelength { get; set; }

        public bool IsNeutral { get; set; }

        public bool IsPrototype { get; set; }

        public bool ReverseX { get; set; }

        public bool ReverseY { get; set; }

        public string DisplayModel { get; set; }

        public string Description { get; set; }

        public string HardwareVersion { get; set; }

        public string InternalSN { get; set; }

        public string InstrumentSN { get; set; }

        public string SensorSN { get; set; }

        public string SoftwareVersion { get; set; }

        public float PixelSize { get; set; }

        public EnumSensorType SensorType { get; set; }

        public int[] Pixels { get; set; }

        /// <summary>
        /// 以 ICameraWaveLength 的形式访问本记录；返回的对象直接读写本记录，所以对它的修改会保留。
        /// </summary>
        public ICameraWaveLength ToCameraWaveLength()
        {
            // The ??= assignment builds the wrapper only on the first call; later calls return the
            // same instance.
            return waveLength ??= new InfWaveLength(this);
        }

        /// <summary>固定波长的个数（没有固定波长时为 0）</summary>
        public int ToCameraWaveLengthByFixedCount() => ToCameraWaveLength().ToCameraWaveLengthByFixedCount();

        /// <summary>以 binning 倍合并计的有效波段数</summary>
        public int ToCameraWaveLengthByBandNumber(int binning) => ToCameraWaveLength().ToCameraWaveLengthByBandNumber(binning);

        /// <summary>以 binning 倍合并计的有效波段起始行</summary>
        public int ToCameraWaveLengthByBandStart(int binning) => ToCameraWaveLength().ToCameraWaveLengthByBandStart(binning);

        /// <summary>以 binning 倍合并计的有效波段起始行</summary>
        public int GetBandStart(int binning) => ToCameraWaveLengthByBandStart(binning);

        /// <summary>以 binning 倍合并计的有效波段数</summary>
        public int GetBandNumber(int binning) => ToCameraWaveLengthByBandNumber(binning);

        private sealed class InfWaveLength : ICameraWaveLength
        {
            private readonly BrireToInf inf;

            public InfWaveLength(BrireToInf inf) { this.inf = inf; }

            public float[] Coefficients { get => inf.Coefficients; set => inf.Coefficients = value; }
            /// <summary>
            /// The cast keeps only the low 8 bits in the default unchecked context, so 260 is
            /// stored as 4.
            /// </summary>
            public int Binning { get => inf.Binning; set => inf.Binning = (byte)value; }
            /// <summary>
            /// Both casts reinterpret the value, so a count above int.MaxValue reads back negative.
            /// </summary>
            public int Bands { get => (int)inf.Bands; set => inf.Bands = (uint)value; }
            public int BandStart { get => inf.BandStart; set => inf.BandStart = value; }
            public int BandNumber { get => inf.BandNumber; set => inf.BandNumber = value; }
            public float PixelSize { get => inf.PixelSize; set => inf.PixelSize = value; }
            /// <summary>
            /// RevereseBands maps to ReverseY and RevereseSamples maps to ReverseX.
            /// </summary>
            public bool RevereseBands { get => inf.ReverseY; set => inf.ReverseY = value; }
            public bool RevereseSamples { get => inf.ReverseX; set => inf.ReverseX = value; }
            public float[] FixedWavelengths { get => inf.FixedWavelengths; set => inf.FixedWavelengths = value; }
        }
    }

    /// <summary>波长标定的换算</summary>
    public static class CameraWaveLengthExtensions
    {
        /// <summary>固定波长的个数（没有固定波长时为 0）</summary>
        public static int ToCameraWaveLengthByFixedCount(this ICameraWaveLength waveLength)
        {
            return waveLength.FixedWavelengths?.Length ?? 0;
        }

        /// <summary>以 binning 倍合并计的有效波段数，例如标定合并 1、BandNumber 448 时 binning 4 得 112</summary>
        public static int ToCameraWaveLengthByBandNumber(this ICameraWaveLength waveLength, int binning)
        {
            // The product is formed before the division, and the division truncates: a BandNumber
            // of 10 at Binning 1 gives 2 for binning 4. A Binning or binning of 0 or less counts
            // as 1.
            return waveLength.BandNumber * Math.Max(1, waveLength.Binning) / Math.Max(1, binning);
        }

        /// <summary>以 binning 倍合并计的有效波段起始行</summary>
        public static int ToCameraWaveLengthByBandStart(this ICameraWaveLength waveLength, int binning)
        {
            // Same rule as the band count: a BandStart of 7 at Binning 2 gives 14 for binning 1
            // and 3 for binning 4.
            return waveLength.BandStart * Math.Max(1, waveLength.Binning) / Math.Max(1, binning);
        }

        /// <summary>标定合并倍数下第 row 行（可为小数）的波长</summary>
        internal static float WavelengthAt(float[] coefficients, double row)
        {
            // Coefficients run from the constant term upward, so {400, 0.5} at row 10 gives 400 +
            // 0.5 × 10 = 405. An empty array gives 0, and a null array throws
            // NullReferenceException. The sum is kept in double and narrowed to float only at the
            // end.
            double value = 0, power = 1;
            foreach (var c in coefficients)
            {
                value += c * power;
                power *= row;
            }
            return (float)value;
        }
    }
}
