/*
 * Enumerates GigE devices through the native SDK and turns each one with a single fixed model name
 * into a GarlalinCameraInfo. It walks the native device array and splits the device name to get a
 * host IP. It then looks up the Ethernet adapter holding that IP and copies the camera's network
 * settings from the GigE view of the device block. Any exception returns null rather than a
 * partial list.
 */
using Cameras.Garlalin.Entitys;
using Cameras.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace Cameras.Garlalin
{
    public class GarlalinEnumerate : Enumerate
    {
        public override List<ICameraInfo> GetCameras()
        {
            try
            {
                List<ICameraInfo> list = new();
                INS_DeviceList pDeviceList = new();
                // The list struct is passed by reference, and the loop then reads DeviceNum
                // records from the pDevInfo pointer it holds.
                DllModule.INS_EnumDevices(ref pDeviceList, INS_DeviceType.GigeDevice);
                for (int i = 0; i < pDeviceList.DeviceNum; i++)
                {
                    // Records sit back to back, so record i starts i times
                    // Marshal.SizeOf(INS_DeviceInfo) bytes past pDevInfo; for i = 2 that is two
                    // record sizes in.
                    INS_DeviceInfo? dev = (INS_DeviceInfo?)Marshal.PtrToStructure(pDeviceList.pDevInfo + i * Marshal.SizeOf(typeof(INS_DeviceInfo)), typeof(INS_DeviceInfo));

                    if(dev?.ModelName== "NS-615A-GE")
                    {
                        string[] arr = dev?.DeviceName.Split(new char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                        string localip = arr[2];
                        INS_GigeDeviceInfo? deviceInfo = dev?.DeviceInfo.ToGigeDeviceInfo();
                        // Find returns null when no Ethernet adapter carries that address, and the
                        // host-side fields are then left unset.
                        SysIPInfo sysIpInfo = new IPHandler().GetSysIPInfo(NetworkInterfaceType.Ethernet).Find(x => x.IPAddress.Exists(n => n == localip));

                        // Index 0 of each adapter list is used; an adapter with no gateway
                        // leaves the host gateway unset.
                        list.Add(new GarlalinCameraInfo()
                        {
                            ConnectionMethod = EnumConnectionMethod.Gigabit,
                            SensorSN = dev?.SerialNumber,
                            SensorType = EnumSensorType.CustomCamera,
                            SensorName = dev?.DeviceName,
                            ModelName = dev?.ModelName,
                            GigE = new GigEInfo()
                            {
                                SysIp = sysIpInfo?.IPAddress[0],
                                SysMask = sysIpInfo?.IPv4Mask[0],
                                SysGateway = sysIpInfo?.GatewayAddresses.FirstOrDefault(),
                                Ip = deviceInfo.Value.NetworkConfig.IP,
                                Mask = deviceInfo.Value.NetworkConfig.SubnetMask,
                                Gateway = deviceInfo.Value.NetworkConfig.Gateway,
                            }
                        });
                    }

                }
                return list;
            }
            catch
            {
            }
            return null;
        }
    }
}
