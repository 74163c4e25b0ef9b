using Cameras.Parms;
using Cameras;
namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// 相机可配置参数对象
    /// </summary>
    public class CameraParamsSetting
    {
        /// <summary>
        /// 仪器SN
        /// </summary>
        public string InstrumentSN { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        public string DisplayModel { get; set; }

        /// <summary>
        /// 设备代码
        /// </summary>
        public int DeviceCode { get; set; }

        /// <summary>
        /// 线数
        /// </summary>
        public Samples Samples { get; set; }

        /// <summary>
        /// 光谱分辨率
        /// </summary>
        public Bands Bands { get; set; }

        /// <summary>
        /// 光谱数据
        /// </summary>
        public float[] WaveLength { get; set; }

        /// <summary>
        /// 原始光谱数据
        /// </summary>
        public float[] AllWaveLength { get; set; }

        /// <summary>
        /// 相机像素格式
        /// </summary>
        public PixelFormat PixelFormat { get; set; }

        /// <summary>
        /// 对应不同像素格式的最大值
        /// </summary>
        public ushort BitSize
        {
            get
            {
                // When no pixel format is set yet, the code assumes 8-bit data and returns 256.
                if (PixelFormat == null)
                    return 256;
                else
                {
                    // PixelFormat.Value is cast to EnumPixelFormat, so its numeric values must
                    // match that enum's members.
                    switch ((EnumPixelFormat)PixelFormat.Value)
                    {
                        case EnumPixelFormat.Mono8:
                            return 256;
                        // Mono10 and Mono12 share the 12-bit ceiling 4096, so 10-bit data is
                        // scaled as if it were 12-bit.
                        case EnumPixelFormat.Mono10:
                        case EnumPixelFormat.Mono12:
                            return 4096;
                        case EnumPixelFormat.Mono14:
                            return 16384;
                        case EnumPixelFormat.Mono16:
                            // 65535 is the largest value a ushort can hold; 65536 would not fit.
                            return 65535;
                        default:
                            // Any format not listed falls back to 16384, the
                            // 14-bit range.
                            return 16384;
                    }
                }
            }
        }

        /// <summary>
        /// 相机设置采集的帧率
        /// </summary>
        public AcquisitionFrameRate FrameRate { get; set; }

        /// <summary>
        /// 相机设置的开启关闭视野
        /// </summary>
        public LineZone LineZone { get; set; }

        /// <summary>
        /// 相机曝光值
        /// </summary>
        public ExposureTime ExposureTime { get; set; }

        /// <summary>
        /// 相机增益值
        /// </summary>
        public Gain Gain { get; set; }

        /// <summary>
        /// 线数合并
        /// </summary>
        public SampleBinning SampleBinning { get; set; }

        /// <summary>
        /// 光谱分辨率合并
        /// </summary>
        public BandBinning BandBinning { get; set; }

        /// <summary>
        /// 光谱检测范围
        /// </summary>
        public BandROI BandROI { get; set; }

        /// <summary>
        /// 线扫描扫描方向
        /// </summary>
        public SampleDirection SampleDirection { get; set; }

        /// <summary>
        /// 光谱检测范围扫描方向
        /// </summary>
        public BandDirection BandDirection { get; set; }


        /// <summary>
        /// 是否支持镜头校正
        /// </summary>
        public bool IsSupportLensSetting { get; set; }

    }
}
