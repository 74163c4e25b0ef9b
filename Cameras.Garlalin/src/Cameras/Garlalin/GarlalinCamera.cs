using Cameras.Parms;
using Cameras.Tools;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Cameras.Garlalin
{
    public class GarlalinCamera : Camera
    {
        /// <summary>
        /// Native handle created by INS_CreateHandle in OpenCamera; it is replaced when the
        /// camera's IP is changed, and every node read or write goes through it.
        /// </summary>
        IntPtr cameraHandle = IntPtr.Zero;
        /// <summary>
        /// Ring of frame descriptors shared by the two grab threads: the capture thread writes the
        /// slot at captureOffset and the callback thread reads the slot at callbackOffset;
        /// StartGrab replaces it with a fresh array.
        /// </summary>
        INS_FrameParams[] frames = new INS_FrameParams[cacheQuantity];
        /// <summary>
        /// Read once in StartGrab and stamped on every GrabData, so a format change during grabbing
        /// is not reflected until the next StartGrab.
        /// </summary>
        private EnumPixelFormat GlobalPixelFormat;
        /// <summary>
        /// Holds the connection callback delegate passed to INS_OpenDevice, so it stays reachable
        /// for as long as this object does while native code may call it.
        /// </summary>
        INS_ConnectEventCallback usrConnectEventCallback;
        Thread CaptureThread;
        Thread CallbackThread;
        /// <summary>
        /// Stop flag polled by both grab threads; StartGrab clears it, and StopGrab or a failed
        /// stream start sets it.
        /// </summary>
        bool ExitThread = false;
        /// <summary>
        /// Slot count of the ring; StartGrab asks the driver for one buffer fewer (127).
        /// </summary>
        const int cacheQuantity = 128;
        /// <summary>
        /// Next slot the capture thread fills; advanced modulo cacheQuantity, so 127 wraps to 0.
        /// </summary>
        int captureOffset = 0;
        /// <summary>
        /// Next slot the callback thread consumes; it trails captureOffset, and the two are equal
        /// when nothing is pending.
        /// </summary>
        int callbackOffset = 0;
        /// <summary>
        /// Monitor used only to wake the callback thread when the capture thread stores a frame.
        /// </summary>
        object oLock = new object();

        /// <summary>
        /// Camera description from the constructor, cast with as, so it is null when another
        /// ICameraInfo type is supplied; OpenCamera reads its name, serial number and GigE
        /// addresses from it.
        /// </summary>
        Entitys.GarlalinCameraInfo senser;
        /// <summary>
        /// Cache of the 16 band zones, built on the first GetBandROI call and refreshed from the
        /// camera on each later call.
        /// </summary>
        System.Collections.Generic.List<BandZone> zones = new System.Collections.Generic.List<BandZone>();

        /// <summary>
        /// 连接状态回调函数
        /// </summary>
        /// <param name="eventArg"></param>
        /// <param name="pUser"></param>
        public void connectEventCallback( ref INS_ConnectEventArg eventArg, IntPtr pUser )
        {
            // Only the lost-connection event is forwarded, as ConnectionLost; every other connect
            // event type is ignored.
            if ( eventArg.EventType == INS_ConnectEventType.LostConnected )
            {
                ConnectionLost?.Invoke();
            }
        }

        /// <summary>
        /// 从相机获取一帧数据
        /// </summary>
        private void CaptureThreadProc()
        {
            // Loops until ExitThread is set; the timeout of 500 passed to INS_GetOneFrame keeps
            // each wait bounded, so a stop request is noticed even when no frames arrive. A result
            // other than 1 stores nothing, and an exception just starts the next attempt.
            while ( !ExitThread )
            {
                try
                {
                    INS_FrameParams FrameParams = new INS_FrameParams();
                    int captureState = DllModule.INS_GetOneFrame( cameraHandle, ref FrameParams, 500 );
                    if ( 1 == captureState )
                    {
                        // The slot is written before captureOffset advances, since the callback
                        // thread treats any difference between the two indexes as a ready frame.
                        frames[captureOffset] = FrameParams;
                        captureOffset = ( captureOffset + 1 ) % cacheQuantity;
                        // Pulse must be called while holding oLock; it wakes the callback thread
                        // if it is waiting in Monitor.Wait.
                        lock ( oLock )
                        {
                            Monitor.Pulse( oLock );
                        }
                    }
                }
                catch ( Exception e )
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// 回调线程
        /// </summary>
        private unsafe void CallbackThreadProc()
        {
            // Binning and the band window are read once when the thread starts, so they stay fixed
            // for the whole grab.
            int binning = GetHeightBinning();
            int start = Inf.GetBandStart( binning );
            int band = Inf.GetBandNumber( binning );
            GetParamBoolean( "MulLineROIEnable", out bool bZoneEnabled );
            // removal is true only when the band information reports a positive band count and the
            // multi-line ROI is off; then every frame passes through GrabDataHandler.SKIPBank with
            // that start and count before it is raised.
            bool removal = band > 0 && !bZoneEnabled;
            int size = 0;
            // The loop keeps going after ExitThread is set while frames are still pending, so
            // StopGrab's Join drains the ring; it ends once a check finds no pending frame with
            // the flag set.
            while ( !ExitThread || size != 0 )
            {
                // Any nonzero difference means a frame is waiting, including a negative one after
                // captureOffset wraps past 127 to 0 while callbackOffset has not, e.g. 2 - 126 =
                // -124.
                size = ( captureOffset - callbackOffset );
                if ( 0 == size )
                {
                    lock ( oLock )
                    {
                        // The timeout of 100 lets the loop recheck ExitThread even when no Pulse
                        // arrives.
                        Monitor.Wait( oLock, 100 );
                    }
                    continue;
                }
                try
                {
                    var frame = frames[callbackOffset];
                    // The frame bytes are copied into a managed array of FrameSize bytes so the
                    // driver buffer can be handed back right after; GrabData holds only the copy.
                    byte[] data = new byte[frame.FrameSize];
                    fixed ( byte *p = data )
                    {
                        Buffer.MemoryCopy( (void*) frame.pFrameData, (void*) p, data.Length, data.Length );
                    }
                    GrabData grabData = new GrabData()
                    {
                        Samples = ( int )frame.FrameWidth,
                        Bands = ( int )frame.FrameHeight,
                        PixelFormat = GlobalPixelFormat,
                        Values = data,
                        Milliseconds = ( long )frame.TimeStamp
                    };
                    // The driver buffer is released before SKIPBank and the GrabedData handlers
                    // run, so subscribers work on the managed copy.
                    DllModule.INS_FreeOneFrame( cameraHandle, ref frame );
                    if ( removal )
                    {
                        Tools.GrabDataHandler.SKIPBank( grabData, start, band );
                    }
                    // Handlers run on this callback thread, so a slow handler delays the
                    // processing of every later frame.
                    GrabedData?.Invoke( grabData );
                }
                catch ( Exception e )
                {
                    // A failing frame is logged and, through the finally block, skipped rather
                    // than retried.
                    Console.WriteLine( "Error during frame processing: " + e.Message );
                }
                finally
                {
                    // The index advances in finally so both the success and the failure path move
                    // on to the next slot.
                    callbackOffset = ( callbackOffset + 1 ) % cacheQuantity;
                }
            }
        }

        /// <summary>
        /// Gives the band window at a given line binning as y (start), max (line count), and min
        /// and inc (step). With band information present, start and count come from Inf; otherwise
        /// the window starts at 0 and spans 512 sensor lines divided by the binning. The step is 4
        /// sensor lines divided by the binning: at binning 2 that gives max 256 with min and inc 2,
        /// and at binning 4 max 128 with min and inc 1.
        /// </summary>
        private void SensorHeightMax( int binning, out int y, out int min, out int max, out int inc )
        {
            // A null Inf makes the lifted comparison false, so the default 512-line window is
            // used.
            if ( Inf?.GetBandNumber( 1 ) > 0 )
            {
                y = Inf.GetBandStart( binning );
                max = Inf.GetBandNumber( binning );
            }
            else
            {
                y = 0;
                max = 512/binning;
            }
            min = 4/binning;
            inc = 4/binning;
        }

        /// <summary>
        /// 高度像元折叠
        /// </summary>
        /// <returns></returns>
        private int GetHeightBinning()
        {
            // Reads the line (height) binning factor from binning_type: types 0-1 give 1, 2-4 give
            // 2 and 5-7 give 4, while binning off or any other type gives 1. Each type pairs this
            // height factor with the width factor GetWidthBinning decodes from the same value,
            // e.g. type 3 is 2 by 2 and type 7 is 4 by 4.
            GetParamBoolean( "binning_en", out var bEnable );
            int lineBinningValue = 1;
            // 线合并
            if ( bEnable )
            {
                GetParamInt( "binning_type", out long value );
                switch ( value )
                {
                    case 0:
                    case 1:
                        lineBinningValue = 1;
                        break;
                    case 2:
                    case 3:
                    case 4:
                        lineBinningValue = 2;
                        break;
                    case 5:
                    case 6:
                    case 7:
                        lineBinningValue = 4;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                lineBinningValue = 1; // 无线合并
            }

            return lineBinningValue;
        }

        /// <summary>
        /// Changes the height factor while keeping the current width factor, by choosing the
        /// binning_type whose width part matches. Types 2 and 5 have width 1, 0/3/6 width 2 and
        /// 1/4/7 width 4, and within each group the chosen value follows height 1, 2 and 4. Height
        /// 1 with width 1 has no type, so that case turns binning_en off instead. Example: type 4
        /// (height 2, width 4) asked for COL_BINNING_4 becomes type 7.
        /// </summary>
        private bool SetHeightBinning( EnumBinning binning )
        {
            var okay = GetParamBoolean( "binning_en", out var enabled );
            if ( enabled )
            {
                // An unknown binning_type, or a binning value not handled by the switch, leaves
                // value at -1, which also ends in binning_en being turned off.
                okay = GetParamInt( "binning_type", out long binningType );
                int value = -1;
                switch ( binningType )
                {
                    case 2:
                    case 5:
                        switch ( binning )
                        {
                            case EnumBinning.COL_BINNING_1:
                                value = -1;
                                break;
                            case EnumBinning.COL_BINNING_2:
                                value = 2;
                                break;
                            case EnumBinning.COL_BINNING_4:
                                value = 5;
                                break;
                        }
                        break;
                    case 0:
                    case 3:
                    case 6:
                        switch ( binning )
                        {
                            case EnumBinning.COL_BINNING_1:
                                value = 0;
                                break;
                            case EnumBinning.COL_BINNING_2:
                                value = 3;
                                break;
                            case EnumBinning.COL_BINNING_4:
                                value = 6;
                                break;
                        }
                        break;
                    case 1:
                    case 4:
                    case 7:
                        switch ( binning )
                        {
                            case EnumBinning.COL_BINNING_1:
                                value = 1;
                                break;
                            case EnumBinning.COL_BINNING_2:
                                value = 4;
                                break;
                            case EnumBinning.COL_BINNING_4:
                                value = 7;
                                break;
                        }
                        break;
                }
                if ( value >= 0 )
                {
                    okay = okay && SetParamInt( "binning_type", value );
                }
                else
                {
                    okay = okay && SetParamBoolean( "binning_en", false );
                }
            }
            else
            {
                // With binning off the width is 1, so height 2 maps to type 2 and height 4 to type
                // 5; height 1 needs no write and okay keeps the result of the binning_en read.
                int value = -1;
                switch ( binning )
                {
                    case EnumBinning.COL_BINNING_2:
                        value = 2;
                        break;
                    case EnumBinning.COL_BINNING_4:
                        value = 5;
                        break;
                }
                if ( value >= 0 )
                {
                    okay = SetParamBoolean( "binning_en", true );
                    okay = okay && SetParamInt( "binning_type", value );

                }
            }

            return okay;
        }

        /// <summary>
        /// 宽度像元折叠
        /// </summary>
        /// <returns></returns>
        private int GetWidthBinning()
        {
            // Reads the sample (width) factor from the same binning_type: 2 and 5 give 1, 0/3/6
            // give 2, 1/4/7 give 4; binning off or an unknown type gives 1.
            GetParamBoolean( "binning_en", out var bEnable );
            int samplingBinningValue = 1;
            // 列混合
            if ( bEnable )
            {
                GetParamInt( "binning_type", out long value );
                switch ( value )
                {
                    case 2:
                    case 5:
                        samplingBinningValue = 1;
                        break;
                    case 0:
                    case 3:
                    case 6:
                        samplingBinningValue = 2;
                        break;
                    case 1:
                    case 4:
                    case 7:
                        samplingBinningValue = 4;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                samplingBinningValue = 1; // 无列混合
            }

            return samplingBinningValue;
        }

        /// <summary>
        /// 宽度像元折叠
        /// </summary>
        /// <returns></returns>
        private bool SetWidthBinging( EnumBinning binning )
        {
            // Mirror of SetHeightBinning: keeps the current height factor and picks the type with
            // the requested width. Types 0-1 have height 1, 2-4 height 2 and 5-7 height 4, and
            // within each group the values follow width 1, 2 and 4. Width 1 at height 1 has no
            // type, so binning_en is switched off, as it is for an unknown type. Example: type 5
            // (height 4, width 1) asked for COL_BINNING_2 becomes 6.
            var okay = GetParamBoolean( "binning_en", out var enabled );
            if ( enabled )
            {
                okay = GetParamInt( "binning_type", out long binningType );
                int value = -1;
                switch ( binningType )
                {
                    case 0:
                    case 1:
                        switch ( binning )
                        {
                            case EnumBinning.COL_BINNING_1:
                                value = -1;
                                break;
                            case EnumBinning.COL_BINNING_2:
                                value = 0;
                                break;
                            case EnumBinning.COL_BINNING_4:
                                value = 1;
                                break;
                        }
                        break;
                    case 2:
                    case 3:
                    case 4:
                        switch ( binning )
                        {
                            case EnumBinning.COL_BINNING_1:
                                value = 2;
                                break;
                            case EnumBinning.COL_BINNING_2:
                                value = 3;
                                break;
                            case EnumBinning.COL_BINNING_4:
                                value = 4;
                                break;
                        }
                        break;
                    case 5:
                    case 6:
                    case 7:
                        switch ( binning )
                        {
                            case EnumBinning.COL_BINNING_1:
                                value = 5;
                                break;
                            case EnumBinning.COL_BINNING_2:
                                value = 6;
                                break;
                            case EnumBinning.COL_BINNING_4:
                                value = 7;
                                break;
                        }
                        break;

                }
                if ( value >= 0 )
                {
                    okay = okay && SetParamInt( "binning_type", value );
                }
                else
                {
                    okay = okay && SetParamBoolean( "binning_en", false );
                }
            }
            else
            {
                // With binning off the height is 1, so width 2 maps to type 0 and width 4 to type
                // 1.
                int value = -1;
                switch ( binning )
                {
                    case EnumBinning.COL_BINNING_2:
                        value = 0;
                        break;
                    case EnumBinning.COL_BINNING_4:
                        value = 1;
                        break;
                }
                if ( value >= 0 )
                {
                    okay = SetParamBoolean( "binning_en", true );
                    okay = okay && SetParamInt( "binning_type", value );

                }
            }

            return okay;
        }

        /// <summary>
        /// Reads the node through the integer getter into IntValue and reports FloatValue of the
        /// same _NumicValue, so the result depends on how that structure holds the two fields.
        /// </summary>
        public bool GetParamFloat( string nodeName, out float pValue )
        {
            INS_Node._NumicValue _NumicValue = new INS_Node._NumicValue()
            {
                IntValue = 0,
                FloatValue = 0
            };
            int ret = DllModule.INS_GetNodeValueInt( cameraHandle, nodeName, ref _NumicValue.IntValue );
            pValue = ( float )_NumicValue.FloatValue;
            return ( 1 == ret );
        }

        /// <summary>
        /// Stores the float in FloatValue and sends IntValue of the same structure through the
        /// integer setter, the reverse path of GetParamFloat.
        /// </summary>
        public bool SetParamFloat( string nodeName, float value )
        {
            INS_Node._NumicValue _NumicValue = new INS_Node._NumicValue()
            {
                IntValue = 0,
                FloatValue = 0
            };

            _NumicValue.FloatValue = value;

            int ret = DllModule.INS_SetNodeValueInt( cameraHandle, nodeName, _NumicValue.IntValue );

            return ( 1 == ret );
        }

        public bool GetParamBoolean( string nodeName, out bool pValue )
        {
            // Only a stored value of exactly 1 reads as true; if the call leaves local untouched
            // it stays 0 and pValue is false.
            long local = 0;
            int ret = DllModule.INS_GetNodeValueInt( cameraHandle, nodeName, ref local );
            pValue = ( local == 1 );
            return ( 1 == ret );
        }

        public bool SetParamBoolean( string nodeName, bool value )
        {
            // Booleans go to the camera as the integers 1 and 0.
            int ret = DllModule.INS_SetNodeValueInt( cameraHandle, nodeName, value ? 1 : 0 );

            return ( 1 == ret );
        }

        public bool GetParamInt( string nodeName, out long pValue )
        {
            // pValue is set to 0 first so it has a defined value even when the call fails; the
            // return value is true only when the native call returns 1.
            pValue = 0;

            int ret = DllModule.INS_GetNodeValueInt( cameraHandle, nodeName, ref pValue );

            return ( 1 == ret );
        }

        public bool SetParamInt( string nodeName, long value )
        {
            int ret = DllModule.INS_SetNodeValueInt( cameraHandle, nodeName, value );

            return ( 1 == ret );
        }

        public bool GetParamString( string nodeName, out string pValue )
        {
            pValue = string.Empty;

            // pValue is overwritten with pstr.str whatever the result, so callers need the return
            // value to tell a real string from a failed read.
            INS_String pstr = new INS_String();
            int ret = DllModule.INS_GetNodeValueString( cameraHandle, nodeName, ref pstr );
            pValue = pstr.str;
            return ( 1 == ret );
        }

        public bool SetParamString( string nodeName, string value )
        {
            int ret = DllModule.INS_SetNodeValueString( cameraHandle, nodeName, value );

            return ( 1 == ret );
        }

        public bool GetNodeProperties( string nodeName, out long max, out long min, out long inc )
        {
            // All three outputs stay 0 when the query fails; on success the node structure is
            // copied from the pointer the driver returns.
            max = min = inc = 0;

            IntPtr pProperty = IntPtr.Zero;

            int ret = DllModule.INS_GetNodeProperties( cameraHandle, nodeName, ref pProperty );

            if ( 1 == ret )
            {
                INS_Node Node = Marshal.PtrToStructure<INS_Node>( pProperty );
                max = Node.MaxValue;
                min = Node.MinValue;
                inc = Node.IncValue;
            }

            return ( 1 == ret );
        }

        public bool GetNodeProperties( string nodeName, out long value )
        {
            // Same query as the overload above, but returns the node's current integer value from
            // NumicValue instead of its limits.
            value = 0;

            IntPtr pProperty = IntPtr.Zero;

            int ret = DllModule.INS_GetNodeProperties( cameraHandle, nodeName, ref pProperty );

            if ( 1 == ret )
            {
                INS_Node Node = Marshal.PtrToStructure<INS_Node>( pProperty );
                value = Node.NumicValue.IntValue;
            }

            return ( 1 == ret );
        }


        #region 私有方法

        /// <summary>
        /// Maps a TriggerSource node value to a trigger mode: 1 External, 2 Logic, 6
        /// FrameStartActiveMode; anything else gives null so callers can choose a fallback.
        /// </summary>
        private EnumTriggerMode? CastTriggerSource( long source )
        {
            switch ( source )
            {
                case 1:
                    return EnumTriggerMode.External;
                case 2:
                    return EnumTriggerMode.Logic;
                case 6:
                    return EnumTriggerMode.FrameStartActiveMode;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reverse mapping used when writing TriggerSource; Off and any other mode throw, so
        /// SetTriggerMode handles Off before calling it.
        /// </summary>
        private long CastTriggerSource( EnumTriggerMode source )
        {
            switch ( source )
            {
                case EnumTriggerMode.External:
                    return 1;
                case EnumTriggerMode.Logic:
                    return 2;
                case EnumTriggerMode.FrameStartActiveMode:
                    return 6;
                default:
                    throw new ArgumentOutOfRangeException( nameof( source ) );
            }
        }

        /// <summary>
        /// Maps the camera's PixelFormat codes to the four mono formats; an unlisted code returns
        /// null, which callers replace with Mono8.
        /// </summary>
        private EnumPixelFormat? CastPixelFormat( long pixelFormat )
        {
            switch ( pixelFormat )
            {
                case 0x01080001:
                    return EnumPixelFormat.Mono8;
                case 0x01100003:
                    return EnumPixelFormat.Mono10;
                case 0x01100005:
                    return EnumPixelFormat.Mono12;
                case 0x01100025:
                    return EnumPixelFormat.Mono14;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reverse of the code table above, used by SetPixelFormat; a format outside the four
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private uint CastPixelFormat( EnumPixelFormat pixelFormat )
        {
            switch ( pixelFormat )
            {
                case EnumPixelFormat.Mono8:
                    return 0x01080001;
                case EnumPixelFormat.Mono10:
                    return 0x01100003;
                case EnumPixelFormat.Mono12:
                    return 0x01100005;
                case EnumPixelFormat.Mono14:
                    return 0x01100025;
                default:
                    throw new ArgumentOutOfRangeException( nameof( pixelFormat ) );
            }
        }
        #endregion




        public GarlalinCamera( ICameraInfo senser, BrireToInf inf ) : base( senser, inf )
        {
            // Rounds the band start and band count for the current binning down to multiples of 4,
            // e.g. a start of 130 becomes 128 and a count of 30 becomes 28. Each adjustment runs
            // only when a positive value is reported at binning 1.
            if ( inf?.GetBandStart( 1 ) > 0 )
            {
                var inc = 4;
                inf.BandStart = inf.GetBandStart( ( int )inf.Binning ) - inf.GetBandStart( ( int )inf.Binning ) % inc;
            }
            if ( Inf?.GetBandNumber( 1 ) > 0 )
            {
                var inc = 4;
                Inf.BandNumber = Inf.GetBandNumber( ( int )Inf.Binning ) - Inf.GetBandNumber( ( int )Inf.Binning ) % inc;
            }
            this.senser = senser as Entitys.GarlalinCameraInfo;
        }

        public override event GrabedDataEvent GrabedData;
        public override event ConnectionLostEvent ConnectionLost;
        public override event ParamChangedEvent ParamChanged;

        public override void OpenCamera( params IBaseParam[] param )
        {
            // A second call on an open camera does nothing.
            if ( IsOpen )
                return;

            // 创建设备
            DllModule.INS_CreateHandle( ref cameraHandle, senser.SensorName );

            // 注册状态回调函数
            usrConnectEventCallback = ( connectEventCallback );

            #region IP处理
            // IsInSameSubnet compares the host address, the camera address and the host mask, and
            // yields in ip the address that is later written to the camera when they differ.
            var ipHander = new IPHandler();
            var isSameSubnet = ipHander.IsInSameSubnet( senser.GigE.SysIp, senser.GigE.Ip, senser.GigE.SysMask, out var ip );
            if ( !isSameSubnet )
            {
                // Up to five SetIp attempts are made with no pause between them: the do-while runs
                // once, then again while --count stays above 0 (4, 3, 2, 1).
                var count = 5;
                int ret = 0;
                do
                {
                    ret = DllModule.INS_Gige_SetIp( cameraHandle, ip, senser.GigE.SysMask , senser.GigE.SysGateway, true );
                    if ( ret == 1 )
                    {
                        break;
                    }

                }
                while (--count > 0);

                if ( ret != 1 )
                {
                    throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraInit ) );
                }    
                // The description is updated so later reads see the new address, mask and gateway.
                senser.GigE.Ip = ip;
                senser.GigE.Mask = senser.GigE.SysMask;
                senser.GigE.Gateway = senser.GigE.SysGateway;

                // The old handle is destroyed, and after a 500 ms pause the camera is looked up
                // again by serial number among the enumerated GigE devices and a new handle is
                // created from its device name.
                DllModule.INS_DestroyHandle( cameraHandle );
                System.Threading.Thread.Sleep( 500 );
                cameraHandle = IntPtr.Zero;

                // 遍历设备
                INS_DeviceList ptrDevinfoList = new INS_DeviceList();
                DllModule.INS_EnumDevices( ref ptrDevinfoList, INS_DeviceType.GigeDevice );
                var editIp = false;
                for ( int i = 0; i < ptrDevinfoList.DeviceNum; i++ )
                {
                    // Each entry is read from the native array by offsetting pDevInfo by i times
                    // the structure size.
                    INS_DeviceInfo deviceInfo = Marshal.PtrToStructure<INS_DeviceInfo>( ptrDevinfoList.pDevInfo + i * Marshal.SizeOf( typeof( INS_DeviceInfo ) ) );
                    if ( deviceInfo.SerialNumber == senser.SensorSN )
                    {
                        DllModule.INS_CreateHandle( ref cameraHandle, deviceInfo.DeviceName );
                        editIp = true;
                        break;
                    }
                }

                
                // With no device matching the serial number, opening fails with a CameraInit
                // error.
                if ( !editIp )
                    {
                        throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraInit ) );
                    }
            }
            #endregion


            // 打开相机
            int iRetDevice = DllModule.INS_OpenDevice( cameraHandle, usrConnectEventCallback, IntPtr.Zero );
            // The connection callback is registered here through usrConnectEventCallback; a result
            // other than 1 aborts opening.
            if ( 1 != iRetDevice )
            {
                throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraInit ) );
            }

            // 设置参数
            SetParamInt( "SensorTemperatureControlMode", 1 );
            // Results of the temperature settings are not checked.
            SetParamInt( "Semi_AutoTemperature", 1 );


            // 注册数据流回调
            int iRet = DllModule.INS_RegisterStreamEvent( cameraHandle, null, IntPtr.Zero );
            // The stream event is registered without a callback; frames are pulled by
            // CaptureThreadProc through INS_GetOneFrame instead.
            if ( 1 != iRet )
            {
                throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraInit ) );
            }
            // The acquisition mode, a gain of 3 and frame rate control are set on every open with
            // their results ignored, and the base class is called last.
            SetParamString( "AcquisitionMode", "Continuous" );
            SetParamInt( "Gain", 3 );
            SetParamBoolean( "AcquisitionFrameRateControlEnable", true );
            base.OpenCamera( param );
        }

        public override void CloseCamera()
        {
            // A failed close throws before INS_DestroyHandle, so the handle is kept and
            // base.CloseCamera is not reached.
            int ret = DllModule.INS_CloseDevice( cameraHandle );
            if ( 1 != ret )
            {
                throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraClose ) );
            }

            // 销毁设备
            DllModule.INS_DestroyHandle( cameraHandle );
            base.CloseCamera();
        }

        public override void StartGrab()
        {
            // The ring is reset before the threads start so no descriptors or indexes from a
            // previous grab are read.
            captureOffset = callbackOffset = 0;
            frames = new INS_FrameParams[cacheQuantity];
            ExitThread = false;
            // The driver is asked for 127 buffers, one fewer than the ring's slots.
            int iRet = DllModule.INS_SetBufferCount( cameraHandle, cacheQuantity - 1 );//设置取图缓存数量为 127，可以根据内存大小来调整
            if ( 1 != iRet )
            {
                throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraStart ) );
            }
            GetParamInt("PixelFormat", out var pixelFormat);
            // The format is cached here for CallbackThreadProc; an unknown code is treated as
            // Mono8.
            GlobalPixelFormat = CastPixelFormat(pixelFormat) ?? EnumPixelFormat.Mono8;
            // The consumer thread is started before the producer thread, so it exists before any
            // frame can be stored.
            CallbackThread = new Thread( CallbackThreadProc );
            CallbackThread.Priority = ThreadPriority.Highest;
            CallbackThread.Start();
            CaptureThread = new Thread( CaptureThreadProc );
            CaptureThread.Priority = ThreadPriority.Highest;
            CaptureThread.Start();
            //开启数据流
            iRet = DllModule.INS_StartStreaming( cameraHandle, null, IntPtr.Zero );
            if ( 1 != iRet )
            {
                ExitThread = true;
                CallbackThread.Join();
                CaptureThread.Join();
                throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraStart ) );
            }
            base.StartGrab();
        }

        public override void StopGrab()
        {
            // Setting the flag and then joining lets the callback thread drain pending frames;
            // streaming is stopped only after both threads have ended.
            ExitThread = true;
            CallbackThread.Join();
            CaptureThread.Join();
            int ret = DllModule.INS_StopStreaming( cameraHandle );
            if ( 1 != ret )
            {
                throw new Exception( ResultErrorMessage.Invoke( EnumResultErrorCode.CameraStop ) );
            }
            base.StopGrab();
        }

        public override AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            // The current rate is capped at the node maximum before being returned with the
            // limits.
            GetParamInt( "AcquisitionFrameRate", out var frameRate );
            GetNodeProperties("AcquisitionFrameRate", out var max, out var min, out var inc);
            frameRate = Math.Min( frameRate, max );

            return new AcquisitionFrameRate( max, min, frameRate);
        }

        public override BandBinning GetBandBinning()
        {
            // The height factor 1, 2 or 4 is cast straight to EnumBinning, so this relies on the
            // enum values matching those factors; GetSampleBinning does the same for width.
            var verticalBinning = GetHeightBinning();
            return new Parms.BandBinning( new System.Collections.Generic.List<EnumBinning>()
            { EnumBinning.COL_BINNING_1, EnumBinning.COL_BINNING_2, EnumBinning.COL_BINNING_4 } ,
                ( EnumBinning )verticalBinning);
        }

        public override BandDirection GetBandDirection()
        {
            // Only the positive band direction is offered and reported; SetBandDirection accepts
            // only that value and writes no node.
            return new Parms.BandDirection( new System.Collections.Generic.List<EnumDirection>()
            { EnumDirection.Positive} ,
                ( EnumDirection )EnumDirection.Positive);
        }

        public override BandROI GetBandROI()
        {
            // Builds 16 zones, each one step (inc) tall, whose offsets are band-relative binned
            // lines in the range 0 to max - inc.
            int binning = GetHeightBinning();
            SensorHeightMax( binning, out var y, out var min, out var max, out var inc );

            // The cache is filled once with 16 disabled zones; later calls only update them.
            if ( zones.Count == 0 )
            {
                for ( int i = zones.Count; i < 16; i++ )
                {
                    zones.Add( new BandZone( i, false, new Parms.Integer( ( max - inc ) * binning,0,inc,0 ),
                        new Parms.Integer( 4,4,4,4 ) ) );
                }
            }
            GetParamBoolean( "MulLineROIEnable", out var bZoneEnabled );
            GetParamInt( "ROINumber", out var roiCount );
            // Zones below ROINumber are enabled when MulLineROIEnable is set; the rest are reset
            // to disabled with offset 0.
            for ( int i = 0; i < 16; i++ )
            {
                if ( bZoneEnabled && i < roiCount )
                {
                    GetParamInt( $"Region{ i + 1 }StartLine", out long start );
                    // Converts a sensor start line to a binned offset inside the band window: with
                    // y 8, binning 2 and a start line of 40, the offset is (40 - 16) / 2 = 12.
                    start = ( int )( (start - y * binning) / binning );
                    // zones[i].Index equals i as the cache is built, so this selects the i-th
                    // zone.
                    var zone = zones[zones[i].Index];
                    zone.Offset.Inc = inc;
                    zone.Offset.Value = (int)start;
                    zone.Offset.Max = max - inc;
                    zone.Offset.Min = 0;
                    zone.Size.Inc = zone.Size.Value = zone.Size.Min = zone.Size.Max = inc;
                    zone.Enable = true;
                }
                else
                {
                    var zone = zones[zones[i].Index];
                    zone.Enable = false;
                    zone.Offset.Value = 0;
                    zone.Offset.Min = 0;
                    zone.Offset.Max = max - inc;
                    zone.Offset.Inc = inc;
                    zone.Size.Value = inc;
                    zone.Size.Max = inc;
                    zone.Size.Min = inc;
                    zone.Size.Inc = inc;
                }
            }

            // Copies of the cached zones are returned with new Integer objects, so changes to the
            // result do not reach the cache.
            var bandZone = new System.Collections.Generic.List<BandZone>();
            foreach ( var item in zones )
            {
                bandZone.Add( new BandZone(item.Index, item.Enable,
                    new Parms.Integer( item.Offset.Max, item.Offset.Min, item.Offset.Inc, item.Offset.Value ),
                    new Parms.Integer( item.Size.Max, item.Size.Min, item.Size.Inc, item.Size.Value )
                    ) );
            }
            return new BandROI(bandZone);
        }

        public override Bands GetBands()
        {
            var binning = GetHeightBinning();
            GetParamBoolean( "MulLineROIEnable", out var bBandEnabled );
            long bandNumber=0, bandSize=0;
            if ( bBandEnabled )
            {
                GetParamInt( "ROINumber", out bandNumber );
                GetParamInt( "LineAmountOfSingleROI", out bandSize );
            }
            SensorHeightMax( binning, out var y, out var min, out var max, out var inc );

            // With the multi-line ROI on, the band count is ROI count times lines per ROI divided
            // by binning, e.g. 4 ROIs of 8 lines at binning 2 give 16; otherwise it is the window
            // height from SensorHeightMax.
            var band = bBandEnabled ? bandNumber * bandSize / binning : max;
            return new Bands((uint)inc, (uint)max,(uint)min, (uint)band);
        }

        public override ExposureMode GetExposureMode()
        {
            // Only timed exposure is offered; SetExposureMode accepts nothing else and writes no
            // node.
            return new Parms.ExposureMode( new System.Collections.Generic.List<EnumExposureMode>()
            { EnumExposureMode.Timed } ,
                ( EnumExposureMode )EnumExposureMode.Timed);
        }

        public override ExposureTime GetExposureTime()
        {
            // Exposure is read and written as an integer node; SetExposureTime truncates its float
            // argument.
            GetParamInt( "ExposureTime", out var time );
            GetNodeProperties( "ExposureTime", out var max, out var min, out var inc );
            return new Parms.ExposureTime(max,min,time);
        }

        public override Gain GetGain()
        {
            // Gain goes through the float path, and SetGain clamps it to 1..64 before writing.
            GetParamFloat( "DigitalGain", out var gain );
            GetNodeProperties( "DigitalGain", out var max, out var min, out var inc );
            return new Parms.Gain(max,min,gain);
        }

        public override Parms.PixelFormat GetPixelFormat()
        {
            GetParamInt( "PixelFormat", out var format );
            // An unknown format code is reported as Mono8.
            EnumPixelFormat pixelFormat = CastPixelFormat(format) ?? EnumPixelFormat.Mono8;
            return new Parms.PixelFormat(new System.Collections.Generic.List<EnumPixelFormat>()
            { EnumPixelFormat.Mono8, EnumPixelFormat.Mono10, EnumPixelFormat.Mono12, EnumPixelFormat.Mono14} ,
                pixelFormat);
        }

        public override SampleBinning GetSampleBinning()
        {
            var horizontalBinning = GetWidthBinning();
            return new SampleBinning( new System.Collections.Generic.List<EnumBinning>()
            { EnumBinning.COL_BINNING_1, EnumBinning.COL_BINNING_2, EnumBinning.COL_BINNING_4} ,
                ( EnumBinning )horizontalBinning);
        }

        public override SampleDirection GetSampleDirection()
        {
            // ReverseX on means the negative sample direction.
            GetParamBoolean( "ReverseX", out var value );
            EnumDirection direction = value ? EnumDirection.Negative : EnumDirection.Positive;
            return new Parms.SampleDirection(new System.Collections.Generic.List<EnumDirection>()
            { EnumDirection.Positive, EnumDirection.Negative} ,
                direction);
        }

        public override Samples GetSamples()
        {
            // Current width plus its node limits; on a failed query the limits stay 0.
            GetParamInt("Width", out var wdith);
            GetNodeProperties( "Width", out var max, out var min, out var inc );
            return new Parms.Samples((uint)inc, (uint)max,(uint)min, (uint)wdith);
        }

        public override TriggerActivation GetTriggerActivation()
        {
            // TriggerActivation 0 is the rising edge and 1 the falling edge; any other value is
            // reported as LevelLow.
            EnumTriggerActivation activation = EnumTriggerActivation.LevelLow;
            GetParamInt( "TriggerActivation", out var igActivation );
            switch ( igActivation )
            {
                case 0:
                    activation = EnumTriggerActivation.RisingEdge;
                    break;
                case 1:
                    activation = EnumTriggerActivation.FallingEdge;
                    break;
                default:
                    break;
            }
            return new Parms.TriggerActivation(new System.Collections.Generic.List<EnumTriggerActivation>()
            { EnumTriggerActivation.RisingEdge, EnumTriggerActivation.FallingEdge} ,activation);
        }

        public override TriggerMode GetTriggerMode()
        {
            // With TriggerMode off the mode is Off whatever TriggerSource holds; an unknown source
            // is reported as External.
            GetParamBoolean( "TriggerMode", out var enabled );
            EnumTriggerMode mode;
            if ( !enabled )
            {
                mode = EnumTriggerMode.Off;
            }
            else
            {
                GetParamInt( "TriggerSource", out var source );
                mode = CastTriggerSource( source ) ?? EnumTriggerMode.External;
            }
            return new Parms.TriggerMode(new System.Collections.Generic.List<EnumTriggerMode>()
            { EnumTriggerMode.Off, EnumTriggerMode.External, EnumTriggerMode.Logic, EnumTriggerMode.FrameStartActiveMode} ,
                mode);
        }

        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            // The float rate is truncated, e.g. 99.9 becomes 99.
            var okay = SetParamInt( "AcquisitionFrameRate", ( int )frameRate );
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.AcqFrameRate });
            }
            return okay;
        }

        public override bool SetBandDirection(EnumDirection direction)
        {
            var okay = direction == EnumDirection.Positive;
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.BandDirectionPositive, EnumParamType.BandDirectionNegative });
            }
            return okay;
        }

        public override bool SetExposureMode(EnumExposureMode exposureMode)
        {
            var okay = exposureMode == EnumExposureMode.Timed;
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.ExposureMode });
            }
            return okay;
        }

        public override bool SetExposureTime(float exposureTime)
        {
            var okay = SetParamInt( "ExposureTime", ( int )exposureTime );
            if ( okay && SyncParamChanged )
            {
                // AcqFrameRate is listed alongside ExposureTime among the changed parameters.
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.ExposureTime, EnumParamType.AcqFrameRate });
            }
            return okay;
        }

        public override bool SetGain(float gain)
        {
            // Example: 100 becomes 64 and 0.5 becomes 1.
            gain = Math.Max(1, Math.Min(gain, 64));
            var okay = SetParamFloat( "DigitalGain", gain );
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.Gain });
            }
            return okay;
        }

        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            var okay = SetParamInt( "PixelFormat", CastPixelFormat( pixelFormat ) );
            if ( okay && SyncParamChanged )
            {
                // A pixel format change is also announced as a frame-rate change.
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.PixelFormat, EnumParamType.AcqFrameRate });
            }
            return okay;
        }

        public override bool SetSampleDirection(EnumDirection direction)
        {
            var value = direction == EnumDirection.Negative;
            var okay = SetParamBoolean( "ReverseX", value );
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.SampleDirection });
            }
            return okay;
        }

        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            // Any activation other than the two edges writes 0, the rising-edge value.
            long activation = 0;
            switch ( triggerActivation )
            {
                case EnumTriggerActivation.RisingEdge:
                    activation = 0;
                    break;
                case EnumTriggerActivation.FallingEdge:
                    activation = 1;
                    break;
                default:
                    break;
            }
            var okay = SetParamInt( "TriggerActivation", activation );
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.TriggerActivation });
            }
            return okay;
        }

        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            var okay = false;
            // Off only clears TriggerMode; any other mode enables it and then writes the code from
            // CastTriggerSource, and the source is written only if enabling succeeded.
            if ( triggerMode == EnumTriggerMode.Off )
            {
                okay = SetParamBoolean( "TriggerMode", false );
            }
            else
            {
                okay = SetParamBoolean( "TriggerMode", true );
                var value = CastTriggerSource( triggerMode );
                if ( okay )
                {
                    okay = SetParamInt( "TriggerSource", value );
                }
            }
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[1]);
            }
            return okay;
        }

        public override bool SoftwareTrigger()
        {
            // A software trigger is issued by writing 0 to the TriggerSoftware node.
            return SetParamInt( "TriggerSoftware", 0 );
        }

        public override DigitalShift GetDigitalShift()
        {
            // Digital shift is reported as zero, and SetDigitalShift writes nothing to the camera.
            return new DigitalShift(0,0,0);
        }

        public override bool SetDigitalShift(float digitalShift)
        {
            // Returns true without touching the camera; only the notification depends on
            // SyncParamChanged.
            bool okay = true;
            if ( okay && SyncParamChanged )
            {
                ParamChanged?.Invoke(new EnumParamType[1]);
            }
            return okay;
        }
    }
}
