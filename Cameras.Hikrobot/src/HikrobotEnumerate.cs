/*
 * Enumerates GigE and USB cameras through the native SDK and turns each accepted device into a
 * HikrobotCameraInfo. Each native device record is marshaled to a managed struct and then handled
 * by transport layer. GigE entries are matched against local Ethernet interfaces to fill in
 * host-side addressing. USB entries are briefly opened so a block of device memory can be read and
 * applied. Devices whose manufacturer or vendor string doesn't match are skipped, and the list
 * keeps enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Cameras.Structs;
using Cameras.Tools;

namespace Cameras.Hikrobot;

public class HikrobotEnumerate : Enumerate {
    public override unsafe List<ICameraInfo> GetCameras() {
        var cameras = new List<ICameraInfo>();
        var ipHandler = new IPHandler();
        var structDeviceList = new HikrobotExtern.MV_CC_DEVICE_INFO_LIST();
        var deviceCount = HikrobotExtern.MV_CC_EnumDevices_NET(
            HikrobotExtern.MV_GIGE_DEVICE | HikrobotExtern.MV_USB_DEVICE, ref structDeviceList);
        // Any nonzero status from enumeration aborts the whole call with an exception instead of
        // returning a partial list.
        if (deviceCount != 0)
            throw new Exception(ResultErrorMessage(EnumResultErrorCode.ColseCameraFailed));

        // One SDK object is reused for every USB device, so each iteration creates and destroys
        // its own device handle before the next one.
        var ext = new HikrobotExtern();
        for (int i = 0; i < structDeviceList.nDeviceNum; i++) {
            var deviceInfo = (HikrobotExtern.MV_CC_DEVICE_INFO)Marshal.PtrToStructure(structDeviceList.pDeviceInfo[i], typeof(HikrobotExtern.MV_CC_DEVICE_INFO));
            // GigE 相机
            if (deviceInfo.nTLayerType == HikrobotExtern.MV_GIGE_DEVICE) {
                // The GigE details sit in a raw byte array inside the device union; its address is
                // taken and reinterpreted as the GigE struct.
                var ptrValue = Marshal.UnsafeAddrOfPinnedArrayElement(deviceInfo.SpecialInfo.stGigEInfo, 0);
                var gigeInfo = (HikrobotExtern.MV_GIGE_DEVICE_INFO)Marshal.PtrToStructure(ptrValue, typeof(HikrobotExtern.MV_GIGE_DEVICE_INFO));
                var ipInfo = ipHandler.GetSysIPInfo(NetworkInterfaceType.Ethernet).Find(info =>
                    info.IPAddress.Exists(ip => ip == $"{(gigeInfo.nNetExport & 0xFF000000) >> 24}.{(gigeInfo.nNetExport & 0x00FF0000) >> 16}.{(gigeInfo.nNetExport & 0x0000FF00) >> 8}.{gigeInfo.nNetExport & 0x000000FF}"));
                var maskText = ipInfo?.IPv4Mask.FirstOrDefault();
                var gatewayText = ipInfo?.GatewayAddresses.FirstOrDefault();
                var subnetMask = maskText == null ? 0U : BitConverter.ToUInt32(maskText.Split('.').Select(byte.Parse).Reverse().ToArray(), 0);
                var gateway = gatewayText == null ? 0U : BitConverter.ToUInt32(gatewayText.Split('.').Select(byte.Parse).Reverse().ToArray(), 0);

                if (gigeInfo.chManufacturerName == "Hikrobot") {
                    cameras.Add(new HikrobotCameraInfo {
                        IntPtr = structDeviceList.pDeviceInfo[i],
                        SensorSN = gigeInfo.chSerialNumber,
                        SensorType = EnumSensorType.Area,
                        SensorModel = gigeInfo.chModelName,
                        ConnectionMethod = EnumConnectionMethod.GigE,
                        GigE = new GigEInfo {
                            SysIp = gigeInfo.nNetExport,
                            SysGateway = gateway,
                            SysMask = subnetMask,
                            Ip = gigeInfo.nCurrentIp,
                            Mask = gigeInfo.nCurrentSubNetMask,
                            Gateway = gigeInfo.nDefultGateWay
                        }
                    });
                }
            }
            // USB3 相机
            else if (deviceInfo.nTLayerType == HikrobotExtern.MV_USB_DEVICE) {
                var ptrValue = Marshal.UnsafeAddrOfPinnedArrayElement(deviceInfo.SpecialInfo.stUsb3VInfo, 0);
                var usbInfo = (HikrobotExtern.MV_USB3_DEVICE_INFO)Marshal.PtrToStructure(ptrValue, typeof(HikrobotExtern.MV_USB3_DEVICE_INFO));
                StructCameraInfo cameraInfo = default;
                StructCameraWaveLength waveLengthInfo = default;
                // If create or open fails, both structs stay default and are still applied to the
                // camera below.
                if (ext.MV_CC_CreateDevice_NET(ref deviceInfo) == 0) {
                    if (ext.MV_CC_OpenDevice_NET() == 0) {
                        var cameraInfoSize = Marshal.SizeOf(cameraInfo);
                        var waveLengthInfoSize = Marshal.SizeOf(waveLengthInfo);
                        var buf = new byte[cameraInfoSize + waveLengthInfoSize];
                        const long CameraInfoUserDefinedNameOffset = 0x400000L;
                        // Pinning keeps the buffer's address fixed during the native call, and the
                        // buffer is then sliced with camera info first and wavelength info after
                        // it.
                        fixed (byte* ptr = buf) {
                            var nRet = ext.MV_CC_ReadMemory_NET((IntPtr)ptr,
                                                                CameraInfoUserDefinedNameOffset,
                                                                buf.Length);
                            cameraInfo = buf.Take(cameraInfoSize).ToArray().ToStruct<StructCameraInfo>();
                            waveLengthInfo = buf.Skip(cameraInfoSize).Take(waveLengthInfoSize).ToArray().ToStruct<StructCameraWaveLength>();
                        }
                        // Close follows only a successful open, and destroy only a successful
                        // create.
                        ext.MV_CC_CloseDevice_NET();
                    }
                    ext.MV_CC_DestroyDevice_NET();
                }

                if (usbInfo.chVendorName == "U3V" || usbInfo.chVendorName == "Hikrobot") {
                    var camera = new HikrobotCameraInfo {
                        IntPtr = structDeviceList.pDeviceInfo[i],
                        SensorSN = usbInfo.chSerialNumber,
                        SensorType = EnumSensorType.Area,
                        SensorModel = usbInfo.chModelName,
                        ConnectionMethod = usbInfo.nbcdUSB == 0x320U ? EnumConnectionMethod.USB3 : EnumConnectionMethod.USB2
                    };
                    camera.ApplyStructCameraInfo(cameraInfo, waveLengthInfo);
                    cameras.Add(camera);
                }
            }
        }
        return cameras;
    }
}
