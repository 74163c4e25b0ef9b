/*
 * Drives a Hikrobot camera through the HikrobotExtern SDK wrapper and maps the shared Camera
 * parameter model onto named device nodes. OpenCamera creates the device handle and may force a
 * GigE camera's IP into the host subnet. It then opens the camera and applies fixed startup
 * settings plus an ROI taken from the wavelength data in _inf. StartGrab resets a 128-slot
 * FrameData ring and starts FrameCallbackThread and FrameCaptureThread; the capture thread pulls
 * SDK buffers into the ring, advances captureOffset and pulses oLock. Setters write through the
 * SetParam helpers and raise InternalParamChanged with the affected parameter types only when the
 * write succeeds. Device memory at a 4 MiB offset holds a camera-info block followed by a
 * wavelength block, and each write is made persistent with a UserDataSave command.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Cameras.Tools;

namespace Cameras.Hikrobot
{
    /// <summary>
    /// 海康威视相机采集类
    /// </summary>
    public partial class HikrobotCamera : Camera
    {
        /// <summary>
        /// 图像采集线程
        /// </summary>
        private Thread? CaptureThread;

        /// <summary>
        /// 事件回调线程
        /// </summary>
        private Thread? CallbackThread;

        /// <summary>
        /// 采集卡缓存数量
        /// </summary>
        private const int cacheQuantity = 128;

        /// <summary>
        /// 异常回调函数
        /// <para>Exception callback function.</para>
        /// </summary>
        private HikrobotExtern.cbExceptiondelegate pCallBackFunc;

        /// <summary>
        /// 相机信息实例
        /// </summary>
        private HikrobotCameraInfo? cameraInfo;

        /// <summary>
        /// 型号选项文件
        /// </summary>
        private readonly HikrobotModelOption modelOption;

        /// <summary>
        /// 是否退出采集线程
        /// </summary>
        private bool ExitThread = false;

        /// <summary>
        /// 主线程采集缓存区
        /// <para>Main thread capture buffer area.</para>
        /// </summary>
        private FrameData[] frames = new FrameData[cacheQuantity];
        /// <summary>
        /// 采集数据计数器
        /// </summary>
        private int captureOffset = 0;
        /// <summary>
        /// 事件回调计数器
        /// </summary>
        private int callbackOffset = 0;

        /// <summary>
        /// 锁定条件对象
        /// </summary>
        private object oLock = new object();

        /// <summary>
        /// 海康威视相机原型
        /// </summary>
        internal HikrobotExtern myCamera = new();

        /// <inheritdoc/>
        public override event GrabedDataEvent? GrabedData;

        /// <inheritdoc/>
        public override event ConnectionLostEvent? ConnectionLost;

        /// <inheritdoc/>
        protected override event ParamChangedEvent? InternalParamChanged;

        /// <summary>
        /// 海康威视相机实现
        /// </summary>
        /// <param name="cameraInfo">接口类-相机信息</param> 
        public HikrobotCamera(ICameraInfo cameraInfo) : base(cameraInfo)
        {
            // The as-cast yields null for any other ICameraInfo type, so cameraInfo can be null;
            // the null-conditional then passes a null sensor model to Resolve.
            this.cameraInfo = cameraInfo as HikrobotCameraInfo;
            // The binning helpers take their node names from this option object, which is chosen
            // once per instance from the sensor model.
            this.modelOption = HikrobotModelOption.Resolve(this.cameraInfo?.SensorModel);

            // The method group is wrapped in a delegate once, here; OpenCamera later registers
            // this same delegate instance with the SDK.
            pCallBackFunc = ExceptionEventHandler;
        }

        /// <summary>
        /// 采集卡数据获取线程
        /// </summary>
        private void FrameCaptureThread()
        {
            // The loop runs until a stop is requested and the SDK also reports no images left in
            // its buffer, so frames already queued at stop time are still moved into the ring.
            // Each pass waits on GetImageBuffer with a timeout of 1000. A timeout or any other
            // non-MV_OK result just loops again and rechecks the exit condition.
            while (!ExitThread || GetValidImageNum() != 0)
            {
                // Each call gets a fresh struct, which the SDK fills with the buffer description.
                HikrobotExtern.MV_FRAME_OUT stFrameOut = new();

                int result = myCamera.MV_CC_GetImageBuffer_NET(ref stFrameOut, 1000);

                if (result == HikrobotExtern.MV_OK)
                {
                    // The frame goes into the current ring slot as a new FrameData, replacing
                    // whatever that slot held before.
                    frames[captureOffset] = new FrameData() { FrameOut = stFrameOut };
                    // The index wraps after the last slot: with cacheQuantity 128, offset 127
                    // becomes 0 and the next frame lands in slot 0 again.
                    captureOffset = (captureOffset + 1) % cacheQuantity;

                    // Monitor.Pulse must be called while oLock is held. It wakes one thread
                    // waiting on oLock with Monitor.Wait, and a pulse with no waiter is lost. The
                    // frame is stored and the offset advanced before the pulse, so a woken thread
                    // sees the new slot.
                    lock (oLock)
                    {
                        Monitor.Pulse(oLock);
                    }
                }
            }
        }

        /// <summary>
        /// 图像垂直合并
        /// <para>Image vertical merge</para>
        /// </summary>
        /// <param name="binning">合并方式</param>
        private bool SetBinningVertical(EnumBinning binning)
        {
            // The factor is converted to the numeric 1, 2 or 4 the node takes. A device rejection
            // returns false, but an unmapped EnumBinning throws NotImplementedException from
            // CastBinning before any write.
            uint binningX = CastBinning(binning);
            return SetParamEnum(modelOption.VerticalBinningNodeName, binningX);
        }

        /// <summary>
        /// 获取垂直合并信息与列表
        /// <para>Gets Image vertical merge information and list</para>
        /// </summary>
        /// <param name="binning">合并方式</param>
        /// <param name="list">合并方式列表</param>
        private void GetBinningVertical(out EnumBinning binning, out List<EnumBinning> list)
        {
            uint currentValue;
            uint[] supportedList;
            // GetParamEnum throws when the node read fails, so this method throws too, including
            // when the model option names a node the camera lacks.
            GetParamEnum(modelOption.VerticalBinningNodeName, out currentValue, out supportedList);
            // An unmapped current value such as 3 falls back to One. The supported list drops
            // unmapped values, so it may not contain the reported current value.
            binning = CastBinning(currentValue) ?? EnumBinning.One;
            list = CastBinning(supportedList);
        }

        /// <summary>
        /// 图像水平合并
        /// <para>Image horizontal merge</para>
        /// </summary>
        /// <param name="binning">合并方式</param>
        private bool SetBinningHorizontal(EnumBinning binning)
        {
            // This mirrors SetBinningVertical but uses the horizontal node name from the model
            // option.
            uint mode = CastBinning(binning);
            return SetParamEnum(modelOption.HorizontalBinningNodeName, mode);
        }

        /// <summary>
        /// 获取水平合并信息与列表
        /// <para>Gets image horizontal merge information and list</para>
        /// </summary>
        /// <param name="binning">合并方式</param>
        /// <param name="list">合并方式列表</param>
        private void GetBinningHorizontal(out EnumBinning binning, out List<EnumBinning> list)
        {
            uint currentValue;
            uint[] supportedList;
            // This follows the same read path as GetBinningVertical with the horizontal node name.
            // Read failures throw, and unmapped values fall back or are dropped the same way.
            GetParamEnum(modelOption.HorizontalBinningNodeName, out currentValue, out supportedList);
            binning = CastBinning(currentValue) ?? EnumBinning.One;
            list = CastBinning(supportedList);
        }

        /// <summary>
        /// 异常回调函数
        /// <para>Abnormal callback function</para>
        /// </summary>
        /// <param name="msgType">异常码</param> 
        /// <param name="pUser">自定义数据对象实例指针</param> 
        private void ExceptionEventHandler(uint msgType, IntPtr pUser)
        {
            // msgType and pUser are not inspected, so every exception message the SDK sends is
            // reported to subscribers as ConnectionLost.
            ConnectionLost?.Invoke();
        }

        /// <summary>
        /// Get Boolean param
        /// <para>获取Bool型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">当前值</param>
        public void GetParamBoolean(string nodeName, out bool value)
        {
            // value is preset because it is passed by ref. On failure the method throws with the
            // node name in the message and does not return the preset.
            value = false;
            int result = myCamera.MV_CC_GetBoolValue_NET(nodeName, ref value);
            if (result != Errors.MV_OK) throw new Exception("获取" + nodeName + "值失败");
        }

        /// <summary>
        /// Determine if a node is available
        /// <para>判断节点是否可用</para>
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        public bool GetNodeIsAvailable(string nodeName)
        {
            // The value starts at AM_NI, so a call that leaves it untouched counts as unavailable,
            // and the SDK result code is ignored. Only AM_RW returns true, so a read-only node is
            // treated as unavailable as well.
            HikrobotExtern.MV_XML_AccessMode access = HikrobotExtern.MV_XML_AccessMode.AM_NI;
            myCamera.MV_XML_GetNodeAccessMode_NET(nodeName, ref access);
            return access == HikrobotExtern.MV_XML_AccessMode.AM_RW;
        }

        /// <summary>
        /// Get Enumeration param
        /// <para>获取Enum型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">当前值</param>
        /// <param name="list">支持的列表</param>
        public void GetParamEnum(string nodeName, out uint value, out uint[] list)
        {
            HikrobotExtern.MVCC_ENUMVALUE nEnumValue = new();
            int result = myCamera.MV_CC_GetEnumValue_NET(nodeName, ref nEnumValue);
            if (result != Errors.MV_OK) throw new Exception("获取" + nodeName + "值失败");
            value = nEnumValue.nCurValue;
            // Only the first nSupportedNum entries of the fixed-size nSupportValue array are
            // meaningful. Copying exactly that many gives a list of the real length, and the list
            // is empty when the count is 0.
            list = new uint[nEnumValue.nSupportedNum];
            Array.Copy(nEnumValue.nSupportValue, 0, list, 0, nEnumValue.nSupportedNum);
        }

        /// <summary>
        /// Get Float type param
        /// <para>获取Float型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">当前值</param>
        /// <param name="max">最大值</param>
        /// <param name="min">最小值</param>
        public void GetParamFloat(string nodeName, out float value, out float max, out float min)
        {
            HikrobotExtern.MVCC_FLOATVALUE param = new();
            int result = myCamera.MV_CC_GetFloatValue_NET(nodeName, ref param);
            // Unlike the other getters, this one does not throw. On failure all three outputs are
            // 0, so callers such as GetExposureTime and GetGain receive a 0..0 range with current
            // 0.
            if (result == HikrobotExtern.MV_OK)
            {
                min = param.fMin;
                max = param.fMax;
                value = param.fCurValue;
            }
            else
            {
                min = 0;
                max = 0;
                value = 0;
            }
        }

        /// <summary>
        /// Get Integer param
        /// <para>获取Integer型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">当前值</param>
        /// <param name="max">最大值</param>
        /// <param name="min">最小值</param>
        /// <param name="inc">步长</param>
        public void GetParamInteger(string nodeName, out uint value, out uint max, out uint min, out uint inc)
        {
            HikrobotExtern.MVCC_INTVALUE param = new();
            int result = myCamera.MV_CC_GetIntValue_NET(nodeName, ref param);
            // This throws on failure. nInc is the node's step, and the five-argument
            // SetParamInteger overload rounds values down to it.
            if (result != HikrobotExtern.MV_OK) throw new Exception("获取" + nodeName + "值失败");
            min = param.nMin;
            max = param.nMax;
            inc = param.nInc;
            value = param.nCurValue;
        }

        /// <summary>
        /// Get a Str type param
        /// <para> 获取String型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">当前值</param>
        public void GetParamString(string nodeName, out string value)
        {
            HikrobotExtern.MVCC_STRINGVALUE param = new();
            int result = myCamera.MV_CC_GetStringValue_NET(nodeName, ref param);
            // Like the bool, enum and integer getters, this throws on a failed read instead of
            // returning an empty string.
            if (result != Errors.MV_OK) throw new Exception("获取" + nodeName + "值失败");
            value = param.chCurValue;
        }

        /// <summary>
        /// Setting Bool type
        /// <para>设置Bool型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">设置值</param> 
        public bool SetParamBoolean(string nodeName, bool value)
        {
            // The setters return false on failure instead of throwing. Range checks happen only in
            // the clamping overloads.
            int result = myCamera.MV_CC_SetBoolValue_NET(nodeName, value);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// Setting Enum type
        /// <para>设置Enum型参数</para> 
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">设置值</param>
        public bool SetParamEnum(string nodeName, uint value)
        {
            // The raw numeric entry value is written; the Cast* helpers supply the numbers each
            // node expects.
            int result = myCamera.MV_CC_SetEnumValue_NET(nodeName, value);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// Setting Float type
        /// <para>设置Float型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">设置值</param> 
        /// <param name="max">最大值</param>
        /// <param name="min">最小值</param>
        public bool SetParamFloat(string nodeName, float value, float max, float min)
        {
            // The value is clamped before writing: 50 with max 40 becomes 40, and -5 with min 0
            // becomes 0. The max test runs first, so if min exceeded max, values above max would
            // still get max.
            value = value > max ? max : value < min ? min : value;
            int result = myCamera.MV_CC_SetFloatValue_NET(nodeName, value);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// Setting Float type
        /// <para>设置Float型参数</para>
        /// </summary> 
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">设置值</param>
        public bool SetParamFloat(string nodeName, float value)
        {
            // The value is passed unclamped, so range checking is left to the device and a
            // rejection comes back as false.
            int result = myCamera.MV_CC_SetFloatValue_NET(nodeName, value);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// Setting Integer type
        /// <para>设置Integer型参数</para> 
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">当前值</param>
        /// <param name="max">最大值</param>
        /// <param name="min">最小值</param>
        /// <param name="inc">步长</param>
        public bool SetParamInteger(string nodeName, uint value, uint max, uint min, uint inc)
        {
            // The value is rounded down to a multiple of inc before clamping: 1000 with inc 16
            // leaves remainder 8 and becomes 992. inc must be non-zero because of the modulo. The
            // clamp runs after rounding, so min or max are used as given even when they are not
            // multiples of inc.
            value = value % inc == 0 ? value : value - (value % inc);
            value = value > max ? max : value < min ? min : value;
            int result = myCamera.MV_CC_SetIntValue_NET(nodeName, value);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// Setting Integer type
        /// <para>设置Integer型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param> 
        /// <param name="value">当前值</param>
        public bool SetParamInteger(string nodeName, uint value)
        {
            // This writes the value with no rounding or clamping; OpenCamera calls the SDK
            // directly for the same kind of writes.
            int result = myCamera.MV_CC_SetIntValue_NET(nodeName, value);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// Setting a Str type
        /// <para>设置String型参数</para>
        /// </summary>
        /// <param name="nodeName">参数节点名称</param>
        /// <param name="value">当前值</param>
        public bool SetParamString(string nodeName, string value)
        {
            int result = myCamera.MV_CC_SetStringValue_NET(nodeName, value);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// Setting software Trigger
        /// <para>设置软触发</para>
        /// </summary>
        private bool SetSoftwareTrigger()
        {
            // This executes the software trigger command. It pairs with
            // SetTriggerMode(EnumTriggerMode.Soft), which sets TriggerSource to 7.
            int nRet = myCamera.MV_CC_TriggerSoftwareExecute_NET();
            return nRet == Errors.MV_OK;
        }

        /// <summary>
        /// Setting image node
        /// <para>设置图像节点缓存数量</para>
        /// </summary> 
        /// <param name="num">图像节点数量</param>
        private bool SetImageNodeNum(uint num)
        {
            // This sets how many image buffers the SDK keeps for this handle. OpenCamera passes
            // 127, one fewer than the 128 ring slots in frames.
            int result = myCamera.MV_CC_SetImageNodeNum_NET(num);
            return result == Errors.MV_OK;
        }

        /// <summary>
        /// This executes a command node by name, such as UserSetLoad or UserSetSave, and returns
        /// true only for MV_OK.
        /// </summary>
        private bool SetCommandValue(string nodeName)
        {
            return myCamera.MV_CC_SetCommandValue_NET(nodeName) == Errors.MV_OK;
        }

        /// <summary>
        /// This maps a device binning factor to EnumBinning. Any value other than 1, 2 or 4 gives
        /// null, so callers can pick a fallback or drop the entry.
        /// </summary>
        private EnumBinning? CastBinning(uint binning)
        {
            switch (binning)
            {
                case 1:
                    return EnumBinning.One;
                case 2:
                    return EnumBinning.Two;
                case 4:
                    return EnumBinning.Four;
                default:
                    return null;
            }
        }

        /// <summary>
        /// In this mapping, device BinningMode entry 0 is Sum and entry 1 is Average; any other
        /// entry gives null.
        /// </summary>
        private EnumBinningMode? CastBinningMode(uint mode)
        {
            switch (mode)
            {
                case 0:
                    return EnumBinningMode.Sum;
                case 1:
                    return EnumBinningMode.Average;
                default:
                    return null;
            }
        }

        /// <summary>
        /// This reverses the mapping above and returns null for enum values other than Sum and
        /// Average; SetBinningMode turns that null into 0.
        /// </summary>
        private uint? CastBinningMode(EnumBinningMode mode)
        {
            switch (mode)
            {
                case EnumBinningMode.Sum:
                    return 0;
                case EnumBinningMode.Average:
                    return 1;
                default:
                    return null;
            }
        }

        /// <summary>
        /// This filters a supported-value array down to the factors that map, keeping device order:
        /// {1, 2, 3, 4} becomes One, Two, Four.
        /// </summary>
        private List<EnumBinning> CastBinning(uint[] binnings)
        {
            List<EnumBinning> list = new();
            for (int i = 0; i < binnings.Length; i++)
            {
                EnumBinning? value = CastBinning(binnings[i]);
                if (value.HasValue)
                {
                    list.Add(value.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// This throws NotImplementedException for anything other than One, Two or Four, so the
        /// binning setters throw rather than return false for such input.
        /// </summary>
        private uint CastBinning(EnumBinning binning)
        {
            switch (binning)
            {
                case EnumBinning.One:
                    return 1;
                case EnumBinning.Two:
                    return 2;
                case EnumBinning.Four:
                    return 4;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only three EnumPixelFormat values have a device code. Any other value throws, and
        /// SetPixelFormat lets that exception propagate.
        /// </summary>
        private uint CastPixelFormat(EnumPixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case EnumPixelFormat.Bit8:
                    return 0x01080001;
                case EnumPixelFormat.Bit10:
                    return 0x01100003;
                case EnumPixelFormat.Bit12:
                    return 0x01100005;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Two codes are listed explicitly but map to null like any unknown code. GetPixelFormat
        /// therefore reports Bit8 for them and leaves them out of the supported list.
        /// </summary>
        private EnumPixelFormat? CastPixelFormat(uint pixelFormat)
        {
            switch (pixelFormat)
            {
                case 0x01080001:
                    return EnumPixelFormat.Bit8;
                case 0x01100003:
                    return EnumPixelFormat.Bit10;
                case 0x010C0004:
                    return null;
                case 0x01100005:
                    return EnumPixelFormat.Bit12;
                case 0x010C0006:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// This uses the same filtering as the binning list: unmapped formats are dropped and
        /// device order is kept.
        /// </summary>
        private List<EnumPixelFormat> CastPixelFormat(uint[] pixelFormats)
        {
            List<EnumPixelFormat> list = new();
            for (int i = 0; i < pixelFormats.Length; i++)
            {
                EnumPixelFormat? value = CastPixelFormat(pixelFormats[i]);
                if (value.HasValue)
                {
                    list.Add(value.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Entries 0 to 3 map to Default and UserSet1 to UserSet3. Higher entries give null and are
        /// dropped from lists.
        /// </summary>
        private EnumUserSet? CastUserSet(uint userSet)
        {
            switch (userSet)
            {
                case 0:
                    return EnumUserSet.Default;
                case 1:
                    return EnumUserSet.UserSet1;
                case 2:
                    return EnumUserSet.UserSet2;
                case 3:
                    return EnumUserSet.UserSet3;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unmapped user-set entries are skipped, so the returned list can be shorter than the
        /// device's supported array.
        /// </summary>
        private List<EnumUserSet> CastUserSet(uint[] userSet)
        {
            List<EnumUserSet> list = new();
            for (int i = 0; i < userSet.Length; i++)
            {
                EnumUserSet? value = CastUserSet(userSet[i]);
                if (value.HasValue)
                {
                    list.Add(value.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// This is the inverse mapping and throws for enum values it does not list.
        /// </summary>
        private uint CastUserSet(EnumUserSet userSet)
        {
            switch (userSet)
            {
                case EnumUserSet.Default:
                    return 0;
                case EnumUserSet.UserSet1:
                    return 1;
                case EnumUserSet.UserSet2:
                    return 2;
                case EnumUserSet.UserSet3:
                    return 3;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// In this mapping ExposureAuto entries are 0 Off, 1 Once and 2 Continuous; any other enum
        /// value throws.
        /// </summary>
        private uint CastExposureAuto(EnumExposureMode exposureAuto)
        {
            switch (exposureAuto)
            {
                case EnumExposureMode.Off:
                    return 0;
                case EnumExposureMode.Once:
                    return 1;
                case EnumExposureMode.Continuous:
                    return 2;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Device entries other than 0, 1 and 2 give null, which GetExposureMode turns into Off.
        /// </summary>
        private EnumExposureMode? CastExposureAuto(uint exposureAuto)
        {
            switch (exposureAuto)
            {
                case 0:
                    return EnumExposureMode.Off;
                case 1:
                    return EnumExposureMode.Once;
                case 2:
                    return EnumExposureMode.Continuous;
                default:
                    return null;
            }
        }

        /// <summary>
        /// This filters the supported ExposureAuto entries in device order and skips any without a
        /// mapping.
        /// </summary>
        private List<EnumExposureMode> CastExposureAuto(uint[] exposureAutos)
        {
            List<EnumExposureMode> list = new();
            for (int i = 0; i < exposureAutos.Length; i++)
            {
                EnumExposureMode? value = CastExposureAuto(exposureAutos[i]);
                if (value.HasValue)
                {
                    list.Add(value.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// TriggerSource entries 0, 2 and 7 map to Rising, Fall and Soft; every other source the
        /// device reports gives null.
        /// </summary>
        private EnumTriggerMode? CastTriggerSource(uint source)
        {
            switch (source)
            {
                case 0:
                    return EnumTriggerMode.Rising;
                case 2:
                    return EnumTriggerMode.Fall;
                case 7:
                    return EnumTriggerMode.Soft;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Off is inserted at the front because it is not a TriggerSource value; it corresponds to
        /// TriggerMode 0. For supported sources {0, 1, 7} the result is Off, Rising, Soft.
        /// </summary>
        private List<EnumTriggerMode> CastTriggerSource(uint[] sources)
        {
            List<EnumTriggerMode> list = new();
            for (int i = 0; i < sources.Length; i++)
            {
                EnumTriggerMode? value = CastTriggerSource(sources[i]);
                if (value.HasValue)
                {
                    list.Add(value.Value);
                }
            }
            list.Insert(0, EnumTriggerMode.Off);
            return list;
        }

        /// <summary>
        /// Only Rising, Fall and Soft have a source number. Off and any other value throw, so
        /// callers must handle Off before calling this.
        /// </summary>
        private uint CastTriggerSource(EnumTriggerMode source)
        {
            switch (source)
            {
                case EnumTriggerMode.Rising:
                    return 0;
                case EnumTriggerMode.Fall:
                    return 2;
                case EnumTriggerMode.Soft:
                    return 7;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 将相机信息数据写入到相机芯片
        /// <para>Write camera information data to camera chip</para>
        /// </summary>
        /// <param name="deviceInfo">要写入信息</param>
        public bool WriteMemoryByCameraInfo(Structs.StructCameraInfo deviceInfo)
        {
            int res = 0;
            // The struct is serialized with StructHelper, and its byte length decides how much
            // device memory is written.
            byte[] data = Tools.StructHelper.ToBytes(deviceInfo);

            unsafe
            {
                // The array is pinned only for the native call, so the GC cannot move it while the
                // SDK reads from the pointer.
                fixed (byte* ptr = data)
                {
                    // This writes at byte offset 4 * 1024 * 1024, which is 4194304.
                    // ReadMemoryByCameraInfo reads from the same offset using the same struct
                    // size.
                    res = myCamera.MV_CC_WriteMemory_NET((IntPtr)ptr, 4 * 1024 * 1024, data.Length);
                }
            }
            // UserDataSave runs only after a write that returned 0, so a failed write is reported
            // without attempting the save. The method returns true only when the save also returns
            // MV_OK.
            if (res == 0) res = myCamera.MV_CC_SetCommandValue_NET("UserDataSave");
            return res == HikrobotExtern.MV_OK ? true : false;
        }

        /// <summary>
        /// 将相机定制信息数据写入到相机芯片
        /// </summary>
        /// <param name="waveLength">要写入信息</param>
        public bool WriteMemoryByWaveLength(Structs.StructCameraWaveLength waveLength)
        {
            int res = 0;

            byte[] info = new byte[Marshal.SizeOf(default(Structs.StructCameraInfo))];
            // The existing info block is read first so the combined write below rewrites it
            // unchanged. If that read fails, nothing is written and false is returned.
            if (ReadCameraInfoBytes(info) != HikrobotExtern.MV_OK) return false;
            byte[] data = Tools.StructHelper.ToBytes(waveLength);

            // The info bytes go at offset 0 and the wavelength bytes follow directly. With an info
            // struct of N bytes, the wavelength block lands at 4 MiB plus N, which is where
            // ReadMemoryByWaveLength reads it.
            byte[] writeData = new byte[info.Length + data.Length];
            info.CopyTo(writeData, 0);
            data.CopyTo(writeData, info.Length);

            unsafe
            {
                fixed (byte* ptr = writeData)
                {
                    res = myCamera.MV_CC_WriteMemory_NET((IntPtr)ptr, 4 * 1024 * 1024, writeData.Length);
                }
            }
            // As in WriteMemoryByCameraInfo, the save command follows only a successful write, and
            // both must succeed for true.
            if (res == 0) res = myCamera.MV_CC_SetCommandValue_NET("UserDataSave");
            return res == HikrobotExtern.MV_OK ? true : false;
        }

        /// <summary>
        /// 读取相机信息数据
        /// <para>Read current camera information data</para>
        /// </summary>
        public Structs.StructCameraInfo ReadMemoryByCameraInfo()
        {
            byte[] buffer = new byte[Marshal.SizeOf(default(Structs.StructCameraInfo))];
            // A failed read returns a default-constructed struct instead of throwing, so callers
            // cannot tell a failure from stored default data.
            if (ReadCameraInfoBytes(buffer) == HikrobotExtern.MV_OK) return Tools.StructHelper.ToStruct<Structs.StructCameraInfo>(buffer);
            else return new Structs.StructCameraInfo();
        }

        /// <summary>
        /// Reads the camera-info block at the 4 MiB offset of device memory into buffer and
        /// returns the SDK result.
        /// </summary>
        private unsafe int ReadCameraInfoBytes(byte[] buffer)
        {
            fixed (byte* ptr = buffer)
            {
                // The buffer's length sets how many bytes the SDK reads, and it stays pinned only
                // for this call.
                return myCamera.MV_CC_ReadMemory_NET((IntPtr)ptr, 4 * 1024 * 1024, buffer.Length);
            }
        }

        /// <summary>
        /// 读取相机定制信息数据
        /// </summary>
        public Structs.StructCameraWaveLength ReadMemoryByWaveLength()
        {
            // The wavelength block starts right after the info block, at 4 MiB plus the info
            // struct's marshalled size, matching the layout WriteMemoryByWaveLength writes.
            int offset = Marshal.SizeOf(default(Structs.StructCameraInfo));
            byte[] buffer = new byte[Marshal.SizeOf(default(Structs.StructCameraWaveLength))];

            unsafe
            {
                fixed (byte* ptr = buffer)
                {
                    int res = myCamera.MV_CC_ReadMemory_NET((IntPtr)ptr, 4 * 1024 * 1024 + offset, buffer.Length);
                    // A failed read returns a default struct, the same way ReadMemoryByCameraInfo
                    // does.
                    if (res == HikrobotExtern.MV_OK) return Tools.StructHelper.ToStruct<Structs.StructCameraWaveLength>(buffer);
                    else return new Structs.StructCameraWaveLength();
                }
            }
        }

        /// <summary>
        /// 获取采集缓存当前存储图像帧数
        /// </summary>
        private uint GetValidImageNum()
        {
            uint nCurImageNum = 0;
            // The SDK result code in flag is not checked. nCurImageNum starts at 0, so a call that
            // leaves it unchanged reads as an empty buffer, and FrameCaptureThread can then exit
            // once a stop has been requested.
            int flag = myCamera.MV_CC_GetValidImageNum_NET(ref nCurImageNum);
            return nCurImageNum;
        }

        /// <inheritdoc/> 
        public override void OpenCamera()
        {
            // Opening an already open camera returns at once without touching the device.
            if (IsOpen) return;
            base.CheckCameraInfo();
            // The native device descriptor is copied out of the memory at cameraInfo.IntPtr. That
            // copy, not the original memory, is what gets patched and passed to CreateDevice.
            HikrobotExtern.MV_CC_DEVICE_INFO device = (HikrobotExtern.MV_CC_DEVICE_INFO)Marshal.PtrToStructure(cameraInfo.IntPtr, typeof(HikrobotExtern.MV_CC_DEVICE_INFO));

            // This creates a handle only; the device is opened later by MV_CC_OpenDevice_NET,
            // after any IP change.
            int flag = myCamera.MV_CC_CreateDevice_NET(ref device);
            if (flag != Errors.MV_OK)
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.CreateDeviceFail));
            }

            // Only network-connected cameras go through the subnet check.
            if (cameraInfo.ConnectionMethod == EnumConnectionMethod.Network)
            {
                // The camera is left alone only if all of these hold: the first three octets of
                // its IP equal the host's, the last octets differ, and mask and gateway match.
                // Failing any one of them forces a new IP.
                if (!(((cameraInfo.GigE.SysIp & 0xFF000000) >> 24) == ((cameraInfo.GigE.Ip & 0xFF000000) >> 24) &&
                    ((cameraInfo.GigE.SysIp & 0x00FF0000) >> 16) == ((cameraInfo.GigE.Ip & 0x00FF0000) >> 16) &&
                    ((cameraInfo.GigE.SysIp & 0x0000FF00) >> 8) == ((cameraInfo.GigE.Ip & 0x0000FF00) >> 8) &&
                    ((cameraInfo.GigE.SysIp & 0x000000FF) != ((cameraInfo.GigE.Ip & 0x000000FF))) &&
                    cameraInfo.GigE.SysMask == cameraInfo.GigE.Mask &&
                    cameraInfo.GigE.SysGateway == cameraInfo.GigE.Gateway))
                {
                    // The new IP is the host's IP with the last octet moved by one. A host ending
                    // in 10 gives the camera 11, and a host ending in 254 or 255 gives 253 or 254.
                    uint newIp = (uint)(cameraInfo.GigE.SysIp + ((cameraInfo.GigE.SysIp & 0x000000FF) < 254 ? 1 : -1));

                    // The new address is applied together with the host's mask and gateway.
                    flag = myCamera.MV_GIGE_ForceIpEx_NET(newIp, cameraInfo.GigE.SysMask, cameraInfo.GigE.SysGateway);
                    if (flag != Errors.MV_OK)
                    {
                        throw new Exception(ResultErrorMessage(EnumResultErrorCode.SetPackageSizeFail));
                    }

                    // The existing handle was built from the old address, so it is destroyed and
                    // then recreated from a patched descriptor.
                    flag = myCamera.MV_CC_DestroyDevice_NET();

                    if (flag != Errors.MV_OK)
                    {
                        throw new Exception(ResultErrorMessage(EnumResultErrorCode.CreateDeviceFail));
                    }

                    // The GigE part of the descriptor is decoded and given the forced IP, mask and
                    // gateway. It is then marshalled through unmanaged memory back into the
                    // descriptor's byte array.
                    HikrobotExtern.MV_GIGE_DEVICE_INFO deviceInfo = (HikrobotExtern.MV_GIGE_DEVICE_INFO)HikrobotExtern.ByteToStruct(device.SpecialInfo.stGigEInfo, typeof(HikrobotExtern.MV_GIGE_DEVICE_INFO));
                    deviceInfo.nCurrentIp = newIp;
                    deviceInfo.nCurrentSubNetMask = cameraInfo.GigE.SysMask;
                    deviceInfo.nDefultGateWay = cameraInfo.GigE.SysGateway;
                    IntPtr ptrDeviceInfo = Marshal.AllocHGlobal(Marshal.SizeOf(deviceInfo));
                    Marshal.StructureToPtr(deviceInfo, ptrDeviceInfo, false);
                    // The byte array is sized to the whole SpecialInfo union rather than to the
                    // GigE struct, so the block has the length the native descriptor layout
                    // expects. Only the GigE struct's bytes are copied into it.
                    device.SpecialInfo.stGigEInfo = new byte[Marshal.SizeOf(device.SpecialInfo)];
                    Marshal.Copy(ptrDeviceInfo, device.SpecialInfo.stGigEInfo, 0, Marshal.SizeOf(deviceInfo));
                    Marshal.FreeHGlobal(ptrDeviceInfo);

                    flag = myCamera.MV_CC_CreateDevice_NET(ref device);
                    if (flag != Errors.MV_OK)
                    {
                        throw new Exception(ResultErrorMessage(EnumResultErrorCode.CreateDeviceFail));
                    }
                }
            }

            // If the open fails, the handle is destroyed before the exception is thrown.
            flag = myCamera.MV_CC_OpenDevice_NET();
            if (flag != Errors.MV_OK)
            {
                myCamera.MV_CC_DestroyDevice_NET();
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.CreateDeviceFail));
            }

            // The SDK gets 127 buffers, one fewer than the 128 slots in the frames ring.
            SetImageNodeNum(cacheQuantity-1);

            // Packet size is tuned only for GigE devices, and a result of 0 from the optimal-size
            // query is treated as failure.
            if (device.nTLayerType == HikrobotExtern.MV_GIGE_DEVICE)
            {
                int packageSize = myCamera.MV_CC_GetOptimalPacketSize_NET();
                if (packageSize == 0)
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.GetPackageSizeFail));
                }

                flag = myCamera.MV_CC_SetIntValue_NET("GevSCPSPacketSize", (uint)packageSize);
                if (flag != Errors.MV_OK)
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.SetPackageSizeFail));
                }
            }

            // These are startup defaults: frame-rate limiting on, and auto exposure and auto gain
            // set to entry 0, which CastExposureAuto maps to Off. Their results are ignored, so a
            // model lacking one of these nodes still opens.
            myCamera.MV_CC_SetBoolValue_NET("AcquisitionFrameRateEnable", true);
            myCamera.MV_CC_SetEnumValue_NET("ExposureAuto", Convert.ToUInt32(0));
            myCamera.MV_CC_SetEnumValue_NET("GainAuto", Convert.ToUInt32(0));

            // A positive fixed count from _inf forces vertical binning Four; otherwise it is One.
            // Horizontal binning is always reset to One, and both return values are ignored.
            EnumBinning binning = _inf.ToCameraWaveLengthByFixedCount() <= 0 ? EnumBinning.One : EnumBinning.Four;
            SetBinningHorizontal(EnumBinning.One);
            SetBinningVertical(binning);

            // This sets full-width readout: OffsetX goes to 0 first, then Width is set to the nMax
            // of the WidthMax node.
            myCamera.MV_CC_SetIntValue_NET("OffsetX", 0);
            HikrobotExtern.MVCC_INTVALUE width = new();
            myCamera.MV_CC_GetIntValue_NET("WidthMax", ref width);
            myCamera.MV_CC_SetIntValue_NET("Width", width.nMax);

            HikrobotExtern.MVCC_INTVALUE imax = new();
            myCamera.MV_CC_GetIntValue_NET("HeightMax", ref imax);
            uint offsetY = 0;
            // By default the ROI starts at offset 0 with the current value of the HeightMax node
            // as its height.
            uint height = imax.nCurValue;

            // Band data for binning 1 serves only as the presence test. The start row and height
            // are then looked up from _inf for the binning chosen above.
            if (_inf?.ToCameraWaveLengthByBandNumber(1) > 0)
            {
                offsetY += (uint)_inf.ToCameraWaveLengthByBandStart((int)binning);
                height = (uint)_inf.ToCameraWaveLengthByBandNumber((int)binning);
            }

            // OffsetY is zeroed before Height is written so an earlier offset cannot push offset
            // plus height past the sensor limit and make the height write fail. The real offset is
            // applied afterwards.
            myCamera.MV_CC_SetIntValue_NET("OffsetY", 0);
            myCamera.MV_CC_SetIntValue_NET("Height", height);
            myCamera.MV_CC_SetIntValue_NET("OffsetY", offsetY);

            // pCallBackFunc is a field of this instance so the delegate passed to native code stays
            // referenced and is not collected while the device can still raise exceptions.
            myCamera.MV_CC_RegisterExceptionCallBack_NET(pCallBackFunc, IntPtr.Zero);

            if (flag != Errors.MV_OK)
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.CreateDeviceFail));
            }

            // The base state is marked open only after all device setup above has run.
            base.OpenCamera();
        }

        /// <inheritdoc/> 
        public override void CloseCamera()
        {
            if (!IsOpen) return;
            // Closing does nothing when not open. An active grab is stopped first, so both threads
            // are joined before the handle is closed.
            if (IsGrab) StopGrab();
            int res = myCamera.MV_CC_CloseDevice_NET();
            // Close and destroy each throw on failure, and either throw skips base.CloseCamera, so
            // IsOpen keeps its previous value.
            if (res != HikrobotExtern.MV_OK) throw new Exception(ResultErrorMessage(EnumResultErrorCode.CloseDeviceFail));
            res = myCamera.MV_CC_DestroyDevice_NET();
            if (res != HikrobotExtern.MV_OK) throw new Exception(ResultErrorMessage(EnumResultErrorCode.CloseDeviceFail));
            GC.Collect();
            base.CloseCamera();
        }

        /// <inheritdoc/> 
        public override void StartGrab()
        {
            // Both ring indices, the frame array and the SDK image buffer are reset after the
            // open or grabbing check. Calling this while already grabbing leaves that state alone.
            if (!IsOpen || IsGrab) return;
            captureOffset = callbackOffset = 0;
            // A new array drops references to frames from an earlier session. The SDK's queued
            // images are cleared as well, so the capture thread starts from an empty buffer.
            frames = new FrameData[cacheQuantity];
            ExitThread = false;
            myCamera.MV_CC_ClearImageBuffer_NET();
            // Wavelength data is loaded through GetWavelength only when a fixed count is
            // configured, and this happens before either thread starts.
            if (_inf?.ToCameraWaveLengthByFixedCount() > 0) GetWavelength();
            // Both threads run at highest priority and are started before the SDK begins grabbing,
            // with the callback thread started first.
            CallbackThread = new(FrameCallbackThread)
            {
                Priority = ThreadPriority.Highest,
            };
            CallbackThread.Start();
            CaptureThread = new Thread(new ThreadStart(FrameCaptureThread)) { Priority = ThreadPriority.Highest, };
            CaptureThread.Start();
            int res = myCamera.MV_CC_StartGrabbing_NET();
            if (res != HikrobotExtern.MV_OK)
            {
                // If grabbing cannot start, ExitThread lets FrameCaptureThread leave once the SDK
                // reports no buffered images. base.StartGrab is skipped, so IsGrab stays false.
                ExitThread = true;
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.StartGrabbingFail));
            }
            base.StartGrab();
        }

        /// <inheritdoc/> 
        public override void StopGrab()
        {
            if (!IsOpen || !IsGrab) return;
            // Both threads are joined before the SDK stops grabbing. While GetValidImageNum is
            // non-zero, the capture loop keeps moving buffered frames into the ring.
            ExitThread = true;
            CallbackThread.Join();
            CaptureThread.Join();
            int res = myCamera.MV_CC_StopGrabbing_NET();
            // base.StopGrab is called only after the SDK stop succeeds; a failure throws with the
            // threads already ended.
            if (res != HikrobotExtern.MV_OK) throw new Exception(ResultErrorMessage(EnumResultErrorCode.StopGrabbingFail));
            base.StopGrab();
        }

        /// <summary>
        /// 获取采集帧速
        /// </summary>
        /// <returns>采集帧速(帧/秒)</returns>
        public override Cameras.Parms.AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            // ResultingFrameRate is read while the frame-rate limit is off. The limit is switched
            // back on before the configured AcquisitionFrameRate and its minimum are read.
            myCamera.MV_CC_SetBoolValue_NET("AcquisitionFrameRateEnable", false);
            GetParamFloat("ResultingFrameRate", out var value, out _, out _);

            myCamera.MV_CC_SetBoolValue_NET("AcquisitionFrameRateEnable", true);
            GetParamFloat("AcquisitionFrameRate", out var value1, out _, out var min);
            // The reported current rate is the lower of the two: a configured 500 with a resulting
            // 300 gives 300. The resulting rate goes first and the configured node's min second.
            value1 = Math.Min(value1, value);

            return new Cameras.Parms.AcquisitionFrameRate(value, min, value1);
        }

        /// <summary>
        /// 设置采集帧速
        /// </summary>
        /// <param name="frameRate">采集帧速(帧/秒)</param> 
        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            // No clamping is done here, and only AcquisitionFrameRate is reported as changed.
            bool b = SetParamFloat("AcquisitionFrameRate", frameRate);
            if (b)
                InternalParamChanged?.Invoke(EnumParamType.AcquisitionFrameRate);
            return b;
        }

        /// <summary>
        /// 获取曝光时间
        /// </summary>
        public override Cameras.Parms.ExposureTime GetExposureTime()
        {
            GetParamFloat("ExposureTime", out var value, out var max, out var min);
            return new(max, min, value);
        }

        /// <summary>
        /// 设置曝光时间
        /// </summary>
        /// <param name="exposureTime">曝光时间</param> 
        public override bool SetExposureTime(float exposureTime)
        {
            // A new exposure also reports AcquisitionFrameRate as changed, so listeners refresh
            // the frame-rate range along with the exposure.
            bool b = SetParamFloat("ExposureTime", exposureTime);
            if (b)
            {
                InternalParamChanged?.Invoke(EnumParamType.ExposureTime, EnumParamType.AcquisitionFrameRate);
            }
            return b;
        }

        /// <summary>
        /// 获取列合并信息
        /// </summary>
        public override Cameras.Parms.SampleBinning GetSampleBinning()
        {
            // Sample binning is read from the horizontal binning node.
            GetBinningHorizontal(out var current, out var list);
            return new(list, current);
        }

        /// <summary>
        /// 获取带合并信息
        /// </summary>
        public override Cameras.Parms.BandBinning GetBandBinning()
        {
            // With a fixed band count, band binning is reported as Four only, matching the
            // vertical binning OpenCamera applies in that case.
            if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
            {
                return new(new(){ EnumBinning.Four}, EnumBinning.Four);
            }

            GetBinningVertical(out var current, out var list);
            return new(list, current);
        }

        /// <summary>
        /// 获取图像数据格式
        /// </summary>
        public override Cameras.Parms.PixelFormat GetPixelFormat()
        {
            // An unrecognised current format reports Bit8, and the supported list keeps only the
            // three mapped formats.
            this.GetParamEnum("PixelFormat", out var currentValue, out var supportedValues);
            var current = CastPixelFormat(currentValue) ?? EnumPixelFormat.Bit8;
            var list = CastPixelFormat(supportedValues);
            return new(list, current);
        }
        
        /// <summary>
        /// 设置图像数据格式
        /// </summary>
        /// <param name="pixelFormat">数据格式</param>
        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            // CastPixelFormat throws for unsupported enum values, so this call throws rather than
            // returning false.
            bool b = SetParamEnum("PixelFormat", CastPixelFormat(pixelFormat));
            if (b)
                InternalParamChanged?.Invoke(EnumParamType.PixelFormat, EnumParamType.AcquisitionFrameRate);
            return b;
        }

        /// <summary>
        /// 获取Sample数量参数 
        /// </summary>
        public override Cameras.Parms.Samples GetSamples()
        {
            // Samples come from the Width node: its step, max, min and current value, in that
            // order.
            GetParamInteger("Width", out var value, out var max, out var min, out var inc);
            return new(inc, max, min, value);
        }

        /// <summary>
        /// 获取条带相机Band数量参数 
        /// </summary>
        public override Cameras.Parms.Bands GetBands()
        {
            if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
            {
                // With a fixed band count, every field collapses to that count: 8 gives step, max,
                // min and value all equal to 8.
                uint bands = (uint)_inf.ToCameraWaveLengthByFixedCount();
                return new(bands, bands, bands, bands);
            }

            // The current vertical binning decides which band length from _inf replaces the Height
            // max, so the max follows the binning.
            GetBinningVertical(out var current, out var list);
            GetParamInteger("Height", out var value, out var max, out var min, out var inc);
            if (_inf?.ToCameraWaveLengthByBandNumber(1) > 0)
            {
                max = (uint)_inf.ToCameraWaveLengthByBandNumber((int)current);
            }
            return new(inc, max, min, value);
        }

        /// <summary>
        /// 获取外触发模式参数
        /// </summary>
        public override Cameras.Parms.TriggerMode GetTriggerMode()
        {
            // TriggerMode 0 means Off whatever the source is. Otherwise the source is mapped,
            // falling back to Rising for unmapped sources such as 1.
            GetParamEnum("TriggerMode", out var mode1, out _);
            GetParamEnum("TriggerSource", out var mode2, out var sources);
            EnumTriggerMode current = mode1 == 0 ? EnumTriggerMode.Off : CastTriggerSource(mode2) ?? EnumTriggerMode.Rising;
            List<EnumTriggerMode> supperted = CastTriggerSource(sources);
            return new(supperted, current);
        }

        /// <summary>
        /// 设置触发方式参数
        /// </summary>
        /// <param name="triggerMode">触发方式</param>
        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            bool b;
            // 关闭外触发   
            if (triggerMode == EnumTriggerMode.Off)
            {
                b = SetParamEnum("TriggerMode", 0);
            }

            // 打开外触发，并设置外触发源 
            else
            {
                // TriggerMode 1 is written before the source, and the source is written only if
                // that succeeded. AllParam is raised on success.
                b = SetParamEnum("TriggerMode", 1);
                uint mode = CastTriggerSource(triggerMode);
                if (b)
                    b = SetParamEnum("TriggerSource", mode);
            }
            if (b)
                InternalParamChanged?.Invoke(EnumParamType.AllParam);
            return b;
        }

        /// <summary>
        /// 获取触发模式参数
        /// </summary>
        public override Cameras.Parms.TriggerActivation GetTriggerActivation()
        {
            // The default is Both. When TriggerSource is 7, which CastTriggerSource maps to Soft,
            // the activation node is not read at all.
            EnumTriggerActivation current = EnumTriggerActivation.Both;
            GetParamEnum("TriggerSource", out var mode, out var _);
            if (mode != 7)
            {
                GetParamEnum("TriggerActivation", out var mode1, out var list1);
                // Activation entries 0 to 4 map in order to DownToUp, UpToDown, HighToLow,
                // LowToHigh and Both; anything else reports Both.
                switch (mode1)
                {
                    case 0:
                        current = EnumTriggerActivation.DownToUp;
                        break;
                    case 1:
                        current = EnumTriggerActivation.UpToDown;
                        break;
                    case 2:
                        current = EnumTriggerActivation.HighToLow;
                        break;
                    case 3:
                        current = EnumTriggerActivation.LowToHigh;
                        break;
                    case 4:
                        current = EnumTriggerActivation.Both;
                        break;
                    default:
                        current = EnumTriggerActivation.Both;
                        break;
                }
            }
            // The supported list is fixed at all five values rather than read from the device.
            return new(new() { EnumTriggerActivation.DownToUp, EnumTriggerActivation.UpToDown, EnumTriggerActivation.HighToLow, EnumTriggerActivation.LowToHigh, EnumTriggerActivation.Both }, current);
        }

        /// <summary>
        /// 设置触发方向参数
        /// </summary>
        /// <param name="triggerActivation">触发方式</param>
        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            // This uses the same 0 to 4 mapping as GetTriggerActivation; an enum value not listed
            // keeps mode 0.
            uint mode = 0;
            switch (triggerActivation)
            {
                case EnumTriggerActivation.DownToUp:
                    mode = 0;
                    break;
                case EnumTriggerActivation.UpToDown:
                    mode = 1;
                    break;
                case EnumTriggerActivation.HighToLow:
                    mode = 2;
                    break;
                case EnumTriggerActivation.LowToHigh:
                    mode = 3;
                    break;
                case EnumTriggerActivation.Both:
                    mode = 4;
                    break;
            }
            GetParamEnum("TriggerSource", out var mode1, out var list);
            bool flag = true;
            // With source 7 the write is skipped, and the call still reports success and raises
            // the change event.
            if (mode1 != 7)
                flag = SetParamEnum("TriggerActivation", mode);
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.TriggerActivation);
            return flag;
        }
         
        /// <summary>
        /// 获取Band ROI参数
        /// </summary>
        public override Cameras.Parms.BandROI GetBandROI()
        {
            // The four reads below supply one zone, and each throws on failure.
            GetBinningVertical(out var binning, out _);
            GetParamInteger("Height", out var height, out var _, out var heightMin, out var heightInc);
            GetParamInteger("OffsetY", out var offsetY, out var _, out var offsetMin, out var inc);
            GetParamInteger("HeightMax", out var heightMax, out _, out _, out _);

            if (_inf?.ToCameraWaveLengthByBandNumber(1) > 0)
            {
                // With band data, offsets become relative to the band start. offsetY 100 with band
                // start 40 gives 60; offsetY 30 with band start 40 wraps around, and Math.Min
                // keeps it at 30.
                heightMax = (uint)_inf.ToCameraWaveLengthByBandNumber((int)binning);
                // When band data is present, the offset is shown relative to the calibrated band
                // start. The offset is uint, so Math.Max with 0 cannot catch an underflow. Math.Min
                // with the original offset keeps a wrapped subtraction from exceeding it.
                offsetY = Math.Min(offsetY, Math.Max(offsetY - (uint)_inf.ToCameraWaveLengthByBandStart((int)binning), 0U));
            }

            // The offset range is what remains after the minimum height: heightMax 1024 and
            // heightMin 4 give offsetMax 1020. With band data, heightMax is the band length for
            // the current binning.
            uint offsetMax = heightMax - heightMin;
            // This builds a single zone with index 0, flagged true when the current height differs
            // from heightMax. Each range is passed as max, min, step and current, cast to int.
            List<Cameras.Parms.BandZone> zones = new()
            {
                new(0, height != heightMax, new((int)offsetMax, (int)offsetMin, (int)inc, (int)offsetY),new((int)heightMax,(int)heightMin,(int)heightInc,(int)height))
            };
           
            return new(zones);
        }
    
        /// <summary>
        /// 获取增益参数
        /// </summary>
        public override Cameras.Parms.Gain GetGain()
        {
            GetParamFloat("Gain", out var current, out var max, out var min);
            return new(max, min, current);
        }

        /// <summary>
        /// 设置增益参数
        /// </summary>
        /// <param name="gain">增益值</param>
        public override bool SetGain(float gain)
        {
            // Gain is clamped to the device range just read: with range 0..20, 25 becomes 20 and
            // -1 becomes 0. If that read failed, the range is 0..0.
            GetParamFloat("Gain", out _, out var max, out var min);
            gain = Math.Max(min, Math.Min(max, gain));
            bool flag = SetParamFloat("Gain", gain);
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.Gain);
            return flag;
        }

        /// <summary>
        /// 获取自动曝光模式
        /// </summary>
        public override Cameras.Parms.ExposureMode GetExposureMode()
        {
            // Unmapped current values report Off, and unmapped supported entries are dropped.
            GetParamEnum("ExposureAuto", out var currentValue, out var supportedValues);
            var current = CastExposureAuto(currentValue) ?? EnumExposureMode.Off;
            var list = CastExposureAuto(supportedValues);
            return new(list, current);
        }

        /// <summary>
        /// 设置自动曝光模式
        /// </summary>
        /// <param name="exposureMode">曝光模式</param>
        public override bool SetExposureMode(EnumExposureMode exposureMode)
        {
            bool flag = SetParamEnum("ExposureAuto", CastExposureAuto(exposureMode));
            if (flag && exposureMode != EnumExposureMode.Off)
            {
                // Auto modes also get fixed limits of 100 and 500000 on the exposure-limit nodes.
                // The results of those writes are ignored and do not affect the return value.
                SetParamInteger("AutoExposureTimeLowerLimit", 100);
                SetParamInteger("AutoExposureTimeUpperLimit", 500000);
            }
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.ExposureMode);
            return flag;
        }

        /// <summary>
        /// 获取Sample方向
        /// </summary>
        public override Cameras.Parms.SampleDirection GetSampleDirection()
        {
            // ReverseX true is reported as BottomToTop, and the list always offers both
            // directions.
            GetParamBoolean("ReverseX", out var value);
            EnumDirection value2 = value ? EnumDirection.BottomToTop : EnumDirection.TopToBottom;
            return new(new()
            {
                EnumDirection.TopToBottom,
                EnumDirection.BottomToTop
            }, value2);
        }

        /// <summary>
        /// 设置Sample方向
        /// </summary>
        /// <param name="direction">方向</param>
        public override bool SetSampleDirection(EnumDirection direction)
        {
            // BottomToTop sets ReverseX true, and any other direction sets it false.
            bool value = direction == EnumDirection.BottomToTop;
            bool flag = SetParamBoolean("ReverseX", value);
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.SampleDirection);
            return flag;
        }

        /// <summary>
        /// 获取Band方向
        /// </summary>
        public override Cameras.Parms.BandDirection GetBandDirection()
        {
            // Band direction uses ReverseY in the same way that sample direction uses ReverseX.
            GetParamBoolean("ReverseY", out var value);
            EnumDirection value2 = value ? EnumDirection.BottomToTop : EnumDirection.TopToBottom;
            return new(new()
            {
                EnumDirection.TopToBottom,
                EnumDirection.BottomToTop
            }, value2);
        }

        /// <summary>
        /// 设置Band方向
        /// </summary>
        /// <param name="direction">方向</param>
        public override bool SetBandDirection(EnumDirection direction)
        {
            bool value = direction == EnumDirection.BottomToTop;
            bool flag = SetParamBoolean("ReverseY", value);
            // Flipping the band direction also reports LineOutDirection as changed.
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.BandDirection, EnumParamType.LineOutDirection);
            return flag;
        }

        /// <summary>
        /// 触发一次软触发
        /// </summary>
        public override bool SoftwareTrigger()
        {
            return SetSoftwareTrigger();
        }

        /// <summary>
        /// 获取数字偏移参数
        /// </summary>
        public override Cameras.Parms.DigitalShift GetDigitalShift()
        {
            // When the shift is disabled, current is reported as 0 even if the node holds another
            // value. Min and max come from the DigitalShift node either way.
            GetParamBoolean("DigitalShiftEnable", out var enabled);
            GetParamFloat("DigitalShift", out var digitalShift, out var max, out var min);
            return new(max, min, enabled ? digitalShift : 0);
        }

        /// <summary>
        /// 数字偏移
        /// </summary>
        /// <param name="digitalShift">数字偏移</param>
        public override bool SetDigitalShift(float digitalShift)
        {
            var param = GetDigitalShift();
            // The request is clamped into the range from GetDigitalShift. A request of 0, or one
            // that clamps to 0, turns the shift off instead of writing 0. With range -5..5, a
            // request of 8 writes 5 with the enable flag on.
            digitalShift = Math.Max( Math.Min(param.Max, digitalShift),param.Min);
            bool flag = true;

            if (digitalShift == 0)
            {
                flag = SetParamBoolean("DigitalShiftEnable", false);
            }
            else
            {
                flag = SetParamBoolean("DigitalShiftEnable", true);
                flag = flag && SetParamFloat("DigitalShift", digitalShift);
            }

            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.DigitalShift);
            return flag;
        }
      
        /// <inheritdoc/> 
        public override Cameras.Parms.BinningMode GetBinningMode()
        {
            EnumBinningMode current = default;
            List<EnumBinningMode> list = new();
            // If BinningMode is not read-write, only Sum is offered and reported.
            if (GetNodeIsAvailable("BinningMode"))
            {
                GetParamEnum("BinningMode", out var currentValue, out var supportedValues);
                // Unmapped current entries fall back to Sum, and unmapped supported entries are
                // skipped.
                current = CastBinningMode(currentValue) ?? EnumBinningMode.Sum;
                foreach (var v in supportedValues)
                {
                    var i = CastBinningMode(v);
                    if (i.HasValue) list.Add(i.Value);
                }
            }
            else
            {
                current = EnumBinningMode.Sum;
                list.Add(EnumBinningMode.Sum);
            }

            return new(list, current);
        }

        /// <inheritdoc/> 
        public override bool SetBinningMode(EnumBinningMode binningMode)
        {
            bool flag = false;
            if (GetNodeIsAvailable("BinningMode"))
            {
                flag = SetParamEnum("BinningMode", CastBinningMode(binningMode) ?? 0);
            }
            else
            {
                // Without a writable node, Sum counts as success because it is the only mode
                // GetBinningMode offers then; any other mode fails.
                flag = binningMode == EnumBinningMode.Sum;
            }

            if(flag) 
                InternalParamChanged?.Invoke(EnumParamType.BinningMode);

            return flag;
        }

        /// <inheritdoc/> 
        public override Cameras.Parms.AutoExposureTimeUpperLimit GetAutoExposureTimeUpperLimit()
        {
            // A missing or non-writable node gives a 0, 0, 0 range.
            if (GetNodeIsAvailable("AutoExposureTimeUpperLimit"))
            {
                GetParamFloat("AutoExposureTimeUpperLimit", out var current, out var max, out var min); 
                return new(max, min, current);
            }
            else
            {
                return new(0, 0, 0);
            }

        }

        /// <inheritdoc/> 
        public override bool SetAutoExposureTimeUpperLimit(float autoExposureTimeUpperLimit)
        {
            bool flag = true;
            // When the node is unavailable nothing is written, yet the call succeeds and raises
            // the event.
            if (GetNodeIsAvailable("AutoExposureTimeUpperLimit"))
            {
                flag = SetParamFloat("AutoExposureTimeUpperLimit", autoExposureTimeUpperLimit);
            }
 
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.AutoExposureTimeUpperLimit);

            return flag;
        }

        /// <inheritdoc/> 
        public override Cameras.Parms.MechanicalShutter GetMechanicalShutter()
        {
            // Only Off is offered, and SetMechanicalShutter accepts only Off.
            return new(new()
            {
                EnumMechanicalShutter.Off
            }, EnumMechanicalShutter.Off);
        }

        /// <inheritdoc/> 
        public override bool SetMechanicalShutter(EnumMechanicalShutter mechanicalShutter)
        {
            bool flag = mechanicalShutter == EnumMechanicalShutter.Off;
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.MechanicalShutter);
            return flag;
        }

        /// <inheritdoc/> 
        public override Cameras.Parms.Rotate GetRotate()
        {
            // Rotation is reported with an empty supported list and Rotate_0 as current; SetRotate
            // accepts only Rotate_0.
            return new(new(), EnumRotate.Rotate_0);
        }

        /// <inheritdoc/> 
        public override bool SetRotate(EnumRotate rotate)
        {
            bool flag = rotate == EnumRotate.Rotate_0;
            if (flag)
                InternalParamChanged?.Invoke(EnumParamType.Rotate);
            return flag;
        }

        /// <inheritdoc/> 
        public override Cameras.Parms.UserSet GetUserSetSelector()
        {
            // Unmapped selector entries report Default, and unmapped supported entries are
            // dropped.
            GetParamEnum("UserSetSelector", out var currentValue, out var supportedValues);
            var current = CastUserSet(currentValue) ?? EnumUserSet.Default;
            var list = CastUserSet(supportedValues);
            return new(list,current);
        }

        /// <inheritdoc/> 
        public override bool SetUserSetSelector(EnumUserSet userSet)
        {
            // CastUserSet throws for user sets it does not map.
            uint mode = CastUserSet(userSet);
            bool flag = SetParamEnum("UserSetSelector", mode);
            if (flag)
            {
                // The selected user set is also written as UserSetDefault with the same entry
                // number. This second write runs only if the first succeeded.
                flag = flag && SetParamEnum("UserSetDefault", mode);
            }
            if(flag)   
                InternalParamChanged?.Invoke(EnumParamType.UserSet);
            return flag;
        }

        /// <inheritdoc/> 
        public override bool GetUsetSetLoad()
        {
            // This executes the UserSetLoad command and returns whether the SDK accepted it.
            return SetCommandValue("UserSetLoad");
        }

        /// <inheritdoc/> 
        public override bool SetUsetSetSave()
        {
            // This executes the UserSetSave command and returns whether the SDK accepted it.
            return SetCommandValue("UserSetSave");
        }

        /// <summary>
        /// Holds one SDK frame descriptor per ring slot; FrameCaptureThread creates a new instance
        /// for each frame it stores.
        /// </summary>
        private class FrameData
        {
            public HikrobotExtern.MV_FRAME_OUT FrameOut { get; set; }
        }
    }
}
