namespace Cameras.Zenlano.Entitys
{
    /// <summary>
    /// The USB driver entry and sensor details for one camera.
    /// </summary>
    public class ZenlanoInfo : ICameraInfo
    {
        public ZenlanoCom_Device Device { get; set; }
        public EnumSensorType SensorType { get; set; }
        public string SensorSN { get; set; }
        public EnumConnectionMethod ConnectionMethod { get; set; }
    }
}
