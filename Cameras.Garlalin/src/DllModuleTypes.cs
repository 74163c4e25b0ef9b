/*
 * Managed mirrors of the native camera SDK's enums, structs and callback signatures, used for
 * P/Invoke marshaling. Enumeration yields an INS_DeviceList whose pointer addresses a run of
 * INS_DeviceInfo records. Each record holds fixed-size ANSI strings and an opaque byte block,
 * which ToUsbDeviceInfo or ToGigeDeviceInfo copies out as the USB or GigE detail struct. Frame,
 * node and event structs reach managed code through the four callback delegates. Field order,
 * types and fixed sizes define the byte layout, so any edit must match the native side exactly.
 */
using System;
using System.Runtime.InteropServices;

#region 参数类型
/// <summary>
/// Values are consecutive integers, not separate bits: CameraLinkDevice (3) equals GigeDevice |
/// U3VDevice numerically, so pass one member rather than or-ing them; AllDevice is 0.
/// </summary>
public enum INS_DeviceType
{
    AllDevice = 0,            //所有枚举类型
    GigeDevice = 0x00000001, //GigeVision设备
    U3VDevice = 0x00000002, //USB3.0 Vision设备
    CameraLinkDevice = 0x00000003, //CameraLink协议设备
    PCIeDevice = 0x00000004, //PCIe采集卡设备
    UnknowDevice = 0x00000005 //未知类型设备
};

/// <summary>
/// Success is the positive value 1 and every failure is negative, so a result check must compare
/// against INS_OK; a test for zero would treat success as failure.
/// </summary>
public enum INS_ErrorCode
{
    INS_OK = 0x01, //成功执行
    UNKNOWN_ERROR = -1, //未知错误
    INVALID_PARAM = -2, //参数无效
    RW_ERROR = -3, //读写错误
    DRIVER_ERROR = -4, //驱动错误
    DEVICE_ERROR = -5, //设备错误
    STREAM_ERROR = -6, //取流错误
    STREAM_TIMEROUT = -7, //获取图像超时
    CMDACK_TIMEROUT = -8, //ACK等待超时
    CONVER_ERROR = -9, //图像转换错误
    CAPTURECARD_ERROR = -10, //Cameralink采集卡错误
    INVALID_STATUS = -11, //无效的状态操作
    INVALID_HANDLE = -12, //无效句柄
    NULL_DEVICE = -13, //空设备
    NULL_STREAM = -14, //空视频流
    NULL_NODEMAP = -15, //空节点图
    UNKNOWN_NODE = -16, //未知节点
    ERROR_TYPE = -17, //无效的节点类型
    NOT_CONNECTED = -18, //节点未连接
    ERROR_FILE = -19, //无效的图像格式文件
    INVALID_RESOURCE = -20, //无效的设备资源
    INVALID_IP = -21, //无效的IP地址
    NO_MEMORY = -22, //内存不足
    INSUFFICIENT_MEMORY = -23, //内存不足
    ERROR_PROPERTY_TYPE = -24, //订阅属性类型错误
    INVALID_ACCESS = -25, //无效的访问操作
    INVALID_RANGE = -26, //无效的参数范围
    NOT_SUPPORT = -27, //不支持该操作
    TIMEOUT = -28, //操作超时
    CONNECT_ERROR = -29, //连接错误
};

/// <summary>
/// Stored in INS_Node.NodeType as a 4-byte integer; each member is numbered explicitly, so the
/// numbers must stay as written even if members are reordered.
/// </summary>
public enum INS_NodeType
{
    Integer = 0, // 整型节点
    Boolean = 1, // 布尔节点
    Command = 2, // 命令节点
    Float = 3, // 浮点节点
    String = 4, // String节点
    Register = 5, // Register节点
    Category = 6, // Category节点
    Enumeration = 7, // Enumeration节点
    EnumEntry = 8, // EnumEntry节点
    UnknownType = 9, // Unknown
};

public enum INS_NodeAccessMode
{
    NI = 0, // Not implemented
    NA = 1, // Not available
    WO = 2, // Write Only
    RO = 3, // Read Only
    RW = 4, // Read and Write
    UndefinedAccesMode = 5,
    CycleDetectAccesMode = 6,
};

/// <summary>
/// Declared with an int base so it marshals as a 4-byte field inside INS_FrameParams; the values
/// are matched against what native frames report, so each must stay exactly as written.
/// </summary>
public enum INS_PixelFormat : int
{
    //Mono格式
    Mono1p = 0x01010037,
    Mono2p = 0x01020038,
    Mono4p = 0x01040039,
    Mono8 = 0x01080001,
    Mono8s = 0x01080002,
    Mono10 = 0x01100003,
    Mono10Packed = 0x010C0004,
    Mono12 = 0x01100005,
    Mono12Packed = 0x010C0006,
    Mono14 = 0x01100025,
    Mono16 = 0x01100007,

    //Bayer格式
    BayerGR8 = 0x01080008,
    BayerRG8 = 0x01080009,
    BayerGB8 = 0x0108000A,
    BayerBG8 = 0x0108000B,
    BayerGR10 = 0x0110000C,
    BayerRG10 = 0x0110000D,
    BayerGB10 = 0x0110000E,
    BayerBG10 = 0x0110000F,
    BayerGR12 = 0x01100010,
    BayerRG12 = 0x01100011,
    BayerGB12 = 0x01100012,
    BayerBG12 = 0x01100013,
    BayerGR10Packed = 0x010C0026,
    BayerRG10Packed = 0x010C0027,
    BayerGB10Packed = 0x010C0028,
    BayerBG10Packed = 0x010C0029,
    BayerGR12Packed = 0x010C002A,
    BayerRG12Packed = 0x010C002B,
    BayerGB12Packed = 0x010C002C,
    BayerBG12Packed = 0x010C002D,
    BayerGR16 = 0x0110002E,
    BayerRG16 = 0x0110002F,
    BayerGB16 = 0x01100030,
    BayerBG16 = 0x01100031,

    //RGB格式
    RGB8 = 0x02180014,
    BGR8 = 0x02180015,
    RGBa8 = 0x02200016,
    BGRa8 = 0x02200017,
    RGB10 = 0x02300018,
    BGR10 = 0x02300019,
    RGB12 = 0x0230001A,
    BGR12 = 0x0230001B,
    RGB16 = 0x02300033,
    RGB10V1Packed = 0x0220001C,
    RGB10p32 = 0x0220001D,
    RGB12V1Packed = 0x02240034,
    RGB565p = 0x02100035,
    BGR565p = 0x02100036,

    //YUV格式
    YUV411_8_UYYVYY = 0x020C001E,
    YUV422_8_UYVY = 0x0210001F,
    YUV422_8 = 0x02100032,
    YUV8_UYV = 0x02180020,

    //YCbCr8
    YCbCr8_CbYCr = 0x0218003A,
    YCbCr422_8 = 0x0210003B,
    YCbCr422_8_CbYCrY = 0x02100043,
    YCbCr411_8_CbYYCrYY = 0x020C003C,

    //YCbCr601
    YCbCr601_8_CbYCr = 0x0218003D,
    YCbCr601_422_8 = 0x0210003E,
    YCbCr601_422_8_CbYCrY = 0x02100044,
    YCbCr601_411_8_CbYYCrYY = 0x020C003F,

    //YCbCr709
    YCbCr709_8_CbYCr = 0x02180040,
    YCbCr709_422_8 = 0x02100041,
    YCbCr709_422_8_CbYCrY = 0x02100045,
    YCbCr709_411_8_CbYYCrYY = 0x020C0042,

    //RGB_Planar
    RGB8_Planar = 0x02180021,
    RGB10_Planar = 0x02300022,
    RGB12_Planar = 0x02300023,
    RGB16_Planar = 0x02300024,
};

/// <summary>
/// Delivered in INS_ConnectEventArg.EventType to an INS_ConnectEventCallback; UnKnowConnectEvent
/// (3) is the catch-all value.
/// </summary>
public enum INS_ConnectEventType
{
    Connected = 0,          //设备已连接（仅限于独占模式设备）
    DisConnected = 1,       //设备已断开连接（仅限于独占模式设备）
    LostConnected = 2,      //设备连接突然丢失
    UnKnowConnectEvent = 3  //不支持或未知类型操作
};

/// <summary>
/// Delivered in INS_StreamEventArg.EventType to an INS_StreamEventCallback, with the same 0 to 3
/// numbering as the connect events.
/// </summary>
public enum INS_StreamEventType
{
    StreamOpened = 0,         //视频流已打开
    StreamClosed = 1,         //视频流已关闭
    StreamLosted = 2,         //视频流已丢失
    UnKnowStreamEventType = 3   //不支持或未知视频流操作类型
};

/// <summary>
/// Only Beginner and UndefinedVisibility carry explicit numbers; Expert, Guru and Invisible take 1,
/// 2 and 3 implicitly, so inserting a member before Invisible would shift their values.
/// </summary>
public enum INS_NodeVisibility
{
    Beginner = 0,
    Expert,
    Guru,
    Invisible,
    UndefinedVisibility = 99
};

public enum INS_UsbSpeed
{
    UsbUnknowSpeed = 0,
    UsbHighSpeed = 1,
    UsbSuperSpeed = 2,
};

/// <summary>
/// Values 1 to 4 are distinct choices, not flags, and Unknow is 0, which is what an all-zero
/// AccessMode field reads as.
/// </summary>
public enum INS_AccessMode
{
    Unknow = 0x00000000,      // 未知访问模式
    Free = 0x00000001,      // 自由访问模式
    Control = 0x00000002,      // 控制模式
    Exclusive = 0x00000003,      // 独占模式
    ReadOnly = 0x00000004,      // 只读模式
};

/// <summary>
/// Mask is 3, the bitwise OR of PersistentIP and DHCP, so testing a value with &amp; against either
/// member also matches Mask.
/// </summary>
public enum INS_IPConfigOptions
{
    PersistentIP = 0x00000001,
    DHCP = 0x00000002,
    Mask = 0x00000003,
};
#endregion

#region 映射参数实体
//对应C接口IMGS_MV_DEVICE_INFO
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_DeviceInfo
{
    /// <summary>
    /// Field order and sizes fix the byte layout: each ByValTStr buffer takes exactly 256 bytes
    /// whatever the text length, and Marshal.SizeOf of this struct is the stride GarlalinEnumerate
    /// uses to step through the device array.
    /// </summary>
    public INS_DeviceType DeviceType;// 设备类型（GigE、U3V）
    public INS_AccessMode AccessMode;// 设备访问模式（独占、控制、开放）
    /// <summary>
    /// GarlalinEnumerate needs this name to hold at least three bracket-separated pieces, and it
    /// reads the third piece as a host IP.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string DeviceName; // 设备名称 用户自定义（“INScam”）
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string VendorName; // 设备生产供应商
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string VendorInfo; // 设备生产供应商信息
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string SerialNumber; // 序列号
    /// <summary>
    /// GarlalinEnumerate keeps a device only when this string equals its one expected model name
    /// exactly.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string ModelName; // 设备型号
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string ManufactureInfo; // 设备制造商信息
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string DeviceVersion; // 设备版本

    /// <summary>
    /// GarlalinEnumerate reads this block through ToGigeDeviceInfo for devices it enumerated as
    /// GigE.
    /// </summary>
    public _DeviceInfo DeviceInfo; // 设备信息
    /// <summary>
    /// Reserve is private and unused in managed code, but it still occupies 8 uints (32 bytes) at
    /// the end of the record; removing it would shrink SizeOf and misalign every record after the
    /// first in the device array.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve; // 预留

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct _DeviceInfo
    {
        /// <summary>
        /// A fixed byte buffer rather than a typed field, so the same bytes can be copied out as
        /// either INS_UsbDeviceInfo or INS_GigeDeviceInfo; each conversion reads from offset 0.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1336)]
        public byte[] DeviceInfo;
        /// <summary>
        /// The handle is freed in finally, so it is released even when PtrToStructure throws; the
        /// returned struct is a new value built from the bytes.
        /// </summary>
        public INS_UsbDeviceInfo ToUsbDeviceInfo()
        {
            // The array is pinned while the structure is copied out of it, so the collector
            // cannot move the array.
            GCHandle handle = GCHandle.Alloc(DeviceInfo, GCHandleType.Pinned);
            try
            {
                return (INS_UsbDeviceInfo)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(INS_UsbDeviceInfo));
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Same pin, copy and release pattern as ToUsbDeviceInfo, reading the bytes with the GigE
        /// layout; no check is made that the bytes actually hold GigE data.
        /// </summary>
        public INS_GigeDeviceInfo ToGigeDeviceInfo()
        {
            GCHandle handle = GCHandle.Alloc(DeviceInfo, GCHandleType.Pinned);
            try
            {
                return (INS_GigeDeviceInfo)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(INS_GigeDeviceInfo));
            }
            finally
            {
                handle.Free();
            }
        }
    };
}

//对应C接口IMGS_MV_CONNECT_EVENT_ARG
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_ConnectEventArg
{
    /// <summary>
    /// Uses the same 256-byte name buffer size as INS_DeviceInfo.DeviceName, and the struct arrives
    /// by reference in INS_ConnectEventCallback.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string DeviceName;                       // 设备名称
    public INS_ConnectEventType EventType;     // 连接事件类型
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve;                                 // 预留
}
//对应C接口IMGS_MV_STREAM_EVENT_ARG
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_StreamEventArg
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string DeviceName;                       // 设备名称
    public uint ChannelID;                          // 视频通道号
    public INS_StreamEventType EventType;      // 视频流事件类型
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve;                                 // 预留
}
//对应C接口IMGS_MV_FRAME_OUT_INFO_EX
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_FrameParams
{
    public ulong FrameId; // 图像帧Id
    public ulong FrameSize; // 图像帧大小
    public INS_PixelFormat PixelFormat; // 图像象素类型
    public ushort FrameWidth; // 图像宽
    public ushort FrameHeight; // 图像高
    public ushort FrameDepth; // 保留，目前填0
    public ushort StartX; // 图像起始列
    public ushort StartY; // 图像起始行
    public ushort PaddingX; // 图像X方向填充量
    public ushort PaddingY; // 图像Y方向填充量
    /// <summary>
    /// With default sequential alignment, the seven ushorts end at byte 34, so ErrorFrameCount is
    /// padded to start at 36 and FPS lands on byte 40.
    /// </summary>
    public uint ErrorFrameCount; // 错误图像帧数
    public double FPS; // 图像接收帧率
    public double BaudWidth; // 码流带宽
    public ulong TimeStamp; // 时间戳,保留
    /// <summary>
    /// IntPtr is 4 bytes in a 32-bit process and 8 in a 64-bit one, so this struct's size depends
    /// on process bitness, which must match the native library's.
    /// </summary>
    public IntPtr pFrameData; // 图像数据缓冲，用户申请和释放
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve;// 预留
}
//节点值的结构, 对应C中INS_NodeValue
[StructLayout(LayoutKind.Sequential)]
public struct INS_Node
{
    /// <summary>
    /// No CharSet is given here, so the default ANSI marshaling applies to this 64-byte buffer, a
    /// quarter of the size of the other string buffers.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string StrValue;
    /// <summary>
    /// IntValue and FloatValue share bytes 0 to 7, so writing one reinterprets the other: IntValue
    /// = 1 reads back as FloatValue of about 4.9e-324. BoolValue starts at byte 4 and, marshaled as
    /// a 4-byte BOOL, covers bytes 4 to 7, the high half of IntValue on little-endian machines.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 8)]
    public struct _NumicValue
    {
        [FieldOffset(0)]
        public Int64 IntValue;
        [FieldOffset(0)]
        public Double FloatValue;
        [FieldOffset(4)]
        public bool BoolValue;
    }
    public _NumicValue NumicValue;
    public Int64 MaxValue;
    public Int64 MinValue;
    public Int64 IncValue;
    public System.IntPtr pChildNode;
    public INS_NodeType NodeType;
    public INS_NodeAccessMode AccessMode;
    /// <summary>
    /// Both bools marshal as 4-byte BOOL values by default, not single bytes, which the native
    /// layout must match.
    /// </summary>
    public bool IsVisible;
    public bool IsAvailable;   // 只有当Category节点访问模式为可读时，该字段才有用
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve; // 预留
}

//对应C接口IMGS_MV_NODE_UPDATE_ARG
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_NodeUpdateArg
{
    /// <summary>
    /// A count paired with a pointer, the same shape as INS_DeviceList; the struct arrives by
    /// reference in INS_NodeUpdateCallback.
    /// </summary>
    public uint NodesCount;
    public IntPtr pNodesList;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve;                                 // 预留
}

//对应C接口IMGS_MV_STRING
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_String
{
    /// <summary>
    /// Wraps one 256-byte ANSI buffer; text read back stops at the first null byte within it.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string str;
}

//对应C接口IMGS_MV_USB_DEVICE_INFO
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_UsbDeviceInfo
{
    public INS_UsbSpeed SpeedType;                                           // 连接速度类型（当前设备连接速度）
    public INS_UsbSpeed HostSpeedType;                                       // 主机速度类型（主机最大能提供的速度）
    /// <summary>
    /// SpeedType and HostSpeedType fill bytes 0 to 8 and the two IDs end at byte 12, so sequential
    /// layout pads four bytes and MaxCurrent starts at 16.
    /// </summary>
    public ushort IdVendor; 					                            // USB工业相机芯片提供商ID Vendor
    public ushort IdProduct; 					                            // USB工业相机芯片提供商ID Product
    public double MaxCurrent; 					                            // 查询USB工业相机支持的最大工作电流预留字段
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string HostName; 				                                // 提供USB3.0的主机名
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string U3vVersion; 				                                // USB3 Vision版本
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string DeviceGUID; 				                                // USB |GenICam设备定义文件的ID
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string FamilyName; 				                                // 相机制造商选择的设备的一般或通用名称
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string U3vSerialNumber; 		                                // 区分不相同设备SerialNumber 设备序列号
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve; 					                                    // 预留
}

//对应C接口IMGS_MV_GIGE_DEVICE_INFO
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_GigeDeviceInfo
{
    /// <summary>
    /// GarlalinEnumerate does not read this value; it copies only NetworkConfig.
    /// </summary>
    public INS_IPConfigOptions CurrentIpConfig; 				        // 当前IP配置（PersistentIP、DHCP）
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string Description; 					                        // 描述信息
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string ProtocolVersion; 			                            // 协议版本
    /// <summary>
    /// GarlalinEnumerate copies IP, SubnetMask and Gateway from this field into GigEInfo as the
    /// camera-side addresses.
    /// </summary>
    public INS_NetworkConfig NetworkConfig; 	                        // IP
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    uint[] Reserve; 					                                // 预留
}
#endregion

#region 映射API接口
/// <summary>
/// A delegate handed to native code as a callback must stay referenced from managed code for as
/// long as native code may call it, because the collector does not see native references and may
/// reclaim it.
/// </summary>
public delegate void INS_ConnectEventCallback(ref INS_ConnectEventArg pConnectArg, System.IntPtr pUser);
public delegate void INS_StreamEventCallback(ref INS_StreamEventArg pStreamArg, System.IntPtr pUser);
public delegate void INS_FrameCallback(ref INS_FrameParams pFrame, System.IntPtr pUser);
public delegate void INS_NodeUpdateCallback(ref INS_NodeUpdateArg pParamUpdateArg, System.IntPtr pUser);
#endregion

//对应C接口IMGS_MV_DEVICE_LIST
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct INS_DeviceList
{
    /// <summary>
    /// In a 64-bit process the pointer is 8-byte aligned, so the 4-byte count is followed by 4
    /// bytes of padding and pDevInfo starts at offset 8.
    /// </summary>
    public uint DeviceNum;							                //子设备数量
    public IntPtr pDevInfo;							                //子设备信息
}
