/*
 * Holds what enumeration learns about one camera: its serial, sensor type and connection method,
 * plus the GigE addresses for the camera and for the host interface it is paired with.
 */
namespace Cameras.ThermoGroup.Entitys
{
    public class ThermoGroupCameraInfo : ICameraInfo
    {
        public GigEInfo GigE { get; set; }

        public EnumSensorType SensorType { get; set; }

        public string SensorSN { get; set; }

        public EnumConnectionMethod ConnectionMethod { get; set; }
    }
    public class GigEInfo
    {
        public string Ip { get; set; }

        public string SysIp { get; set; }

        public string SysMask { get; set; }
    }
}
