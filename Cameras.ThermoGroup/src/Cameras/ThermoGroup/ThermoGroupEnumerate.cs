/*
 * Builds the camera list for discovery. A helper without band configuration enumerates the GigE
 * terminals, and each returned IP configuration becomes one ThermoGroupCameraInfo typed as a GigE
 * LINE_D sensor. The camera IP is converted from network byte order, and the serial comes from the
 * configuration's SN. Every entry gets the first Ethernet interface's IP and mask, or empty
 * strings when none is found. At most 10 configurations fit the helper's buffer.
 */
using Cameras.ThermoGroup.Entitys;
using Cameras.ThermoGroup.Expands;
using Cameras.Tools;
using System.Collections.Generic;
using System.Linq;

namespace Cameras.ThermoGroup
{
    public class ThermoGroupEnumerate : Enumerate
    {
        public override List<ICameraInfo> GetCameras()
        {
            List<ICameraInfo> cameraInfos = new();
            ThermoGroupCameraExpands cameraExpands = new(null);
            cameraExpands.EnumCameras();
            IPHandler ipHandler = new();
            var sysInfo = ipHandler.GetSysIPInfo(System.Net.NetworkInformation.NetworkInterfaceType.Ethernet).FirstOrDefault();
            var lstCnt = cameraExpands.GetIpCfgs(out var lst);
            for (int i = 0; i < lstCnt; i++)
            {
                cameraInfos.Add(new ThermoGroupCameraInfo
                {
                    SensorSN = lst[i].SN.ToString(),
                    SensorType = EnumSensorType.LINE_D,
                    ConnectionMethod = EnumConnectionMethod.GigE,
                    GigE = new GigEInfo
                    {
                        SysIp = sysInfo?.IPAddress[0] ?? string.Empty,
                        SysMask = sysInfo?.IPv4Mask[0] ?? string.Empty,
                        Ip = ipHandler.NetworkToHostOrder(lst[i].IPAddress),
                    }
                });
            }

            cameraExpands.CloseCamera();
            return cameraInfos;
        }
    }
}
