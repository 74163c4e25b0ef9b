// Stand-in for the Hikrobot camera SDK (MvCamCtrl.Net): the calls the Hikrobot driver makes,
// answered by simulated USB3 cameras (SimHikrobotDevice; on USB 2.0 ports with SIMCAM_USB2=1).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Cameras.Hikrobot
{
    public partial class HikrobotExtern
    {
        private SimHikrobotDevice device;
        private bool opened;

        /// <summary>Lists the plugged-in cameras; each entry points to a descriptor that stays valid for the process.</summary>
        public static int MV_CC_EnumDevices_NET(uint nTLayerType, ref MV_CC_DEVICE_INFO_LIST stDevList)
        {
            stDevList.pDeviceInfo = new IntPtr[256];
            stDevList.nDeviceNum = 0;
            // Only USB cameras are listed, all of them simulated, so asking for GigE devices alone
            // gives an empty list, whereas the real SDK also enumerates GigE and other transport
            // layers.
            if ((nTLayerType & MV_USB_DEVICE) == 0) return MV_OK;
            foreach (var sim in SimHikrobotDevice.Connected)
            {
                stDevList.pDeviceInfo[stDevList.nDeviceNum++] = Descriptor(sim);
            }
            return MV_OK;
        }

        private static readonly System.Collections.Generic.Dictionary<int, IntPtr> descriptors = new System.Collections.Generic.Dictionary<int, IntPtr>();

        private static IntPtr Descriptor(SimHikrobotDevice sim)
        {
            lock (descriptors)
            {
                // The port is read at every enumeration: USB 3.0, or USB 2.0 when SIMCAM_USB2=1.
                var usb = new MV_USB3_DEVICE_INFO
                {
                    idVendor = 0x2BDF,
                    idProduct = 0x0001,
                    nDeviceNumber = (uint)sim.Index,
                    chVendorName = "Hikrobot",
                    chModelName = SimHikrobotDevice.Model,
                    chSerialNumber = sim.Serial,
                    nbcdUSB = Environment.GetEnvironmentVariable("SIMCAM_USB2") == "1" ? 0x200U : 0x320U,
                };
                var info = new MV_CC_DEVICE_INFO
                {
                    nMajorVer = 1,
                    nTLayerType = MV_USB_DEVICE,
                    SpecialInfo = new MV_CC_DEVICE_INFO.SPECIAL_INFO { stUsb3VInfo = ToBytes(usb, 216) },
                };
                if (!descriptors.TryGetValue(sim.Index, out var ptr))
                {
                    ptr = Marshal.AllocHGlobal(Marshal.SizeOf(info));
                    descriptors[sim.Index] = ptr;
                }
                Marshal.StructureToPtr(info, ptr, false);
                return ptr;
            }
        }

        private static byte[] ToBytes<T>(T value, int size)
        {
            var bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            try
            {
                Marshal.StructureToPtr(value, ptr, false);
                Marshal.Copy(ptr, bytes, 0, Math.Min(size, Marshal.SizeOf(typeof(T))));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        public int MV_CC_CreateDevice_NET(ref MV_CC_DEVICE_INFO stDevInfo)
        {
            if (device != null) return MV_E_CALLORDER;
            if (stDevInfo.nTLayerType != MV_USB_DEVICE) return MV_E_SUPPORT;
            var usb = (MV_USB3_DEVICE_INFO)ByteToStruct(stDevInfo.SpecialInfo.stUsb3VInfo, typeof(MV_USB3_DEVICE_INFO));
            // The handle names a camera by serial; whether it is still plugged in shows at OpenDevice.
            device = SimHikrobotDevice.Connected.FirstOrDefault(d => d.Serial == usb.chSerialNumber)
                     ?? FindAny(usb.chSerialNumber);
            return device == null ? MV_E_PARAMETER : MV_OK;
        }

        private static SimHikrobotDevice FindAny(string serial)
        {
            int count = int.TryParse(serial?.Substring(2), out var n) ? n : 0;
            return count > 0 ? SimHikrobotDevice.ConnectedOrKnown(count - 1) : null;
        }

        public int MV_CC_OpenDevice_NET()
        {
            if (device == null) return MV_E_HANDLE;
            lock (device.Sync)
            {
                if (!device.IsConnected) return MV_E_NODATA;
                if (device.Opened) return MV_E_ACCESS_DENIED;
                device.Opened = opened = true;
                return MV_OK;
            }
        }

        public int MV_CC_CloseDevice_NET()
        {
            if (device == null || !opened) return MV_E_CALLORDER;
            if (device.StreamStarted) device.StopStream();
            device.ClearQueue();
            lock (device.Sync)
            {
                device.Opened = opened = false;
                device.ExceptionCallback = null;
            }
            return MV_OK;
        }

        public int MV_CC_DestroyDevice_NET()
        {
            if (device == null) return MV_E_HANDLE;
            if (opened) MV_CC_CloseDevice_NET();
            device = null;
            return MV_OK;
        }

        private bool Ready => device != null && opened;

        public int MV_CC_ReadMemory_NET(IntPtr pBuffer, long nAddress, long nLength)
        {
            if (!Ready) return MV_E_CALLORDER;
            long offset = nAddress - SimHikrobotDevice.MemoryBase;
            if (offset < 0 || nLength < 0 || offset + nLength > SimHikrobotDevice.MemorySize) return MV_E_PARAMETER;
            lock (device.Sync) Marshal.Copy(device.Memory, (int)offset, pBuffer, (int)nLength);
            return MV_OK;
        }

        public int MV_CC_WriteMemory_NET(IntPtr pBuffer, long nAddress, long nLength)
        {
            if (!Ready) return MV_E_CALLORDER;
            long offset = nAddress - SimHikrobotDevice.MemoryBase;
            if (offset < 0 || nLength < 0 || offset + nLength > SimHikrobotDevice.MemorySize) return MV_E_PARAMETER;
            lock (device.Sync) Marshal.Copy(pBuffer, device.Memory, (int)offset, (int)nLength);
            return MV_OK;
        }

        public int MV_CC_GetIntValue_NET(string strKey, ref MVCC_INTVALUE pstValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                if (!device.Nodes.TryGetValue(strKey, out var node) || node.Kind != NodeKind.Int) return MV_E_PARAMETER;
                device.IntLimits(strKey, out var min, out var max);
                pstValue.nCurValue = (uint)node.Value;
                pstValue.nMin = (uint)min;
                pstValue.nMax = (uint)max;
                pstValue.nInc = (uint)node.Inc;
                return MV_OK;
            }
        }

        public int MV_CC_SetIntValue_NET(string strKey, uint nValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            return device.Set(strKey, NodeKind.Int, nValue);
        }

        public int MV_CC_GetFloatValue_NET(string strKey, ref MVCC_FLOATVALUE pstValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                if (!device.Nodes.TryGetValue(strKey, out var node) || node.Kind != NodeKind.Float) return MV_E_PARAMETER;
                double value = node.Value, max = node.Max;
                if (strKey == "ResultingFrameRate") value = device.ResultingFrameRate;
                if (strKey == "AcquisitionFrameRate") max = device.MaxFrameRate;
                pstValue.fCurValue = (float)value;
                pstValue.fMin = (float)node.Min;
                pstValue.fMax = (float)max;
                return MV_OK;
            }
        }

        public int MV_CC_SetFloatValue_NET(string strKey, float fValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            return device.Set(strKey, NodeKind.Float, fValue);
        }

        public int MV_CC_GetEnumValue_NET(string strKey, ref MVCC_ENUMVALUE pstValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                if (!device.Nodes.TryGetValue(strKey, out var node) || node.Kind != NodeKind.Enum) return MV_E_PARAMETER;
                pstValue.nCurValue = (uint)node.Value;
                pstValue.nSupportedNum = (uint)node.Supported.Length;
                pstValue.nSupportValue = new uint[64];
                Array.Copy(node.Supported, pstValue.nSupportValue, node.Supported.Length);
                return MV_OK;
            }
        }

        public int MV_CC_SetEnumValue_NET(string strKey, uint nValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            return device.Set(strKey, NodeKind.Enum, nValue);
        }

        public int MV_CC_GetBoolValue_NET(string strKey, ref bool pbValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                if (!device.Nodes.TryGetValue(strKey, out var node) || node.Kind != NodeKind.Bool) return MV_E_PARAMETER;
                pbValue = node.Value != 0;
                return MV_OK;
            }
        }

        public int MV_CC_SetBoolValue_NET(string strKey, bool bValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            return device.Set(strKey, NodeKind.Bool, bValue ? 1 : 0);
        }

        public int MV_CC_GetStringValue_NET(string strKey, ref MVCC_STRINGVALUE pstValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                if (!device.Nodes.TryGetValue(strKey, out var node) || node.Kind != NodeKind.String) return MV_E_PARAMETER;
                pstValue.chCurValue = node.Text;
                pstValue.nMaxLength = 64;
                return MV_OK;
            }
        }

        public int MV_CC_SetStringValue_NET(string strKey, string strValue)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                if (!device.Nodes.TryGetValue(strKey, out var node) || node.Kind != NodeKind.String) return MV_E_PARAMETER;
                if (node.ReadOnly || (strValue?.Length ?? 0) > 63) return MV_E_GC_ACCESS;
                node.Text = strValue ?? string.Empty;
                return MV_OK;
            }
        }

        public int MV_CC_SetCommandValue_NET(string strKey)
        {
            if (!Ready) return MV_E_CALLORDER;
            return device.Execute(strKey);
        }

        public int MV_CC_TriggerSoftwareExecute_NET()
        {
            return MV_CC_SetCommandValue_NET("TriggerSoftware");
        }

        public int MV_XML_GetNodeAccessMode_NET(string pstrName, ref MV_XML_AccessMode pAccessMode)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                if (!device.Nodes.TryGetValue(pstrName, out var node)) pAccessMode = MV_XML_AccessMode.AM_NI;
                else pAccessMode = node.ReadOnly ? MV_XML_AccessMode.AM_RO : node.Kind == NodeKind.Command ? MV_XML_AccessMode.AM_WO : MV_XML_AccessMode.AM_RW;
                return MV_OK;
            }
        }

        public int MV_CC_SetImageNodeNum_NET(uint nNum)
        {
            if (!Ready) return MV_E_CALLORDER;
            if (nNum == 0) return MV_E_PARAMETER;
            lock (device.Sync) device.NodeNum = nNum;
            return MV_OK;
        }

        /// <summary>USB3 cameras have no GigE packet size.</summary>
        public int MV_CC_GetOptimalPacketSize_NET()
        {
            return MV_E_SUPPORT;
        }

        /// <summary>Only GigE cameras can be given an address; the simulated cameras are USB3.</summary>
        public int MV_GIGE_ForceIpEx_NET(uint nIP, uint nSubNetMask, uint nDefaultGateWay)
        {
            return device == null ? MV_E_HANDLE : MV_E_SUPPORT;
        }

        public int MV_CC_RegisterExceptionCallBack_NET(cbExceptiondelegate cbException, IntPtr pUser)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync)
            {
                device.ExceptionCallback = cbException;
                device.ExceptionUser = pUser;
            }
            return MV_OK;
        }

        public int MV_CC_StartGrabbing_NET()
        {
            if (!Ready) return MV_E_CALLORDER;
            if (device.StreamStarted) return MV_E_CALLORDER;
            device.StartStream();
            return MV_OK;
        }

        public int MV_CC_StopGrabbing_NET()
        {
            if (!Ready) return MV_E_CALLORDER;
            if (!device.StreamStarted) return MV_E_CALLORDER;
            device.StopStream();
            return MV_OK;
        }

        /// <summary>Waits up to nMsec for the next frame; the buffer stays the caller's until MV_CC_FreeImageBuffer_NET.</summary>
        public int MV_CC_GetImageBuffer_NET(ref MV_FRAME_OUT pFrame, int nMsec)
        {
            if (!Ready) return MV_E_CALLORDER;
            var until = DateTime.UtcNow.AddMilliseconds(nMsec);
            lock (device.Sync)
            {
                while (device.Ready.Count == 0)
                {
                    var wait = until - DateTime.UtcNow;
                    if (wait <= TimeSpan.Zero) return MV_E_NODATA;
                    Monitor.Wait(device.Sync, wait);
                }
                pFrame = device.Ready.Dequeue();
                return MV_OK;
            }
        }

        public int MV_CC_FreeImageBuffer_NET(ref MV_FRAME_OUT pFrame)
        {
            // Unlike the real SDK, which hands the buffer back to its own pool of image nodes,
            // this stub checks no handle state and frees pBufAddr with Marshal.FreeHGlobal, then
            // zeroes it so that freeing the same frame again gives MV_E_PARAMETER.
            if (pFrame.pBufAddr == IntPtr.Zero) return MV_E_PARAMETER;
            Marshal.FreeHGlobal(pFrame.pBufAddr);
            pFrame.pBufAddr = IntPtr.Zero;
            return MV_OK;
        }

        public int MV_CC_GetValidImageNum_NET(ref uint pnValidImageNum)
        {
            if (!Ready) return MV_E_CALLORDER;
            lock (device.Sync) pnValidImageNum = (uint)device.Ready.Count;
            return MV_OK;
        }

        public int MV_CC_ClearImageBuffer_NET()
        {
            if (!Ready) return MV_E_CALLORDER;
            device.ClearQueue();
            return MV_OK;
        }
    }
}
