/*
 * Holds what enumeration finds for one camera: the command serial port, the frame grabber
 * resource, the sensor serial number, the sensor type and the connection method.
 */
using Cameras.ToupcamCameraLink.Expands;

namespace Cameras.ToupcamCameraLink.Entitys
{
    public class ToupcamCameraLinkInfo : ICameraInfo
    {
        public AcqResource Resource { get; set; }

        public int PortNum { get; set; }

        public EnumSensorType SensorType { get; set; }

        public string SensorSN { get; set; }

        public EnumConnectionMethod ConnectionMethod { get; set; }
    }
}
