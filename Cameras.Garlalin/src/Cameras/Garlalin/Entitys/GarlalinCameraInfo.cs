/*
 * Plain data holders for one discovered GigE camera: the identity fields of ICameraInfo, plus a
 * nested record that pairs the host adapter's IP, mask and gateway with the camera's own
 * addressing.
 */
namespace Cameras.Garlalin.Entitys
{
    class GarlalinCameraInfo : ICameraInfo
    {
        public string SensorName { get; set; }
        public EnumSensorType SensorType { get; set; }
        public string SensorSN { get; set; }
        public EnumConnectionMethod ConnectionMethod { get; set; }
        public string ModelName { get; set; }
        public GigEInfo GigE { get; set; }
    }

    class GigEInfo 
    {
        public string SysIp { get; set; }
        public string SysMask { get; set; }
        public string SysGateway { get; set; }
        public string Ip { get; set; }
        public string Mask { get; set; }
        public string Gateway { get; set; }
    }
}
