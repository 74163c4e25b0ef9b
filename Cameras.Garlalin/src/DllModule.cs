using System;
using System.Runtime.InteropServices;

/// <summary>
/// The field order and the four fixed 64-character buffers must match the native network
/// configuration struct exactly, because the marshaler copies the fields in declaration order with
/// no names attached. Reordering the fields, adding a field, or changing a SizeConst shifts every
/// later field and the native side then reads the wrong bytes. No CharSet is given, so each buffer
/// marshals as 64 ANSI bytes, for 256 bytes in all.
/// </summary>
public struct INS_NetworkConfig
{
    //IP的掩码等信息等字符串，可用“.”分隔开的数字表示地址
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string IP;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string MAC;
    /// <summary>
    /// This field uses the same 64-slot inline buffer as IP, so the MAC text is also limited to 63
    /// characters.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string Gateway;
    /// <summary>
    /// The gateway follows the same size rule as the fields above, and its position must stay third
    /// for the native layout to line up.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string SubnetMask;

    /// <summary>
    /// This gives a one-line dump of the configuration for logs or display.
    /// </summary>
    public override String ToString()
    {
        // String concatenation treats a null field as empty, so a struct that was never filled
        // prints only the three separating spaces and does not throw.
        return IP + " " + MAC + " " + Gateway + " " + SubnetMask;
    }
}


/// <summary>
/// The class holds only P/Invoke declarations and no state. Most calls return 0 on success and a
/// non-zero error code otherwise, and INS_ErrorString turns such a code into text. Any delegate
/// passed to INS_OpenDevice, INS_StartStreaming or INS_RegisterStreamEvent must stay referenced
/// from managed code for as long as the driver can call it. Otherwise the garbage collector may
/// reclaim it, and the next native callback then jumps into freed memory. The IntPtr results of
/// INS_GetSDKVersion and INS_ErrorString are native pointers, not managed strings, and have to be
/// converted with Marshal before use.
/// </summary>
class DllModule
{
    /// <summary>
    /// DllImport needs a compile-time constant, which is why this is a const and not a setting.
    /// Several declarations write the literal "CamR.dll" instead of using this constant, so
    /// changing the value here does not redirect those entry points. Keep both spellings in step.
    /// The name is resolved through the normal native library search path when the first call is
    /// made, so a missing DLL shows up as a DllNotFoundException at that call and not at startup.
    /// </summary>
    const string DLLPATH = "CamR.dll";



    /// <summary>
    /// 获取SDK版本号
    /// </summary>
    [DllImport(DLLPATH)]
    public static extern IntPtr INS_GetSDKVersion();

    /// <summary>
    /// 枚举可用相机
    /// </summary>
    /// <param name="pDeviceList">返回相机品牌及名字</param>
    /// <param name="interfaceType">接口类型, 表示相机的类型，0x00000001-USB3接口相机，0x00000004-GIGE接口相机</param> 
    [DllImport(DLLPATH)]
    public static extern void INS_EnumDevices(ref INS_DeviceList pDeviceList, INS_DeviceType interfaceType);

    /// <summary>
    /// 相机句柄管理
    /// </summary>
    /// <param name="handle">返回相机句柄</param>
    /// <param name="deviceName">USB相机为：pDeviceList.deviceInfo[i].serialNumber 
    ///                          GIGE相机为：pDeviceList.deviceInfo[i].userDefinedName
    /// 
    /// </param>
    /// <returns>0：成功，非0：失败</returns>
    [DllImport(DLLPATH)]
    public static extern int INS_CreateHandle(ref IntPtr handle, string deviceName);

    /// <summary>
    /// 相机句柄销毁
    /// </summary>
    /// <param name="handle">相机句柄</param>
    /// <returns>0：成功，非0：失败</returns>
    [DllImport(DLLPATH)]
    public static extern int INS_DestroyHandle(IntPtr handle);

    /// <summary>
    /// 获取设备信息
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="pDeviceInfo">[in/out]设备信息buff</param>
    /// <returns>0：成功，非0：失败</returns>
    [DllImport(DLLPATH)]
    public static extern int INS_GetDeviceInfo(IntPtr handle, ref INS_DeviceInfo pDeviceInfo);

    /// <summary>
    /// 打开相机设备
    /// </summary>
    /// <param name="handle">[in]句柄</param>
    /// <param name="connectCallback">[in]相机连接断开回调事件</param>
    /// <param name="pUser">[in]客户数据,回调时传出</param>
    /// <returns>0为成功，其他见com_error.h</returns>
    [DllImport(DLLPATH)]
    public static extern int INS_OpenDevice(IntPtr handle, INS_ConnectEventCallback connectCallback, IntPtr pUser);

    /// <summary>
    /// 判断相机是否已经连接
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <returns>true:已连接，false:未连接</returns>  
    [DllImport(DLLPATH)]
    [return: MarshalAs(UnmanagedType.I1)]
    public static extern bool INS_IsDeviceConnected(IntPtr handle);

    /// <summary>
    /// 关闭相机设备,使用后必须调用
    /// </summary>
    /// <param name="handle">相机句柄</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns>
    [DllImport(DLLPATH)]
    public static extern int INS_CloseDevice(IntPtr handle);

    /// <summary>
    /// 采集缓存个数设置
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="bufferCount">[in]指定缓存数</param>
    /// <returns>0：成功，非0：失败</returns>
    [DllImport("CamR.dll", EntryPoint = "INS_SetBufferCount")]
    public static extern int INS_SetBufferCount(IntPtr handle, UInt32 bufferCount);

    /// <summary>
    /// 采集缓存个数获取
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <returns>返回缓存个数</returns>
    [DllImport("CamR.dll", EntryPoint = "INS_GetBufferCount")]
    public static extern UInt32 INS_GetBufferCount(IntPtr handle);

    /// <summary>
    /// 开始取流
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="frameCallback">[in]图像数据信息回调事件</param>
    /// <param name="pUser">[in]客户数据,回调时传出</param>
    /// <returns>0:成功，其他失败,参见com_error.h</returns>  
    [DllImport(DLLPATH)]
    public static extern int INS_StartStreaming(IntPtr handle, INS_FrameCallback frameCallback, IntPtr pUser);

    /// <summary>
    /// 判断相机是否在取流
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <returns>true:正在取流，false:已停止取流</returns>  
    [DllImport(DLLPATH)]
    [return: MarshalAs(UnmanagedType.I1)]
    public static extern bool INS_IsStreaming(IntPtr handle);

    /// <summary>
    /// 停止取流
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <returns>0:成功，其他失败,参见com_error.h</returns>  
    [DllImport(DLLPATH)]
    public static extern int INS_StopStreaming(IntPtr handle);

    /// <summary>
    /// 注册流数据异常事件
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="streamCallback">[in]流数据异常回调事件</param>
    /// <param name="pUser">[in]客户数据,触发事件时回传</param>
    /// <returns>0：成功，非0：失败</returns>  
    [DllImport(DLLPATH)]
    public static extern int INS_RegisterStreamEvent(IntPtr handle, INS_StreamEventCallback streamCallback, IntPtr pUser);

    /// <summary>
    /// 查询图像数据
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="pFrameParams">[in/out]图像信息指针</param>
    /// <param name="nMsec">[in]超时时间(毫秒)</param>
    /// <returns> 0:成功，非0：失败</returns>   
    [DllImport(DLLPATH)]
    public static extern int INS_GetOneFrame(IntPtr handle, ref INS_FrameParams pFrameParams, uint nMsec);

    /// <summary>
    /// 释放缓存
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="pFrameParams">[in]图像信息</param>
    /// <returns>0:成功，非0：失败</returns>    
    [DllImport(DLLPATH)]
    public static extern int INS_FreeOneFrame(IntPtr handle, ref INS_FrameParams pFrameParams);

    /// <summary>
    /// 设置字符节点
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="nodeName">[in]节点名</param>
    /// <param name="valueString">[in]节点值</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns>  
    [DllImport(DLLPATH)]
    public static extern int INS_SetNodeValueString(IntPtr handle, string nodeName, string valueString);

    /// <summary>
    /// 获取字符节点
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="nodeName">[in]节点名</param>
    /// <param name="pValueString">[out]节点值</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns> 
    [DllImport(DLLPATH)]
    public static extern int INS_GetNodeValueString(IntPtr handle, string nodeName, ref INS_String pValueString);

    /// <summary>
    /// 设置整型节点
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="nodeName">[in]节点名</param>
    /// <param name="valueInt">[in]节点值</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns>  
    [DllImport(DLLPATH)]
    public static extern int INS_SetNodeValueInt(IntPtr handle, string nodeName, Int64 valueInt);

    /// <summary>
    /// 获取整型节点
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="nodeName">[in]节点名</param>
    /// <param name="pValueInt">[out]节点值</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns>
    [DllImport(DLLPATH)]
    public static extern int INS_GetNodeValueInt(IntPtr handle, string nodeName, ref Int64 pValueInt);

    /// <summary>
    /// 设置Buffer节点
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="nodeName">[in]节点名</param>
    /// <param name="writeBytes">[in]写入数据缓冲</param>
    /// <param name="bytesLen">[in]buffer缓冲区大小，注:bytesLen的长度应和writeBytes的长度一致</param>
    /// <param name="bytesWritten">[out]实际发送给摄像头的长度</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns> 
    [DllImport(DLLPATH)]
    public static extern int INS_SetBufferNodeBytes(IntPtr handle, string nodeName, byte[] writeBytes, UInt64 bytesLen, ref UInt64 bytesWritten);

    /// <summary>
    /// 获取Buffer节点
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="nodeName">[in]节点名</param>
    /// <param name="readBytes">[in]存储数据缓冲</param>
    /// <param name="bytesLen">[out]缓冲区大小</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns>    
    [DllImport(DLLPATH)]
    public static extern int INS_GetBufferNodeBytes(IntPtr handle, string nodeName, ref IntPtr readBytes, ref UInt64 bytesLen);

    /// <summary>
    /// 获取节点属性
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="nodeName">[in]节点名称</param>
    /// <param name="pNodeProperties">[out]存储数据缓冲</param>
    /// <returns>0表示成功，其他失败,参见com_error.h</returns>
    [DllImport(DLLPATH)]
    public static extern int INS_GetNodeProperties(IntPtr handle, string nodeName, ref IntPtr pNodeProperties);

    /// <summary>
    /// 设置GIGE IP
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="ipAddress">[in]IP地址.可用“.”分隔数字表示地址</param>
    /// <param name="subnetMask">[in]子网掩码.可用“.”分隔数字表示地址</param>
    /// <param name="gateway">[in]网关.可用“.”分隔数字表示地址</param>
    /// <param name="isPersistentIPEnable">[in]是否设置静态IP</param>
    /// <returns>0:成功</returns>    
    [DllImport(DLLPATH)]
    public static extern int INS_Gige_SetIp(IntPtr handle, string ipAddress, string subnetMask, string gateway, bool isPersistentIPEnable);

    /// <summary>
    /// 下载设备内部缓存的GenICam相机协议Xml文件，用于首次或深入调试相机功能，需要专业人员操作下载 
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="fullFilePathName">下载保存的XML文件名(含全路径)或目录</param>
    /// <returns>0:成功</returns>    
    [DllImport(DLLPATH)]
    public static extern int INS_DownLoadGenICamXML(IntPtr handle, string fullFilePathName);

    /// <summary>
    /// 保存设备属性(包括工作模式，ROI设置，AEC/AGC参数，Gain, Exposure， FrameRate等等)到指定文件中，用于相机断电后保留相机功能参数
    /// </summary>
    /// <param name="handle">[in]相机句柄</param> 
    /// <param name="filePathName">[in]相机设置文件名缓冲区,此参数为指定相机属性保存的完整文件全路径,如果为NULL，则保存在程序运行目录下的相机序列号为名的xml文件</param>
    /// <returns>0:成功</returns>   
    [DllImport(DLLPATH)]
    public static extern int INS_SaveDeviceCfg(IntPtr handle, string filePathName);


    /// <summary>
    ///  从指定的cfg文件或目录中加载设备属性。一般用于sdk创建后的相机功能设置。
    /// 因为相机在每次断电SDK应用程序启动后，其功能总是SDK内部默认的设置，需要应用程序自行调用此函数还原其以前设置好的设备属性
    /// </summary>
    /// <param name="handle">[in]相机句柄</param>
    /// <param name="fullFilePathName">[in]以指定的cfg文件名读取相机属性</param>
    /// NodeMap之前保存的相机设置文件名缓冲区
    /// 此参数为指定相机属性设置文件的完整文件全路径。为空时,则加载在程序运行目录下的相机函数参数属性文件
    /// <returns>0:成功，其他见com_error.h，如果能读取配置文件但未能完全Load相机参数，则返回8</returns>    
    [DllImport(DLLPATH)]
    public static extern int INS_LoadDeviceCfg(IntPtr handle, string fullFilePathName, IntPtr pFailedNodesList, ref UInt32 pFailedNodesCount);

    /// <summary>
    /// 显示一帧图像，双击窗口可小窗口全屏切换，按下'Q'退出窗口,注意此函数仅作为示例使用
    /// </summary>
    /// <param name="frameParams">[in]显示一帧图像的参数，参考"INS_FrameParams"</param>
    /// <param name="title">[in]窗口名</param>       
    [DllImport("CamR.dll", EntryPoint = "INS_DisplayOneFrame")]
    public static extern void INS_DisplayOneFrame(ref INS_FrameParams frameParams, string title);

    /// <summary>
    /// 关闭窗口，如果通过调用INS_DisplayOneFrame打开了窗口；在关闭相机前必须调用该函数关闭创建的相关窗口，注意重复调用关闭已经关闭的窗口会出错
    /// </summary>
    /// <param name="title">[in]窗口名</param>   
    [DllImport("CamR.dll", EntryPoint = "INS_DestroyWindow")]
    public static extern void INS_DestroyWindow(string title);

    /// <summary>
    /// 错误信息
    /// </summary>
    /// <param name="errorCode">错误码</param>
    /// <returns>错误信息</returns>
    [DllImport(DLLPATH)]
    public static extern IntPtr INS_ErrorString(INS_ErrorCode errorCode);

    /// <summary>
    /// 采集缓存个数设置
    /// </summary>
    [DllImport("CamR.dll", EntryPoint = "INS_SetBufferCount")]
    public static extern int INS_SetBufferCount(IntPtr handle, UInt16 bufferCount);

}
