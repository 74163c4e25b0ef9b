using System.Collections.Generic;
using Cameras.Zenlano.Entitys;
using Cameras.Zenlano.Expands;
using Cameras.ZenlanoCameraLink.Expands;

namespace Cameras.Zenlano
{
    /// <summary>
    /// 搜索相机 (USB driver)
    /// </summary>
    public class ZenlanoEnumerate : Enumerate
    {
        public override List<ICameraInfo> GetCameras()
        {
            List<ICameraInfo> cameras = new List<ICameraInfo>();

            // The driver is set up only for the scan and released at the end, so a camera must be
            // opened again afterwards.
            ZenlanoCameraCmdExtern.Init();
            ZenlanoCom_Device[] devices = ZenlanoCameraExtern.EnumDrivers();
            foreach (ZenlanoCom_Device device in devices)
            {
                if (ZenlanoCameraExtern.OpenDriver(device))
                {
                    // A device counts as a camera only when it returns a non-empty serial number.
                    if (ZenlanoCameraCmdExtern.GetCamSN(out string sn) && !string.IsNullOrEmpty(sn))
                    {
                        cameras.Add(new ZenlanoInfo()
                        {
                            Device = device,
                            SensorType = EnumSensorType.Zenlano,
                            SensorSN = sn,
                            ConnectionMethod = EnumConnectionMethod.USB3
                        });
                    }
                    ZenlanoCameraExtern.CloseDriver();
                }
            }
            ZenlanoCameraCmdExtern.UnInit();

            return cameras;
        }
    }
}
