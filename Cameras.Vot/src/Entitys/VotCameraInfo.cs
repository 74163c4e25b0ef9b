/*
 * Describes one camera found during enumeration: the shared sensor fields plus the SDK device
 * record, whose url VotCameraExtern.OpenDevice later uses to connect.
 */
using Cameras.Vot.Expands;
using static Cameras.Vot.Expands.VotCameraSdk;

namespace Cameras.Vot.Entitys
{
    public class VotCameraInfo : ICameraInfo
    {
        #region  ICamera属性
        public EnumSensorType SensorType { get; set; }
        public string SensorSN { get; set; }
        public EnumConnectionMethod ConnectionMethod { get; set; }
        public string SensorName { get; set; }
        public string SensorUrl { get; set; }
        #endregion 
        public DeviceInformation Information { get; set; }
    }
}
