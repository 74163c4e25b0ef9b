using System.Collections.Generic;

namespace Cameras
{
    /// <summary>采集到一帧数据</summary>
    public delegate void GrabedDataEvent(GrabData grabData);

    /// <summary>连接丢失</summary>
    public delegate void ConnectionLostEvent();

    /// <summary>参数改变</summary>
    public delegate void ParamChangedEvent(params EnumParamType[] paramTypes);

    /// <summary>开始采集</summary>
    public delegate void GrabStartedEvent();

    /// <summary>停止采集</summary>
    public delegate void GrabStoppedEvent();

    /// <summary>
    /// 一帧数据：Samples 列 × Bands 行，8 位格式每像素 1 字节，其余 2 字节。
    /// </summary>
    public class GrabData
    {
        public int Samples { get; set; }

        public int Bands { get; set; }

        public EnumPixelFormat PixelFormat { get; set; }

        /// <summary>
        /// Length is Samples × Bands × bytes per pixel, so 640 × 100 in Mono12 is 128000 bytes.
        /// </summary>
        public byte[] Values { get; set; }

        /// <summary>自开始采集起的毫秒数</summary>
        public long Milliseconds { get; set; }
    }

    /// <summary>相机参数（可保存并在打开相机时回放）</summary>
    public interface IBaseParam
    {
    }

    /// <summary>设备信息</summary>
    public interface ICameraInfo
    {
        EnumSensorType SensorType { get; set; }

        string SensorSN { get; set; }

        EnumConnectionMethod ConnectionMethod { get; set; }
    }

    /// <summary>设备存储区里的相机信息</summary>
    public interface ICameraInfo2
    {
        string SensorModel { get; set; }

        bool SensorSnUnmatched { get; set; }

        int DeviceCode { get; set; }

        string ModelName { get; set; }

        string SerialNumber { get; set; }

        bool EnableMotor { get; set; }

        bool EnableDoubleTrackMotor { get; set; }

        bool EnableMcuShutter { get; set; }

        bool EnableSensorShutter { get; set; }

        bool EnableShutter { get; set; }

        bool IsNeutral { get; set; }

        bool IsPrototype { get; set; }
    }

    /// <summary>
    /// 波长标定：Coefficients 把标定合并倍数（Binning）下的行号换算为波长；BandStart / BandNumber
    /// 是该合并倍数下的有效波段窗口；FixedWavelengths 非空时波段数固定。
    /// </summary>
    public interface ICameraWaveLength
    {
        float[] Coefficients { get; set; }

        int Binning { get; set; }

        int Bands { get; set; }

        int BandStart { get; set; }

        int BandNumber { get; set; }

        float PixelSize { get; set; }

        bool RevereseBands { get; set; }

        bool RevereseSamples { get; set; }

        float[] FixedWavelengths { get; set; }
    }

    /// <summary>设备枚举器</summary>
    public abstract class Enumerate
    {
        /// <summary>
        /// A protected, writable field, so subclasses may swap the formatter. By default a code
        /// renders as text plus number, such as " (12)" for CONFIGPATH.
        /// </summary>
        protected System.Func<EnumResultErrorCode, string> ResultErrorMessage = Cameras.Enum.ResultErrorMessages.Get;

        public abstract List<ICameraInfo> GetCameras();
    }
}
