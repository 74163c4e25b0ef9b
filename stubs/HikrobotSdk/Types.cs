// Stand-in for the Hikrobot camera SDK (MvCamCtrl.Net): its types, as the Hikrobot driver uses them.
using System;
using System.Runtime.InteropServices;

namespace Cameras.Hikrobot
{
    /// <summary>SDK result codes</summary>
    public static class Errors
    {
        public const int MV_OK = 0;
    }

    /// <summary>Image helpers of the SDK (imported with using static; nothing of it is called)</summary>
    public static class Image
    {
    }

    /// <summary>GigE addressing of a camera and of the host interface it is reached on (host byte order)</summary>
    public class GigEInfo
    {
        public uint SysIp { get; set; }
        public uint SysGateway { get; set; }
        public uint SysMask { get; set; }
        public uint Ip { get; set; }
        public uint Mask { get; set; }
        public uint Gateway { get; set; }
    }

    public partial class HikrobotExtern
    {
        public const int MV_OK = 0;
        public const int MV_GIGE_DEVICE = 0x00000001;
        public const int MV_USB_DEVICE = 0x00000004;

        internal const int MV_E_HANDLE = unchecked((int)0x80000000);
        internal const int MV_E_SUPPORT = unchecked((int)0x80000001);
        internal const int MV_E_CALLORDER = unchecked((int)0x80000003);
        internal const int MV_E_PARAMETER = unchecked((int)0x80000004);
        internal const int MV_E_NODATA = unchecked((int)0x80000007);
        internal const int MV_E_ACCESS_DENIED = unchecked((int)0x80000203);
        internal const int MV_E_GC_ACCESS = unchecked((int)0x80000106);
        internal const int MV_E_GC_RANGE = unchecked((int)0x80000102);
        internal const uint MV_EXCEPTION_DEV_DISCONNECT = 0x00008001;

        public delegate void cbExceptiondelegate(uint nMsgType, IntPtr pUser);

        public enum MV_XML_AccessMode
        {
            AM_NI = 0,
            AM_NA = 1,
            AM_WO = 2,
            AM_RO = 3,
            AM_RW = 4,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MV_CC_DEVICE_INFO_LIST
        {
            public uint nDeviceNum;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public IntPtr[] pDeviceInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MV_CC_DEVICE_INFO
        {
            public ushort nMajorVer;
            public ushort nMinorVer;
            public uint nMacAddrHigh;
            public uint nMacAddrLow;
            public uint nTLayerType;
            public SPECIAL_INFO SpecialInfo;

            /// <summary>The transport-specific block: one storage, read as GigE or as USB3 info.</summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct SPECIAL_INFO
            {
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 216)]
                public byte[] stGigEInfo;

                /// <summary>
                /// In the SDK, the USB3 block is a field of its own laid over the same storage.
                /// Here it is a property that returns the very same 216-byte array as stGigEInfo.
                /// </summary>
                public byte[] stUsb3VInfo
                {
                    get => stGigEInfo;
                    set => stGigEInfo = value;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MV_GIGE_DEVICE_INFO
        {
            public uint nIpCfgOption;
            public uint nIpCfgCurrent;
            public uint nCurrentIp;
            public uint nCurrentSubNetMask;
            public uint nDefultGateWay;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string chManufacturerName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string chModelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string chDeviceVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string chManufacturerSpecificInfo;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string chSerialNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string chUserDefinedName;
            public uint nNetExport;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public uint[] nReserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MV_USB3_DEVICE_INFO
        {
            public byte CrtlInEndPoint;
            public byte CrtlOutEndPoint;
            public byte StreamEndPoint;
            public byte EventEndPoint;
            public ushort idVendor;
            public ushort idProduct;
            public uint nDeviceNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string chVendorName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string chModelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string chSerialNumber;
            public uint nbcdUSB;
        }

        /// <summary>
        /// This struct carries only the six fields the simulator fills and has no declared layout.
        /// The SDK struct holds many more fields, such as counters, trigger and chunk data, and
        /// reserved space, in a fixed sequential layout.
        /// </summary>
        public struct MV_FRAME_OUT_INFO_EX
        {
            public ushort nWidth;
            public ushort nHeight;
            public uint enPixelType;
            public uint nFrameNum;
            public long nHostTimeStamp;
            public uint nFrameLen;
        }

        public struct MV_FRAME_OUT
        {
            public IntPtr pBufAddr;
            public MV_FRAME_OUT_INFO_EX stFrameInfo;
        }

        public struct MVCC_INTVALUE
        {
            public uint nCurValue;
            public uint nMax;
            public uint nMin;
            public uint nInc;
        }

        public struct MVCC_FLOATVALUE
        {
            public float fCurValue;
            public float fMax;
            public float fMin;
        }

        public struct MVCC_ENUMVALUE
        {
            public uint nCurValue;
            public uint nSupportedNum;
            public uint[] nSupportValue;
        }

        public struct MVCC_STRINGVALUE
        {
            public string chCurValue;
            public long nMaxLength;
        }

        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                if (bytes.Length < size)
                {
                    var padded = new byte[size];
                    Array.Copy(bytes, padded, bytes.Length);
                    return ByteToStruct(padded, type);
                }
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
