// Stand-in for the VOT infrared camera SDK (VotIr_* calls): the calls the VOT driver makes,
// answered by simulated cameras that send 640 x 512 frames of 16-bit words through the callback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using SimCam;

namespace Cameras.Vot.Expands
{
    public static class VotCameraSdk
    {
        public enum EnumerationFlag
        {
            EF_GigEVision = 1,
            EF_UseCached = 2,
        }

        public struct DeviceInformation
        {
            public string name;
            public string serial_num;
            public string url;
        }

        public struct DevHandle
        {
            public IntPtr Handle;

            public bool IsValid => Handle != IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CallbackImageInfo
        {
            public uint Width;
            public uint Height;
            public uint PixelFormat;
            public uint FrameIndex;
            public long TimeStamp;
        }

        public struct FltReg
        {
            public float Value;
            public float Min;
            public float Max;
        }

        public struct IntReg
        {
            public int Value;
            public int Min;
            public int Max;
        }

        public delegate bool CallbackFunc(IntPtr data, IntPtr info, IntPtr user);

        private static DeviceInformation[] cache = new DeviceInformation[0];

        public static int VotIr_Init()
        {
            return 0;
        }

        /// <summary>With a null array: scans and gives the count. With an array: fills it (from the last scan when EF_UseCached).</summary>
        public static int VotIr_EnumerateDevices(DeviceInformation[] devices, ref uint count, EnumerationFlag flag)
        {
            if (devices == null || flag != EnumerationFlag.EF_UseCached)
            {
                cache = SimVotDevice.Connected.Select(d => new DeviceInformation { name = SimVotDevice.Model, serial_num = d.Serial, url = d.Url }).ToArray();
            }
            if (devices == null)
            {
                count = (uint)cache.Length;
                return 0;
            }
            count = (uint)Math.Min(count, Math.Min(devices.Length, cache.Length));
            Array.Copy(cache, devices, count);
            return 0;
        }

        /// <summary>Opens the camera at url; an invalid handle when it is not there or already open.</summary>
        public static DevHandle VotIr_OpenDevice(DevHandle handle, string url)
        {
            var device = SimVotDevice.Connected.FirstOrDefault(d => d.Url == url);
            if (device == null) return new DevHandle();
            lock (device.Sync)
            {
                if (device.Opened) return new DevHandle();
                device.Opened = true;
            }
            return new DevHandle { Handle = (IntPtr)(device.Index + 1) };
        }

        private static SimVotDevice Get(DevHandle handle)
        {
            var device = handle.IsValid ? SimVotDevice.Known((int)handle.Handle - 1) : null;
            return device != null && device.Opened && device.IsConnected ? device : null;
        }

        public static bool VotIr_IsOpen(DevHandle handle) => Get(handle) != null;

        public static bool VotIr_Close(DevHandle handle)
        {
            var device = handle.IsValid ? SimVotDevice.Known((int)handle.Handle - 1) : null;
            if (device == null || !device.Opened) return false;
            device.SetCallback(null, IntPtr.Zero);
            lock (device.Sync) device.Opened = false;
            return true;
        }

        /// <summary>Accepts 16-byte command frames starting 55 AA 10 whose checksum (sum of bytes 3..13) matches.</summary>
        public static bool VotIr_SendSeriaPortCmd(DevHandle handle, byte[] command, int length)
        {
            if (Get(handle) == null || command == null || length != 16 || length > command.Length) return false;
            if (command[0] != 0x55 || command[1] != 0xAA || command[2] != 0x10) return false;
            int sum = 0;
            for (int i = 3; i <= 13; i++) sum += command[i];
            return command[14] == (byte)(sum & 0xFF) && command[15] == (byte)((sum >> 8) & 0xFF);
        }

        /// <summary>Frames go to the callback while one is set; null stops them.</summary>
        public static bool VotIr_SetCallBackFun(DevHandle handle, CallbackFunc callback, IntPtr user)
        {
            var device = Get(handle);
            if (device == null) return false;
            device.SetCallback(callback, user);
            return true;
        }

        public static bool VotIr_GetNewArray(DevHandle handle)
        {
            var device = Get(handle);
            return device != null && device.HasNewFrame;
        }

        public static bool VotIr_GetDigitArray(DevHandle handle, ushort[] data, ref int correction)
        {
            var device = Get(handle);
            return device != null && device.CopyLatest(data);
        }

        public static bool VotIr_GetDigitArrayPara(DevHandle handle, ref int width, ref int height)
        {
            if (Get(handle) == null) return false;
            width = SimVotDevice.Width;
            height = SimVotDevice.Height;
            return true;
        }

        public static bool VotIr_GetFrameFreq(DevHandle handle, ref FltReg reg)
        {
            var device = Get(handle);
            if (device == null) return false;
            reg = new FltReg { Value = device.FrameFreq, Min = 1, Max = 60 };
            return true;
        }

        public static bool VotIr_SetFrameFreq(DevHandle handle, float value)
        {
            var device = Get(handle);
            if (device == null || value < 1 || value > 60) return false;
            lock (device.Sync) device.FrameFreq = value;
            return true;
        }

        public static bool VotIr_GetExposureTime(DevHandle handle, ref IntReg reg)
        {
            var device = Get(handle);
            if (device == null) return false;
            reg = new IntReg { Value = device.ExposureTime, Min = 10, Max = 200000 };
            return true;
        }

        public static bool VotIr_SetExposureTime(DevHandle handle, int value)
        {
            var device = Get(handle);
            if (device == null || value < 10 || value > 200000) return false;
            lock (device.Sync) device.ExposureTime = value;
            return true;
        }

        /// <summary>values[0] is the gain level, values[1..2] its range.</summary>
        public static bool VotIr_GetGain(DevHandle handle, int[] values, ref int numBytesFilled)
        {
            var device = Get(handle);
            if (device == null) return false;
            return Fill(values, ref numBytesFilled, device.Gain, 1, 8);
        }

        public static bool VotIr_SetGain(DevHandle handle, int value)
        {
            var device = Get(handle);
            if (device == null || value < 1 || value > 8) return false;
            lock (device.Sync) device.Gain = value;
            return true;
        }

        /// <summary>Only timed exposure (0).</summary>
        public static bool VotIr_GetExposureMode(DevHandle handle, int[] values, ref int numBytesFilled)
        {
            if (Get(handle) == null) return false;
            return Fill(values, ref numBytesFilled, 0);
        }

        /// <summary>0 none, 1 vertical, 2 horizontal, 3 both.</summary>
        public static bool VotIr_GetFlipDir(DevHandle handle, int[] values, ref int numBytesFilled)
        {
            var device = Get(handle);
            if (device == null) return false;
            return Fill(values, ref numBytesFilled, device.Flip);
        }

        public static bool VotIr_SetFlipDir(DevHandle handle, int value)
        {
            var device = Get(handle);
            if (device == null || value < 0 || value > 3) return false;
            lock (device.Sync) device.Flip = value;
            return true;
        }

        /// <summary>values[0] is the current format, then the supported ones: 0 = 14-bit data, 1 = 8-bit data (both in 16-bit words).</summary>
        public static bool VotIr_GetPixelFormat(DevHandle handle, int[] values, ref int numBytesFilled)
        {
            var device = Get(handle);
            if (device == null) return false;
            return Fill(values, ref numBytesFilled, device.PixelFormat, 0, 1);
        }

        public static bool VotIr_SetPixelFormat(DevHandle handle, int value)
        {
            var device = Get(handle);
            if (device == null || (value != 0 && value != 1)) return false;
            lock (device.Sync) device.PixelFormat = value;
            return true;
        }

        /// <summary>0 free running, 1 triggered.</summary>
        public static bool VotIr_GetTriggerMode(DevHandle handle, int[] values, ref int numBytesFilled)
        {
            var device = Get(handle);
            if (device == null) return false;
            return Fill(values, ref numBytesFilled, device.TriggerMode);
        }

        public static bool VotIr_SetTriggerMode(DevHandle handle, int value)
        {
            var device = Get(handle);
            if (device == null || (value != 0 && value != 1)) return false;
            lock (device.Sync) device.TriggerMode = value;
            return true;
        }

        public static bool VotIr_GetTriggerSource(DevHandle handle, int[] values, ref int numBytesFilled)
        {
            var device = Get(handle);
            if (device == null) return false;
            return Fill(values, ref numBytesFilled, device.TriggerSource);
        }

        public static bool VotIr_SetTriggerSource(DevHandle handle, int value)
        {
            var device = Get(handle);
            if (device == null || (value != 0 && value != 1)) return false;
            lock (device.Sync) device.TriggerSource = value;
            return true;
        }

        public static bool VotIr_SetSoftTrigger(DevHandle handle)
        {
            var device = Get(handle);
            return device != null && device.SoftTrigger();
        }

        private static bool Fill(int[] values, ref int numBytesFilled, params int[] items)
        {
            if (values == null || values.Length < items.Length) return false;
            Array.Copy(items, values, items.Length);
            numBytesFilled = items.Length * 4;
            return true;
        }
    }

    /// <summary>A simulated VOT camera.</summary>
    internal sealed class SimVotDevice
    {
        public const int Width = 640;
        public const int Height = 512;
        public const string Model = "VOT-IR640-SIM";
        private const int Slots = 256;

        private static readonly List<SimVotDevice> devices = new List<SimVotDevice>();

        public readonly object Sync = new object();
        public readonly int Index;
        public readonly string Serial;
        public readonly string Url;
        public bool Opened;
        public float FrameFreq = 25;
        public int ExposureTime = 5000;
        public int Gain = 1;
        public int Flip;
        public int PixelFormat;
        public int TriggerMode;
        public int TriggerSource;

        // Frame buffers are handed out by pointer, so a ring of slots keeps each one valid for the
        // next 255 frames.
        private readonly IntPtr[] buffers = new IntPtr[Slots];
        private readonly IntPtr[] infos = new IntPtr[Slots];
        private int slot = -1;
        private bool newFrame;
        private long frameIndex;
        private int pendingTriggers;
        private VotCameraSdk.CallbackFunc callback;
        private IntPtr user;
        private Thread producer;

        private SimVotDevice(int index)
        {
            Index = index;
            Serial = $"VOT{index + 1:D6}";
            Url = $"sim://vot/{index + 1}";
        }

        public static List<SimVotDevice> Connected
        {
            get
            {
                lock (devices)
                {
                    int count = SimCamSettings.Count;
                    while (devices.Count < count) devices.Add(new SimVotDevice(devices.Count));
                    return devices.Take(count).ToList();
                }
            }
        }

        public static SimVotDevice Known(int index)
        {
            lock (devices) return index >= 0 && index < devices.Count ? devices[index] : null;
        }

        public bool IsConnected => Index < SimCamSettings.Count;

        public bool HasNewFrame
        {
            get { lock (Sync) return newFrame; }
        }

        public void SetCallback(VotCameraSdk.CallbackFunc func, IntPtr userData)
        {
            Thread old = null;
            lock (Sync)
            {
                callback = func;
                user = userData;
                if (func == null)
                {
                    old = producer;
                    producer = null;
                    Monitor.PulseAll(Sync);
                }
                else if (producer == null)
                {
                    producer = new Thread(Produce) { IsBackground = true, Name = "SimVot" + Index };
                    producer.Start();
                }
            }
            if (old != null && old != Thread.CurrentThread) old.Join();
        }

        public bool SoftTrigger()
        {
            lock (Sync)
            {
                pendingTriggers++;
                Monitor.PulseAll(Sync);
                return true;
            }
        }

        public bool CopyLatest(ushort[] data)
        {
            lock (Sync)
            {
                if (slot < 0 || data == null || data.Length < Width * Height) return false;
                var words = new short[Width * Height];
                Marshal.Copy(buffers[slot], words, 0, words.Length);
                Buffer.BlockCopy(words, 0, data, 0, words.Length * 2);
                newFrame = false;
                return true;
            }
        }

        private void Produce()
        {
            var next = DateTime.UtcNow;
            while (true)
            {
                VotCameraSdk.CallbackFunc func;
                IntPtr data, info, userData;
                lock (Sync)
                {
                    if (producer != Thread.CurrentThread || callback == null || !Opened || !IsConnected) return;
                    if (TriggerMode != 0 || pendingTriggers > 0)
                    {
                        if (pendingTriggers == 0)
                        {
                            Monitor.Wait(Sync, 50);
                            continue;
                        }
                        pendingTriggers--;
                    }
                    else
                    {
                        var wait = next - DateTime.UtcNow;
                        if (wait > TimeSpan.Zero)
                        {
                            Monitor.Wait(Sync, wait);
                            continue;
                        }
                        next = next.AddSeconds(1.0 / FrameFreq);
                        if (next < DateTime.UtcNow) next = DateTime.UtcNow;
                    }
                    slot = (slot + 1) % Slots;
                    if (buffers[slot] == IntPtr.Zero)
                    {
                        buffers[slot] = Marshal.AllocHGlobal(Width * Height * 2);
                        infos[slot] = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VotCameraSdk.CallbackImageInfo)));
                    }
                    data = buffers[slot];
                    info = infos[slot];
                    SimPattern.Fill(data, Width, Height, 2, PixelFormat == 0 ? 16383 : 255, ExposureTime * 4.0, Gain, frameIndex, (Flip & 2) != 0, (Flip & 1) != 0);
                    Marshal.StructureToPtr(new VotCameraSdk.CallbackImageInfo
                    {
                        Width = Width,
                        Height = Height,
                        PixelFormat = (uint)PixelFormat,
                        FrameIndex = (uint)frameIndex++,
                        TimeStamp = DateTime.UtcNow.Ticks,
                    }, info, false);
                    newFrame = true;
                    func = callback;
                    userData = user;
                }
                func(data, info, userData);
            }
        }
    }
}
