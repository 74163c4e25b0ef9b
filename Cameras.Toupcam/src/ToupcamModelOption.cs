/*
 * Maps a sensor model string to a set of per-model camera settings: ROI coordinate handling,
 * binning limits and control, height limits, Mono16 format, and shutter and frame-rate policies.
 * Any string that is not recognised gets one default set. Every preset comes from a private
 * factory that starts from CreateDefault, directly or through a shared intermediate builder, and
 * overrides only the fields that differ, so untouched fields keep the default values. All
 * instances are built once during static initialisation and shared by Resolve, and their private
 * setters keep code outside the class from changing them.
 */
using System.Collections.Generic;

namespace Cameras.Toupcam
{
    internal sealed class ToupcamModelOption
    {
        /// <summary>
        /// Fallback returned by Resolve for null, empty or unknown model strings. It is a separate
        /// instance from the ones each model factory builds through its own CreateDefault call.
        /// </summary>
        private static readonly ToupcamModelOption Default = CreateDefault();

        /// <summary>
        /// Ordinal comparison makes lookups exact and case-sensitive, so a key that differs only in
        /// letter case or whitespace misses and falls back to Default.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, ToupcamModelOption> Models =
            new Dictionary<string, ToupcamModelOption>(System.StringComparer.Ordinal)
            {
                ["I3CMOS02300KMA"] = CreateI3Cmos02300Kma(),
                ["sMAX04BM"] = CreateSmax04Bm(),
                ["IUA4200KMB"] = CreateIua4200Kmb(),
                ["SWIR331KMB-U700"] = CreateSwir331KmbU700(),
                ["SWIR1300KMB-GMV"] = CreateSwir1300KmbGmv(),
                ["SWIR1300KMB-UMV"] = CreateSwir1300KmbUmv(),
                ["FS-G50-UNSR"] = CreateFsG50Unsr(),
            };

        public bool EnsureBinModeOnOpen { get; private set; }
        public int? InitialBlackLevel { get; private set; }
        public int? InitialShutterEffect { get; private set; }
        public int? InitialShutterMode { get; private set; }
        public int BandRoiZoneCount { get; private set; }
        public bool UseSingleBandRoiWorkflow { get; private set; }
        public ToupcamRoiCoordinatePolicy MultiRoiCoordinatePolicy { get; private set; }
        public ToupcamRoiCoordinatePolicy SingleRoiCoordinatePolicy { get; private set; }
        public ToupcamBinningControlPolicy BinningControlPolicy { get; private set; }
        public EnumBinningMode DefaultBinningMode { get; private set; }
        public EnumBinning MaximumBinning { get; private set; }
        public bool ResetRoiAfterBinning { get; private set; }
        public bool IndependentBinning { get; private set; }
        public int HeightMinBase { get; private set; }
        public int HeightIncBase { get; private set; }
        public bool ScaleHeightLimitsByVerticalBinning { get; private set; }
        public bool ScaleSensorDimensionsByBinning { get; private set; }
        public ToupcamMono16FormatPolicy Mono16FormatPolicy { get; private set; }
        public ToupcamMechanicalShutterPolicy MechanicalShutterPolicy { get; private set; }
        public ToupcamFrameRatePolicy FrameRatePolicy { get; private set; }
        public float? MinimumFrameRateOverride { get; private set; }

        /// <summary>
        /// The IsNullOrEmpty check keeps a null key away from TryGetValue, which would throw. Every
        /// caller asking for the same model receives the same shared instance.
        /// </summary>
        public static ToupcamModelOption Resolve(string sensorModel)
        {
            if (!string.IsNullOrEmpty(sensorModel) && Models.TryGetValue(sensorModel, out var option))
            {
                return option;
            }

            return Default;
        }

        /// <summary>
        /// Hdr12HighLow always yields true, and Raw16 or any other policy yields false. The
        /// FPGA-dependent policy yields true for every version string except exactly "2.16". For
        /// example, "2.16" gives false, while " 2.16" or null give true, because the check is plain
        /// string inequality.
        /// </summary>
        public bool UseHdr12HighLowForMono16(string fpgaVersion)
        {
            switch (Mono16FormatPolicy)
            {
                case ToupcamMono16FormatPolicy.Hdr12HighLow:
                    return true;
                case ToupcamMono16FormatPolicy.Hdr12HighLowExceptFpga216:
                    return fpgaVersion != "2.16";
                default:
                    return false;
            }
        }

        /// <summary>
        /// Baseline preset: eight band ROI zones, scaled ROI coordinates, option-driven binning up
        /// to 8x, and height minimum and increment bases of 8 scaled by vertical binning. Fields
        /// not set here keep their type defaults: booleans false, and the nullable ints and
        /// frame-rate override null.
        /// </summary>
        private static ToupcamModelOption CreateDefault()
        {
            return new ToupcamModelOption
            {
                BandRoiZoneCount = 8,
                MultiRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.ScaledRoiN,
                SingleRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.ScaledRoiN,
                BinningControlPolicy = ToupcamBinningControlPolicy.Option,
                DefaultBinningMode = EnumBinningMode.VerticalBinning,
                MaximumBinning = EnumBinning.Binning8x,
                HeightMinBase = 8,
                HeightIncBase = 8,
                ScaleHeightLimitsByVerticalBinning = true,
                ScaleSensorDimensionsByBinning = true,
                Mono16FormatPolicy = ToupcamMono16FormatPolicy.Raw16,
                MechanicalShutterPolicy = ToupcamMechanicalShutterPolicy.ExternalIo,
                FrameRatePolicy = ToupcamFrameRatePolicy.Standard,
            };
        }

        private static ToupcamModelOption CreateI3Cmos02300Kma()
        {
            // Starts from a fresh default so the assignments below override it.
            // ScaleHeightLimitsByVerticalBinning is not touched and stays true, even though sensor
            // dimensions are no longer scaled by binning.
            var option = CreateDefault();
            option.EnsureBinModeOnOpen = true;
            option.InitialBlackLevel = 0;
            option.BandRoiZoneCount = 4;
            option.MultiRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.NativeRoiN;
            option.SingleRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.NativeRoiN;
            option.BinningControlPolicy = ToupcamBinningControlPolicy.ResolutionIndexGrid;
            option.DefaultBinningMode = EnumBinningMode.HorizontalBinning;
            option.MaximumBinning = EnumBinning.Binning4x;
            option.ResetRoiAfterBinning = true;
            option.IndependentBinning = true;
            option.HeightMinBase = 16;
            option.HeightIncBase = 8;
            option.ScaleSensorDimensionsByBinning = false;
            option.FrameRatePolicy = ToupcamFrameRatePolicy.BandwidthCoupled;
            // This is the only preset that sets a minimum frame-rate override; all others leave it
            // null.
            option.MinimumFrameRateOverride = 0.3f;
            return option;
        }

        private static ToupcamModelOption CreateSmax04Bm()
        {
            // Shares the single-ROI, horizontal-binning base with the IUA4200KMB preset and
            // differs only in always using the HDR12 high/low Mono16 layout.
            var option = CreateSingleRoiSumBinningModel();
            option.Mono16FormatPolicy = ToupcamMono16FormatPolicy.Hdr12HighLow;
            return option;
        }

        private static ToupcamModelOption CreateIua4200Kmb()
        {
            var option = CreateSingleRoiSumBinningModel();
            option.MultiRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.InvertedScaledRoiN;
            option.SingleRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.InvertedScaledRoiN;
            option.Mono16FormatPolicy = ToupcamMono16FormatPolicy.Hdr12HighLowExceptFpga216;
            return option;
        }

        /// <summary>
        /// Common base for the two presets above: one band ROI zone with the single-band workflow,
        /// horizontal binning capped at 4x, and taller height limits (minimum 32, step 16) that are
        /// still scaled by vertical binning.
        /// </summary>
        private static ToupcamModelOption CreateSingleRoiSumBinningModel()
        {
            var option = CreateDefault();
            option.BandRoiZoneCount = 1;
            option.UseSingleBandRoiWorkflow = true;
            option.DefaultBinningMode = EnumBinningMode.HorizontalBinning;
            option.MaximumBinning = EnumBinning.Binning4x;
            option.HeightMinBase = 32;
            option.HeightIncBase = 16;
            return option;
        }

        private static ToupcamModelOption CreateSwir331KmbU700()
        {
            // Resembles the single-ROI base but is built from the default directly, so
            // MaximumBinning stays at 8x. It also sets initial shutter effect and mode values and
            // hands mechanical shutter control to the camera option.
            var option = CreateDefault();
            option.InitialShutterEffect = 0;
            option.InitialShutterMode = 1;
            option.BandRoiZoneCount = 1;
            option.UseSingleBandRoiWorkflow = true;
            option.DefaultBinningMode = EnumBinningMode.HorizontalBinning;
            option.HeightMinBase = 32;
            option.HeightIncBase = 16;
            option.MechanicalShutterPolicy = ToupcamMechanicalShutterPolicy.CameraOption;
            return option;
        }

        private static ToupcamModelOption CreateSwir1300KmbGmv()
        {
            var option = CreateSwir1300Base();
            // This is the only difference from the UMV preset, which keeps the default scaled
            // multi-ROI policy.
            option.MultiRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.InvertedScaledRoiN;
            option.ResetRoiAfterBinning = true;
            option.HeightIncBase = 16;
            return option;
        }

        private static ToupcamModelOption CreateSwir1300KmbUmv()
        {
            var option = CreateSwir1300Base();
            option.ResetRoiAfterBinning = true;
            option.HeightIncBase = 16;
            return option;
        }

        /// <summary>
        /// Shared base for the two SWIR1300 presets: one band ROI zone, inverted scaled coordinates
        /// for the single ROI, and height limits not scaled by vertical binning. Unlike the other
        /// one-zone presets, UseSingleBandRoiWorkflow stays false.
        /// </summary>
        private static ToupcamModelOption CreateSwir1300Base()
        {
            var option = CreateDefault();
            option.BandRoiZoneCount = 1;
            option.SingleRoiCoordinatePolicy = ToupcamRoiCoordinatePolicy.InvertedScaledRoi;
            option.HeightMinBase = 32;
            // Both presets built on this base replace this increment of 2 with 16.
            option.HeightIncBase = 2;
            option.ScaleHeightLimitsByVerticalBinning = false;
            return option;
        }

        private static ToupcamModelOption CreateFsG50Unsr()
        {
            var option = CreateDefault();
            // Identical to the default except that the mechanical shutter is driven through the
            // camera option instead of external IO.
            option.MechanicalShutterPolicy = ToupcamMechanicalShutterPolicy.CameraOption;
            return option;
        }
    }
}
