/*
 * Wraps the camera's serial-command SDK (ZenlanoComSdk) in static helpers that return success as a
 * bool and hand values back through out parameters. The expected call order is Init, then EnumCOMS
 * or OpenCOM, then StartCOM, then the get and set calls, then StopCOM, CloseCOM and UnInit. Both
 * the camera class and the enumerator follow this order. Getters zero their outputs before the
 * native call, so a failed query leaves 0 or false. Unsigned SDK values are cast to int for
 * callers, and ints are cast back to uint when sent.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Cameras.ZenlanoCameraLink.Expands
{
    public class ZenlanoCameraCmdExtern
    {
        /// <summary>
        /// 初始化驱动
        /// </summary>
        /// <returns></returns>
        public static bool Init()
        {
            // The driver init flag is passed through unchanged. Init must succeed before devices
            // can be enumerated or opened.
            return ZenlanoComSdk.ZenlanoCom_DriverInit(0x00040001);
        }

        /// <summary>
        /// 反初始化驱动
        /// </summary>
        /// <returns></returns>
        public static bool UnInit()
        {
            return ZenlanoComSdk.ZenlanoCom_DriverUninit();
        }

        /// <summary>
        /// 枚举设备
        /// </summary>
        /// <returns></returns>
        public static ZenlanoCom_Device[] EnumCOMS()
        {
            // 分配内存
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(1024 * 32 * 4);
            // The native call fills a 131072-byte (1024 * 32 * 4) buffer with device records. The
            // count it returns tells Ptr2Device how many entries to read from that buffer.
            var count = ZenlanoComSdk.ZenlanoCom_EnumCOM(unmanagedPointer);
            return ZenlanoComSdk.Ptr2Device(unmanagedPointer, (uint)count);
        }

        /// <summary>
        /// 打开设备
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool OpenCOM(ZenlanoCom_Device device)
        {
            bool result;

            // Runs the native open on a worker task and waits at most three seconds for it. This
            // way a device that never answers makes OpenCOM return false instead of blocking the
            // caller.
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                result = false;

                // 设置超时
                cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(3));

                // 创建代码块任务
                var mainTask = Task.Run(() =>
                {
                    try
                    {
                        // Success here means the call came back without throwing. The SDK's return
                        // value is not examined.
                        ZenlanoComSdk.ZenlanoCom_OpenCOM(device.driverId);
                        result = true;
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                });

                // 创建超时任务
                var timeoutTask = Task.Delay(Timeout.Infinite, cancellationTokenSource.Token);

                // 等待主任务或超时任务完成
                Task completedTask = Task.WhenAny(mainTask, timeoutTask).GetAwaiter().GetResult();

                // 如果主任务首先完成
                if (completedTask == mainTask)
                {
                    // The worker finished in time. `result` was written inside the task before it
                    // completed, so it holds that task's outcome.
                    return result;
                }
                // 如果超时任务先完成，则返回false
                else
                {
                    // The three-second delay won the race. The open task is not cancelled; the
                    // method only stops waiting for it.
                    return false;
                }
            }
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        /// <returns></returns>
        public static bool CloseCOM()
        {
            // These command-state calls report success as 0, unlike the query calls below, which
            // return a bool directly.
            return ZenlanoComSdk.ZenlanoCom_CloseCOM() == 0;
        }

        /// <summary>
        /// 开始命令通讯
        /// </summary>
        /// <returns></returns>
        public static bool StartCOM()
        {
            return ZenlanoComSdk.ZenlanoCom_COMStart() == 0;
        }

        /// <summary>
        /// 停止命令通讯
        /// </summary>
        /// <returns></returns>
        public static bool StopCOM()
        {
            return ZenlanoComSdk.ZenlanoCom_COMStop() == 0;
        }

        /// <summary>
        /// 获取图像宽
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        public static bool GetWidth(out uint width)
        {
            // Zeroed first, so a caller that ignores the return value sees width 0 when the query
            // fails.
            width = 0;
            return ZenlanoComSdk.ZenlanoCom_ReturnWinWidthInf(ref width);
        }

        /// <summary>
        /// 获取图像高
        /// </summary>
        /// <param name="height"></param>
        /// <returns></returns>
        public static bool GetHeight(out uint height)
        {
            height = 0;
            return ZenlanoComSdk.ZenlanoCom_ReturnWinHeightInf(ref height);
        }

        /// <summary>
        /// 获取帧率
        /// </summary>
        /// <param name="fps"></param>
        /// <returns></returns>
        public static bool GetFps(out float fps)
        {
            fps = 0;
            return ZenlanoComSdk.ZenlanoCom_ReturnFpsInf(ref fps);
        }

        /// <summary>
        /// 设置帧率
        /// </summary>
        /// <param name="fps"></param>
        /// <returns></returns>
        public static bool SetFps(float fps)
        {
            return ZenlanoComSdk.ZenlanoCom_SendFps(fps);
        }

        /// <summary>
        /// 获取帧率上下限
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <returns></returns>
        public static bool GetFpsRange(out float max, out float min)
        {
            min = 0;
            max = 0;

            // The minimum is queried before the maximum. If only the maximum query fails, `min`
            // may already hold a real value while `max` stays 0.
            if (!ZenlanoComSdk.ZenlanoCom_ReturnMinFpsInf(ref min))
            {
                return false;
            }
            if (!ZenlanoComSdk.ZenlanoCom_ReturnMaxFpsInf(ref max))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设备编号
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public static bool GetCamSN(out string sn)
        {
            uint u = 0;
            var result = ZenlanoComSdk.ZenlanoCom_ReturnCamSN(ref u);
            // The serial number is formatted as uppercase hex with leading zeros removed. For
            // example, 0x00001A2B gives "1A2B". A serial of 0 formats as "0" and trims to an empty
            // string, which the enumerator treats as no camera.
            sn = u.ToString("X").TrimStart('0');  // 按照16进制转换
            return result;
        }

        /// <summary>
        /// 获取曝光时间
        /// </summary>
        /// <param name="exposureTime"></param>
        /// <returns></returns>
        public static bool GetExposureTime(out float exposureTime)
        {
            exposureTime = 0;
            float time = 0f;
            // The value is read into a local and copied out only on success, so a failed read
            // reports exactly 0.
            if (!ZenlanoComSdk.ZenlanoCom_ReturnExposureInf(ref time))
            {
                return false;
            }

            exposureTime = time;
            return true;
        }

        /// <summary>
        /// 设置曝光时间
        /// </summary>
        /// <param name="exposureTime"></param>
        /// <returns></returns>
        public static bool SetExposureTime(float exposureTime)
        {
            return ZenlanoComSdk.ZenlanoCom_SendExposure(exposureTime);
        }

        /// <summary>
        /// 获取曝光时间上下限
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <returns></returns>
        public static bool GetExposureTimeRange(out float max, out float min)
        {
            max = 0;
            min = 0;

            // Unlike the frame-rate range, the maximum is read first here. A failure on the
            // minimum leaves `max` filled and `min` at 0.
            if (!ZenlanoComSdk.ZenlanoCom_ReturnMaxExposureInf(ref max))
            {
                return false;
            }
            if (!ZenlanoComSdk.ZenlanoCom_ReturnMinExposureInf(ref min))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取增益
        /// </summary>
        /// <param name="gain"></param>
        /// <returns></returns>
        public static bool GetGain(out int gain)
        {
            gain = 0;
            uint _gain = 0;
            if (!ZenlanoComSdk.ZenlanoCom_ReturnGainInf(ref _gain))
            {
                return false;
            }

            // This is an unchecked uint-to-int cast. Values above int.MaxValue would come out
            // negative, e.g. 4294967295 becomes -1.
            gain = (int)_gain;
            return true;
        }

        /// <summary>
        /// 设置增益
        /// </summary>
        /// <param name="gain"></param>
        /// <returns></returns>
        public static bool SetGain(int gain)
        {
            // The reverse cast works the same way: a negative gain such as -1 is sent as
            // 4294967295.
            return ZenlanoComSdk.ZenlanoCom_SendGain((uint)gain);
        }

        /// <summary>
        /// 获取增益上下限
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <returns></returns>
        public static bool GetGainRange(out int max, out int min)
        {
            max = 0;
            min = 0;

            uint _max = 0;
            uint _min = 0;
            if (!ZenlanoComSdk.ZenlanoCom_ReturnMaxGainInf(ref _max))
            {
                return false;
            }
            if (!ZenlanoComSdk.ZenlanoCom_ReturnMinGainInf(ref _min))
            {
                return false;
            }

            max = (int)_max;
            min = (int)_min;

            return true;
        }

        /// <summary>
        /// 获取采集区域
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static bool GetRoi(out int left, out int top, out int width, out int height)
        {
            left = 0;
            top = 0;
            width = 0;
            height = 0;

            uint _left = 0;
            uint _top = 0;
            uint _width = 0;
            uint _height = 0;
            // The SDK reports the region as unsigned left, top, width and height. They are cast to
            // int only after a successful read, so the outputs stay 0 on failure.
            if (!ZenlanoComSdk.ZenlanoCom_ReturnRoiInf(ref _left, ref _top, ref _width, ref _height))
            {
                return false;
            }

            left = (int)_left;
            top = (int)_top;
            width = (int)_width;
            height = (int)_height;

            return true;
        }

        /// <summary>
        /// 设置采集区域
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static bool SetRoi(int left, int top, int width, int height)
        {
            // Negative arguments become large unsigned values through this cast. Callers pass
            // non-negative coordinates, as OpenCamera does with left 0.
            return ZenlanoComSdk.ZenlanoCom_SendRoi((uint)left, (uint)top, (uint)width, (uint)height);
        }

        /// <summary>
        /// 设置触发开关
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public static bool SetInTriggerEnable(bool enable)
        {
            return ZenlanoComSdk.ZenlanoCom_SendTrigger(enable);
        }

        /// <summary>
        /// 获取触发开关
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public static bool GetInTriggerEnable(ref bool enable)
        {
            // Because this takes `ref` rather than `out`, the caller must initialise `enable`.
            // GetTriggerMode passes false.
            return ZenlanoComSdk.ZenlanoCom_ReturnTriggerInf(ref enable);
        }

        /// <summary>
        /// 获取宽度方向翻转采集
        /// </summary>
        /// <param name="hFlip"></param>
        /// <returns></returns>
        public static bool GetHFlip(out bool hFlip)
        {
            hFlip = false;
            // `hFlip` starts as false, so a caller that ignores the return value reads "not
            // flipped" when the query fails. GetSampleDirection relies on this.
            return ZenlanoComSdk.ZenlanoCom_ReturnHFlipInf(ref hFlip);
        }

        /// <summary>
        /// 设置宽度方向翻转
        /// </summary>
        /// <param name="hFlip"></param>
        /// <returns></returns>
        public static bool SetHFlip(bool hFlip)
        {
            return ZenlanoComSdk.ZenlanoCom_SendHFlip(hFlip);
        }

        /// <summary>
        /// 获取高度方向翻转采集
        /// </summary>
        /// <param name="vFlip"></param>
        /// <returns></returns>
        public static bool GetVFlip(out bool vFlip)
        {
            vFlip = false;
            return ZenlanoComSdk.ZenlanoCom_ReturnVFlipInf(ref vFlip);
        }

        /// <summary>
        /// 设置高度方向翻转
        /// </summary>
        /// <param name="vFlip"></param>
        /// <returns></returns>
        public static bool SetVFlip(bool vFlip)
        {
            return ZenlanoComSdk.ZenlanoCom_SendVFlip(vFlip);
        }
    }
}
