/*
 * Groups the Sapera acquisition resource that opens a camera with the details that identify its
 * sensor and how it connects.
 */
using Cameras.ZenlanoCameraLink.Expands;

namespace Cameras.ZenlanoCameraLink.Entitys
{
    public class ZenlanoCameraLinkInfo : ICameraInfo
    {
        public AcqResource Resource { get; set; }
        public ZenlanoCom_Device Device { get; set; }
        public EnumSensorType SensorType { get; set; }
        public string SensorSN { get; set; }
        public EnumConnectionMethod ConnectionMethod { get; set; }
    }
}
