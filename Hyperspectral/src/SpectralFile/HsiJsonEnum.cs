/*
 * Declares five enums, three of which add alias members sharing an earlier member's value: Push
 * equals FlightGrab, and Custom equals surface.
 */
using System.ComponentModel;

namespace Hyperspectral.SpectralFile
{
    public enum EnumMeasureMethod
    {
        [Description("飞行拍摄")]
        FlightGrab,
        [Description("悬停拍摄")]
        HoverGrab,
        Push = FlightGrab
    }

    /// <summary>
    /// 波长单位
    /// </summary>
    public enum EnumWavelengthUnits
    {
        Micrometers,
        Nanometers
    }

    /// <summary>
    /// 格式
    /// </summary>
    public enum EnumInterleave
    {
        bsq,
        bil,
        bip,
        /// <summary>
        /// BSQ equals bsq (0), while BIL and LINE equal bil (1), so either spelling parses to the
        /// same value and ToString may print any of the shared names.
        /// </summary>
        BSQ = bsq, BIL = bil, LINE = bil
    }

    /// <summary>
    /// 方式
    /// </summary>
    public enum EnumLensAdjustMode
    {
        line,
        surface,
        Custom = surface
    }

    public enum EnumRefAdjustMode
    {
        point,
        line,
        surface
    }
}
