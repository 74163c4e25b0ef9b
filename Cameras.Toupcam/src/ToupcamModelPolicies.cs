/*
 * Declares five internal enums, each with explicit values starting at zero, naming alternative
 * policies for one model-dependent aspect of camera control; this code itself acts on none of
 * them.
 */
namespace Cameras.Toupcam
{
    internal enum ToupcamMono16FormatPolicy
    {
        Raw16 = 0,

        Hdr12HighLow = 1,

        Hdr12HighLowExceptFpga216 = 2,
    }

    internal enum ToupcamBinningControlPolicy
    {
        Option = 0,

        ResolutionIndexGrid = 1,
    }

    internal enum ToupcamFrameRatePolicy
    {
        Standard = 0,

        BandwidthCoupled = 1,
    }

    internal enum ToupcamRoiCoordinatePolicy
    {
        ScaledRoiN = 0,
        NativeRoiN = 1,

        InvertedScaledRoiN = 2,

        InvertedScaledRoi = 3,
    }

    internal enum ToupcamMechanicalShutterPolicy
    {
        ExternalIo = 0,

        CameraOption = 1,
    }
}
