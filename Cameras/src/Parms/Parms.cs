/*
 * Parameter value objects that camera getters return and OpenCamera(params) reads back. FloatParam
 * holds float ranges, UIntParam holds unsigned ranges with a step, and ListParam<T> holds a choice
 * from a list; there are also band-zone and wavelength holders. Each concrete class only fixes the
 * value type, so the switch in Camera.OpenCamera tells them apart by class, not by content.
 * Constructors and setters store what they are given without checking Value against Min and Max.
 */
using System.Collections.Generic;

namespace Cameras.Parms
{
    /// <summary>带范围的浮点参数</summary>
    public abstract class FloatParam : IBaseParam
    {
        protected FloatParam() { }

        /// <summary>
        /// Arguments run max, min, value; UIntParam and Integer take a step in a different
        /// position.
        /// </summary>
        protected FloatParam(float max, float min, float value)
        {
            Max = max;
            Min = min;
            Value = value;
        }

        public float Max { get; set; }

        public float Min { get; set; }

        public float Value { get; set; }
    }

    /// <summary>带范围与步长的整数参数</summary>
    public abstract class UIntParam : IBaseParam
    {
        protected UIntParam() { }

        /// <summary>
        /// The step comes first here: (inc, max, min, value).
        /// </summary>
        protected UIntParam(uint inc, uint max, uint min, uint value)
        {
            Inc = inc;
            Max = max;
            Min = min;
            Value = value;
        }

        /// <summary>
        /// Unsigned, so a negative range cannot be expressed; Integer uses signed int instead.
        /// </summary>
        public uint Inc { get; set; }

        public uint Max { get; set; }

        public uint Min { get; set; }

        public uint Value { get; set; }
    }

    /// <summary>从列表中选一项的参数</summary>
    public abstract class ListParam<T> : IBaseParam
    {
        protected ListParam() { }

        /// <summary>
        /// The list is kept by reference. The base camera's defaults build a new empty list on each
        /// call.
        /// </summary>
        protected ListParam(List<T> items, T value)
        {
            Items = items;
            Value = value;
        }

        /// <summary>
        /// May be empty, meaning no choices are reported, while Value still holds the current
        /// setting.
        /// </summary>
        public List<T> Items { get; set; }

        public T Value { get; set; }
    }

    /// <summary>采集帧率（帧/秒）</summary>
    public class AcquisitionFrameRate : FloatParam
    {
        public AcquisitionFrameRate() { }
        /// <summary>
        /// Camera.OpenCamera uses only Value; Max and Min are ignored there.
        /// </summary>
        public AcquisitionFrameRate(float max, float min, float value) : base(max, min, value) { }
    }

    /// <summary>曝光时间（微秒）</summary>
    public class ExposureTime : FloatParam
    {
        public ExposureTime() { }
        public ExposureTime(float max, float min, float value) : base(max, min, value) { }
    }

    /// <summary>增益</summary>
    public class Gain : FloatParam
    {
        public Gain() { }
        public Gain(float max, float min, float value) : base(max, min, value) { }
    }

    /// <summary>数字偏移</summary>
    public class DigitalShift : FloatParam
    {
        public DigitalShift() { }
        public DigitalShift(float max, float min, float value) : base(max, min, value) { }
    }

    /// <summary>自动曝光时间上限</summary>
    public class AutoExposureTimeUpperLimit : FloatParam
    {
        public AutoExposureTimeUpperLimit() { }
        public AutoExposureTimeUpperLimit(float max, float min, float value) : base(max, min, value) { }
    }

    /// <summary>每行像素数（空间维）</summary>
    public class Samples : UIntParam
    {
        public Samples() { }
        public Samples(uint inc, uint max, uint min, uint value) : base(inc, max, min, value) { }
    }

    /// <summary>波段数（光谱维）</summary>
    public class Bands : UIntParam
    {
        public Bands() { }
        /// <summary>
        /// Camera.GetWavelength uses Value as the current band count and treats 0 as 1.
        /// </summary>
        public Bands(uint inc, uint max, uint min, uint value) : base(inc, max, min, value) { }
    }

    public class PixelFormat : ListParam<EnumPixelFormat>
    {
        public PixelFormat() { }
        public PixelFormat(List<EnumPixelFormat> items, EnumPixelFormat value) : base(items, value) { }
    }

    public class SampleBinning : ListParam<EnumBinning>
    {
        public SampleBinning() { }
        public SampleBinning(List<EnumBinning> items, EnumBinning value) : base(items, value) { }
    }

    /// <summary>
    /// Camera.GetWavelength takes the band binning factor from Value, using One when the getter
    /// returns null.
    /// </summary>
    public class BandBinning : ListParam<EnumBinning>
    {
        public BandBinning() { }
        public BandBinning(List<EnumBinning> items, EnumBinning value) : base(items, value) { }
    }

    public class TriggerMode : ListParam<EnumTriggerMode>
    {
        public TriggerMode() { }
        public TriggerMode(List<EnumTriggerMode> items, EnumTriggerMode value) : base(items, value) { }
    }

    public class TriggerActivation : ListParam<EnumTriggerActivation>
    {
        public TriggerActivation() { }
        public TriggerActivation(List<EnumTriggerActivation> items, EnumTriggerActivation value) : base(items, value) { }
    }

    public class ExposureMode : ListParam<EnumExposureMode>
    {
        public ExposureMode() { }
        public ExposureMode(List<EnumExposureMode> items, EnumExposureMode value) : base(items, value) { }
    }

    public class SampleDirection : ListParam<EnumDirection>
    {
        public SampleDirection() { }
        public SampleDirection(List<EnumDirection> items, EnumDirection value) : base(items, value) { }
    }

    public class BandDirection : ListParam<EnumDirection>
    {
        public BandDirection() { }
        public BandDirection(List<EnumDirection> items, EnumDirection value) : base(items, value) { }
    }

    public class BinningMode : ListParam<EnumBinningMode>
    {
        public BinningMode() { }
        public BinningMode(List<EnumBinningMode> items, EnumBinningMode value) : base(items, value) { }
    }

    public class MechanicalShutter : ListParam<EnumMechanicalShutter>
    {
        public MechanicalShutter() { }
        public MechanicalShutter(List<EnumMechanicalShutter> items, EnumMechanicalShutter value) : base(items, value) { }
    }

    public class Rotate : ListParam<EnumRotate>
    {
        public Rotate() { }
        public Rotate(List<EnumRotate> items, EnumRotate value) : base(items, value) { }
    }

    public class UserSet : ListParam<EnumUserSet>
    {
        public UserSet() { }
        public UserSet(List<EnumUserSet> items, EnumUserSet value) : base(items, value) { }
    }

    /// <summary>带范围与步长的整数（各项可改）</summary>
    public class Integer
    {
        public Integer() { }

        /// <summary>
        /// Argument order is max, min, inc, value.
        /// </summary>
        public Integer(int max, int min, int inc, int value)
        {
            Max = max;
            Min = min;
            Inc = inc;
            Value = value;
        }

        public int Max { get; set; }

        public int Min { get; set; }

        public int Inc { get; set; }

        public int Value { get; set; }
    }

    /// <summary>一个波段区域：起始行 Offset 与行数 Size</summary>
    public class BandZone
    {
        public BandZone() { }

        /// <summary>
        /// Offset and Size are stored by reference; the parameterless constructor leaves both null.
        /// </summary>
        public BandZone(int index, bool enable, Integer offset, Integer size)
        {
            Index = index;
            Enable = enable;
            Offset = offset;
            Size = size;
        }

        public int Index { get; set; }

        public bool Enable { get; set; }

        public Integer Offset { get; set; }

        public Integer Size { get; set; }
    }

    /// <summary>波段感兴趣区域</summary>
    public class BandROI : IBaseParam
    {
        /// <summary>
        /// Starts with an empty list, so BandZones is non-null unless later set to null;
        /// Camera.OpenCamera guards against null anyway.
        /// </summary>
        public BandROI() : this(new List<BandZone>()) { }

        public BandROI(List<BandZone> bandZones)
        {
            BandZones = bandZones;
        }

        public List<BandZone> BandZones { get; set; }
    }

    /// <summary>波长：Value 为当前各波段的波长，Items 为整个传感器各行的波长</summary>
    public class Wavelength
    {
        /// <summary>
        /// One entry per current band. Camera.GetWavelength fills it from fixed wavelengths, from
        /// the calibration at band centers, or from band numbers 1..n.
        /// </summary>
        public float[] Value { get; set; }

        /// <summary>
        /// One entry per sensor row. It holds the same numbers as Value when fixed wavelengths are
        /// used or there is no calibration.
        /// </summary>
        public float[] Items { get; set; }
    }
}
