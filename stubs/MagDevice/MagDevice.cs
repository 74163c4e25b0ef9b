// Stand-in for MagDevice, the thermal camera vendor's C# wrapper of one device channel over GroupSDK.
using System;
using System.Net;

/// <summary>
/// One camera on a channel of its own (channel 0 belongs to IMagService): link, registers, window,
/// image processing and callbacks, each a call of GroupSDK on that channel.
/// </summary>
public class MagDevice
{
    private const uint MaxChannels = 64;
    private readonly uint mChannel;
    private readonly bool mIsInitialized;

    public MagDevice()
    {
        // Takes the first free channel after IMagService's channel 0.
        for (uint channel = 1; channel < MaxChannels && !mIsInitialized; channel++)
        {
            if (!GroupSDK.MAG_IsChannelAvailable(channel) && GroupSDK.MAG_NewChannel(channel))
            {
                mChannel = channel;
                mIsInitialized = GroupSDK.MAG_Initialize(channel, IntPtr.Zero);
                if (!mIsInitialized)
                {
                    GroupSDK.MAG_DelChannel(channel);
                }
            }
        }
    }

    ~MagDevice()
    {
        if (mIsInitialized)
        {
            GroupSDK.MAG_DelChannel(mChannel);
        }
    }

    /// <summary>
    /// Links the camera at ip (dotted); the SDK takes the address in network byte order.
    /// </summary>
    public bool LinkCamera(string ip, uint timeout)
    {
        if (!mIsInitialized || !IPAddress.TryParse(ip, out var address))
        {
            return false;
        }
        return GroupSDK.MAG_LinkCamera(mChannel, BitConverter.ToUInt32(address.GetAddressBytes(), 0), timeout);
    }

    public void DisLinkCamera()
    {
        if (mIsInitialized)
        {
            GroupSDK.MAG_DisLinkCamera(mChannel);
        }
    }

    public bool IsLinked()
    {
        return mIsInitialized && GroupSDK.MAG_IsLinked(mChannel);
    }

    public bool TriggerFFC()
    {
        return mIsInitialized && GroupSDK.MAG_TriggerFFC(mChannel);
    }

    public bool IsProcessingImage()
    {
        return mIsInitialized && GroupSDK.MAG_IsProcessingImage(mChannel);
    }

    /// <summary>
    /// Starts the stream; newFrame is called on the SDK's thread for every frame, so the caller
    /// keeps the delegate referenced while it runs.
    /// </summary>
    public bool StartProcessImage(GroupSDK.DelegateNewFrame newFrame, GroupSDK.STREAM_TYPE streamType, IntPtr userData)
    {
        if (!mIsInitialized)
        {
            return false;
        }
        var info = GetCamInfo();
        var outputParam = new GroupSDK.OUTPUT_PARAM
        {
            intFPAWidth = (uint)info.intFPAWidth,
            intFPAHeight = (uint)info.intFPAHeight,
            intBMPWidth = (uint)info.intVideoWidth,
            intBMPHeight = (uint)info.intVideoHeight,
        };
        return GroupSDK.MAG_StartProcessImage(mChannel, ref outputParam, newFrame, (uint)streamType, userData);
    }

    public void StopProcessImage()
    {
        if (mIsInitialized)
        {
            GroupSDK.MAG_StopProcessImage(mChannel);
        }
    }

    public bool SetReConnectCallBack(GroupSDK.DelegateReconnect callback, IntPtr userData)
    {
        return mIsInitialized && GroupSDK.MAG_SetReConnectCallBack(mChannel, callback, userData);
    }

    public bool SetWindowModeChangedCallBack(GroupSDK.DelegateWindowMode callback)
    {
        return mIsInitialized && GroupSDK.MAG_SetWindowModeChangedCallBack(mChannel, callback, IntPtr.Zero);
    }

    /// <summary>
    /// The latest frame's 16-bit readings (video width x height), owned by the SDK; zero when none.
    /// </summary>
    public IntPtr GetFilteredRaw()
    {
        return mIsInitialized ? GroupSDK.MAG_GetFilteredRaw(mChannel) : IntPtr.Zero;
    }

    public GroupSDK.CAMERA_INFO GetCamInfo()
    {
        var info = new GroupSDK.CAMERA_INFO();
        if (mIsInitialized)
        {
            GroupSDK.MAG_GetCamInfo(mChannel, ref info, System.Runtime.InteropServices.Marshal.SizeOf(typeof(GroupSDK.CAMERA_INFO)));
        }
        return info;
    }

    public bool ReadCamRegs(ref GroupSDK.CAM_REGS regs)
    {
        return mIsInitialized && GroupSDK.MAG_ReadCamRegs(mChannel, ref regs, 1000);
    }

    public bool SetCamRegs(GroupSDK.CAM_REGS regs)
    {
        return mIsInitialized && GroupSDK.MAG_SetCamRegs(mChannel, ref regs);
    }

    public bool SetWindowSize(uint offsetX, uint offsetY, uint width, uint height)
    {
        return mIsInitialized && GroupSDK.MAG_SetWindowSize(mChannel, offsetX, offsetY, width, height);
    }

    public bool QueryPTZState(GroupSDK.PTZQuery query, ref int value, uint timeout)
    {
        return mIsInitialized && GroupSDK.MAG_QueryPTZState(mChannel, query, ref value, timeout);
    }
}
