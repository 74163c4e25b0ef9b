using Cameras;

namespace FS2XCameras
{
    /// <summary>
    /// 一台找到的相机：设备信息与它的仪器标定记录。
    /// </summary>
    public class FS2XCameraInfo
    {
        /// <summary>
        /// Holds the device info and calibration record as given. Every property below derives from
        /// these two, and each tolerates either being null.
        /// </summary>
        public FS2XCameraInfo(ICameraInfo cameraInfo, BrireToInf inf)
        {
            DeviceInfo = cameraInfo;
            Inf = inf;
        }

        /// <summary>设备自报的信息</summary>
        public ICameraInfo DeviceInfo { get; }

        /// <summary>仪器标定记录</summary>
        public BrireToInf Inf { get; }

        /// <summary>仪器序列号</summary>
        public string InstrumentSN => Inf?.InstrumentSN;

        /// <summary>与 InstrumentSN 相同</summary>
        public string SerialNumber => InstrumentSN;

        public string SensorSN => DeviceInfo?.SensorSN;

        public string DisplayModel => Inf?.DisplayModel;

        /// <summary>与 DisplayModel 相同</summary>
        public string ModelName => DisplayModel;

        /// <summary>
        /// With no calibration record this is 0.
        /// </summary>
        public int DeviceCode => Inf?.DeviceCode ?? 0;

        /// <summary>
        /// The cast keeps the numeric value, so FS2XSensorType members must share EnumSensorType's
        /// numbers. Without device info this is None's value.
        /// </summary>
        public FS2XSensorType SensorType => (FS2XSensorType)(DeviceInfo?.SensorType ?? EnumSensorType.None);

        /// <summary>
        /// Without device info this falls back to GigE.
        /// </summary>
        public EnumConnectionMethod ConnectionMethod => DeviceInfo?.ConnectionMethod ?? EnumConnectionMethod.GigE;

        /// <summary>相机带黑校正快门</summary>
        public bool BlackCalibrationShutter => Inf?.EnableShutter ?? false;
    }
}
