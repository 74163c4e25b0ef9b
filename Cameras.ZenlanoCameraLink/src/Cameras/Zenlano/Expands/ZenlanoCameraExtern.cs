using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Cameras.Zenlano.Expands
{
    /// <summary>
    /// The USB driver half of ZenlanoComSdk: finding, opening and streaming a camera. Settings go
    /// through the same calls as over the serial port (ZenlanoCameraCmdExtern), to the open camera.
    /// </summary>
    public class ZenlanoCameraExtern
    {
        /// <summary>
        /// 枚举设备
        /// </summary>
        public static ZenlanoCom_Device[] EnumDrivers()
        {
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(1024 * 32 * 4);
            var count = ZenlanoComSdk.ZenlanoCom_EnumDrivers(unmanagedPointer);
            return ZenlanoComSdk.Ptr2Device(unmanagedPointer, (uint)count);
        }

        /// <summary>
        /// 打开设备; like opening a serial port, the caller waits at most 3 seconds.
        /// </summary>
        public static bool OpenDriver(ZenlanoCom_Device device)
        {
            var mainTask = Task.Run(() => ZenlanoComSdk.ZenlanoCom_OpenDriver(device.driverId));
            try
            {
                return mainTask.Wait(TimeSpan.FromSeconds(3));
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        public static bool CloseDriver()
        {
            return ZenlanoComSdk.ZenlanoCom_CloseDriver() == 0;
        }

        /// <summary>
        /// 开始采集
        /// </summary>
        public static bool Start()
        {
            return ZenlanoComSdk.ZenlanoCom_DriverStart() == 0;
        }

        /// <summary>
        /// 停止采集
        /// </summary>
        public static bool Stop()
        {
            return ZenlanoComSdk.ZenlanoCom_DriverStop() == 0;
        }

        /// <summary>
        /// Waits for the next frame. The driver's frame block is the header followed by the 8-bit
        /// pixels of the window it names; both are copied out, as the block is reused.
        /// </summary>
        public static bool GetFrame(out ZenlanoCom_HeaderParam header, out byte[] data)
        {
            header = default;
            data = null;
            IntPtr frame = ZenlanoComSdk.ZenlanoCom_GetFrameData();
            if (frame == IntPtr.Zero)
            {
                return false;
            }
            header = Marshal.PtrToStructure<ZenlanoCom_HeaderParam>(frame);
            data = new byte[header.WinWidth * header.WinHeight];
            Marshal.Copy(ZenlanoComSdk.IncIntPtr(frame, Marshal.SizeOf<ZenlanoCom_HeaderParam>()), data, 0, data.Length);
            return true;
        }

        /// <summary>
        /// The driver keeps only the function pointer: the caller keeps the delegate alive.
        /// </summary>
        public static bool RegisterDisconnect(ZenlanoComSdk.USBDisconnectCallback callback)
        {
            return ZenlanoComSdk.ZenlanoCom_RegisterDisconnectCallback(callback) == 0;
        }
    }
}
