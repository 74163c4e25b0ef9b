/*
 * Wraps the SDK's service-level calls on a single fixed channel 0: IP-configuration discovery and
 * assignment, local IP and enumeration queries, and DDT compression. The constructor creates and
 * initializes the channel. GetLocalIp and EnumCameras retry that setup when it failed, while the
 * terminal list and count calls return 0 instead, and the IpCfg_ calls do not check it at all.
 * List calls marshal through a temporary unmanaged buffer that is freed before returning.
 */
using System;

public class IMagService
{
    private const uint mChannel = 0;
    private bool mIsInitialized = false;
    /// <summary>
    /// 构造以及初始化
    /// </summary>
    public IMagService()
    {
        // The result is remembered so later calls know whether channel 0 is usable.
        mIsInitialized = newChannel(mChannel);
    }

    /// <summary>
    /// This constructor leaves the channel uninitialized.
    /// </summary>
    [Obsolete("Use MagDevice() instead")]
    public IMagService(IntPtr wnd)
    {
    }

    /// <summary>
    /// 枚举所有相机
    /// </summary>
    public void IpCfg_EnumCamera()
    {
        GroupSDK.MAG_IpCfg_EnumCamera();
    }

    /// <summary>
    /// 获取枚举到的设备列表（每台设备的IP和MAC等配置信息）
    /// </summary>
    /// <param name="cfgs">外部传入的用于存储设备信息的数组</param>
    /// <param name="count">外部传入的数组长度</param>
    /// <returns>数量小于等于count</returns>
    public uint IpCfg_GetTerminalList(GroupSDK.IpV4Cfg[] cfgs, uint count)
    {
        // The buffer holds count structs. The SDK returns how many it wrote, and only that many
        // are copied into cfgs in order, stepping the pointer by one struct size each time.
        uint size = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(GroupSDK.IpV4Cfg)) * count;
        IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)(size));
        IntPtr ptrBase = ptr;
        //调用SDK
        uint ret = GroupSDK.MAG_IpCfg_GetTerminalList(ptr, size);
        for (int i = 0; i < ret; i++)
        {
            cfgs[i] = (GroupSDK.IpV4Cfg)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(GroupSDK.IpV4Cfg));
            ptr += System.Runtime.InteropServices.Marshal.SizeOf(typeof(GroupSDK.IpV4Cfg));
        }
        // Freed through the saved base pointer because ptr has been advanced.
        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrBase);
        return ret;
    }

    /// <summary>
    /// 设置设备IP
    /// </summary>
    /// <param name="cfg">设备的MAC，以及要设置的IP配置等信息</param>
    /// <returns></returns>
    public bool IpCfg_SetIp(GroupSDK.IpV4Cfg cfg)
    {
        return GroupSDK.MAG_IpCfg_SetIp(ref cfg);
    }

    /// <summary>
    /// 查询本机是否指定静态IP
    /// </summary>
    /// <returns></returns>
    public bool IsUsingStaticIp()
    {
        return GroupSDK.MAG_IsUsingStaticIp();
    }

    /// <summary>
    /// 获取机器可用的单个静态IP
    /// </summary>
    /// <returns></returns>
    public UInt32 GetLocalIp()
    {
        // Lazily retries channel setup and returns 0 when it still fails.
        if (!mIsInitialized)
        {
            mIsInitialized = newChannel(mChannel);
        }

        if (!mIsInitialized)
        {
            return 0;
        }
        return GroupSDK.MAG_GetLocalIp();
    }

    /// <summary>
    /// 控制SDK是否自动重连
    /// </summary>
    /// <param name="bEnable"></param>
    public void EnableAutoReConnect(bool bEnable)
    {
        GroupSDK.MAG_EnableAutoReConnect(bEnable);
    }

    /// <summary>
    /// 枚举相机
    /// </summary>
    /// <returns></returns>
    public bool EnumCameras()
    {
        if (!mIsInitialized)
        {
            mIsInitialized = newChannel(mChannel);
        }

        if (!mIsInitialized)
        {
            return false;
        }

        return GroupSDK.MAG_EnumCameras();
    }

    /// <summary>
    /// 获取枚举到的设备列表
    /// </summary>
    /// <param name="list">外部传入的用于存储设备信息的数组</param>
    /// <param name="count">外部传入的数组长度</param>
    /// <returns></returns>
    public uint GetTerminalList(GroupSDK.ENUM_INFO[] list, uint count)
    {
        if (!mIsInitialized)
        {
            return 0;
        }
        uint size = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(GroupSDK.CAMERA_INFO)) * count;
        IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)(size));
        IntPtr ptrBase = ptr;
        //调用SDK
        uint ret = GroupSDK.MAG_GetTerminalList(ptr, size);
        for (int i = 0; i < ret; i++)
        {
            list[i] = (GroupSDK.ENUM_INFO)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(GroupSDK.ENUM_INFO));
            ptr += System.Runtime.InteropServices.Marshal.SizeOf(typeof(GroupSDK.ENUM_INFO));
        }
        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrBase);
        return ret;
    }

    /// <summary>
    /// 设备总量
    /// </summary>
    /// <returns></returns>
    public uint GetTerminalCount()
    {
        if (!mIsInitialized)
        {
            return 0;
        }
        // A null buffer of size 0 makes the list call report only the count.
        return GroupSDK.MAG_GetTerminalList(IntPtr.Zero, 0);
    }
#region DDT压缩解压相关

	/// <summary>
	/// 压缩DDT图片数据
	/// </summary>
	/// <returns>返回压缩后的长度</returns>
	public int CompressDDT(byte[] dstBuffer, uint dstBufferSize, byte[] srcBuffer, uint srcBufferSize, uint quality)
	{
        return GroupSDK.MAG_CompressDDT(dstBuffer, dstBufferSize, srcBuffer, srcBufferSize, quality);
	}

	/// <summary>
	/// 解压DDT图片数据
	/// </summary>
	/// <returns>返回解压后的长度</returns>
	public int DeCompressDDT(byte[] dstBuffer, uint dstBufferSize, byte[] srcBuffer, uint srcBufferSize)
	{
		return GroupSDK.MAG_DeCompressDDT(dstBuffer, dstBufferSize, srcBuffer, srcBufferSize);
	}

    [Obsolete("Use CompressDDT(byte[] dstBuffer, uint dstBufferSize, byte[] srcBuffer, uint srcBufferSize, uint quality) instead")]
    public int CompressDDT(IntPtr dstBuffer, uint dstBufferSize, IntPtr srcBuffer, uint srcBufferSize, uint quality)
    {
        return GroupSDK.MAG_CompressDDT(dstBuffer, dstBufferSize, srcBuffer, srcBufferSize, quality);
    }

    [Obsolete("Use DeCompressDDT(byte[] dstBuffer, uint dstBufferSize, byte[] srcBuffer, uint srcBufferSize) instead")]
    public int DeCompressDDT(IntPtr dstBuffer, uint dstBufferSize, IntPtr srcBuffer, uint srcBufferSize)
    {
        return GroupSDK.MAG_DeCompressDDT(dstBuffer, dstBufferSize, srcBuffer, srcBufferSize);
    }
    #endregion

    #region 旧接口

    /// <summary>
    /// Kept for old callers; these return constants only and make no SDK call.
    /// </summary>
    [Obsolete("Not needed")]
    public bool Initialize()
    {
        return true;
    }

    [Obsolete("Not needed")]
    public void DeInitialize()
    {
    }

    [Obsolete("Not needed")]
    public bool IsInitialized()
    {
        return true;
    }

    [Obsolete("Not needed")]
    public bool IsLanConnected()
    {
        return true;
    }

    /// <summary>
    /// Marked as an error, so any call fails to compile.
    /// </summary>
    [Obsolete("Deprecated", true)]
    public bool IsDHCPServerRunning()
    {
        return false;
    }

    [Obsolete("Deprecated", true)]
    public bool StartDHCPServer()
    {
        return false;
    }

    [Obsolete("Deprecated", true)]
    public void StopDHCPServer()
    {
    }
    #endregion

    #region 公共方法⬇

    /// <summary>
    /// 创建、初始化通道
    /// </summary>
    /// <param name="channelIndex"></param>
    /// <returns></returns>
    private bool newChannel(uint channelIndex)
    {
        // Creates the channel only if it isn't already available.
        if (!GroupSDK.MAG_IsChannelAvailable(channelIndex))
        {
            if (!GroupSDK.MAG_NewChannel(channelIndex))
            {
                return false;
            }
        }

        if (!GroupSDK.MAG_IsInitialized(channelIndex))
        {
            if (!GroupSDK.MAG_Initialize(channelIndex, System.IntPtr.Zero))
            {
                // On failed initialization the channel is deleted again, so a later retry starts
                // from creation.
                GroupSDK.MAG_DelChannel(channelIndex);
                return false;
            }
        }
        return true;
    }
    #endregion

}

/// <summary>
/// Adds no behavior; both constructors forward to IMagService.
/// </summary>
public class MagService : IMagService
{
    [Obsolete("Use MagService() instead")]
    public MagService(IntPtr wnd) : base(wnd) { }
    public MagService() : base() { }
}
