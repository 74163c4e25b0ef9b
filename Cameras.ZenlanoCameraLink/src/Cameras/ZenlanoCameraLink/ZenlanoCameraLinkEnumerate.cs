/*
 * Discovers cameras by pairing each serial device that reports a serial number with a
 * frame-grabber resource named "CameraLink Full Mono". For each device it opens and starts the
 * serial channel, reads the serial, and queries the grabber servers. It then stops and closes the
 * channel again, so the device is left closed for OpenCamera. The driver is initialised at the
 * start and uninitialised at the end of a search that finds devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cameras.ZenlanoCameraLink.Entitys;
using Cameras.ZenlanoCameraLink.Expands;

namespace Cameras.ZenlanoCameraLink
{
    /// <summary>
    /// 搜索相机
    /// </summary>
    public class ZenlanoCameraLinkEnumerate : Enumerate
    {
        public override List<ICameraInfo> GetCameras()
        {
            List<ICameraInfo> cameras = new List<ICameraInfo>();

            ZenlanoCameraCmdExtern.Init();
            ZenlanoCom_Device[] devices = ZenlanoCameraCmdExtern.EnumCOMS();
            if (devices.Length == 0)
            {
                return cameras;
            }

            foreach (ZenlanoCom_Device device in devices)
            {
                // Devices that do not open within OpenCOM's three-second limit are skipped.
                if (ZenlanoCameraCmdExtern.OpenCOM(device))
                {
                    // 开始命令
                    if (ZenlanoCameraCmdExtern.StartCOM())
                    {
                        // An empty serial, such as one read as 0, counts as no camera.
                        if (ZenlanoCameraCmdExtern.GetCamSN(out string sn) && !string.IsNullOrEmpty(sn))
                        {
                            var servers = ZenlanoCameraLinkExtern.GetServers();
                            foreach (AcqServer server in servers)
                            {
                                // Only the first matching resource of the first server that has
                                // one is used. Every discovered device therefore gets that same
                                // resource.
                                var v = server.Resources.Where(x => x.ResourceName.Contains("CameraLink Full Mono")).ToList();
                                if (v.Count > 0)
                                {
                                    cameras.Add(new ZenlanoCameraLinkInfo()
                                    {
                                        Device = device,
                                        SensorType = EnumSensorType.AreascanMono400Camlink,
                                        SensorSN = sn,
                                        Resource = v[0],
                                        ConnectionMethod = EnumConnectionMethod.Camlink
                                    });
                                    break;
                                }
                            }
                        }
                        // 停止命令
                        ZenlanoCameraCmdExtern.StopCOM();
                    }
                    ZenlanoCameraCmdExtern.CloseCOM();
                }
            }
            ZenlanoCameraCmdExtern.UnInit();

            return cameras;
        }

    }
}
