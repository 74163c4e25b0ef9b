// Stand-in for a Toupcam USB camera: options, I/O controls, EEPROM holding the calibration
// records at 0, and a frame queue filled at the set frame rate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Cameras.Structs;
using Cameras.Tools;
using SimCam;

namespace Cameras.Toupcam
{
    /// <summary>
    /// Simulates the state of one Toupcam camera: settings held in plain fields and dictionaries,
    /// an EEPROM image prefilled with a serialized device record followed by a wavelength record,
    /// and a queue of ready frames. Connected grows the shared device list up to the count from
    /// SimCamSettings and returns that many, and a device whose index falls outside that count
    /// reports itself disconnected. StartStream starts a producer thread that, under Sync, waits
    /// either for the frame interval or, when the trigger option is nonzero, for a pending trigger.
    /// It then renders a SimPattern frame outside the lock, trims the queue to the backend deque
    /// length, enqueues the frame and raises EVENT_IMAGE. When the device is no longer connected,
    /// the producer ends and raises EVENT_DISCONNECTED on the thread pool. StopStream clears
    /// Streaming, joins the producer unless called from it, and empties the queue.
    /// </summary>
    internal sealed class SimToupcamDevice
    {
        public const int SensorWidth = 1024;
        public const int SensorHeight = 512;
        public const int EepromSize = 4096;
        public const string ModelName = "SIM1024KMA(sim)";
        public const ulong Flags = 0x4000000000UL | 0x80000UL;
        public static readonly int[] SupportedFormats = { (int)ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW8, (int)ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW12, (int)ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW16 };

        private static readonly List<SimToupcamDevice> devices = new List<SimToupcamDevice>();

        public readonly object Sync = new object();
        public readonly int Index;
        public readonly string Id;
        public readonly string SerialNumber;
        public readonly byte[] Eeprom = new byte[EepromSize];
        public readonly Dictionary<ToupcamExtern.eOPTION, int> Options = new Dictionary<ToupcamExtern.eOPTION, int>();
        public readonly Dictionary<(uint, int), int> IoValues = new Dictionary<(uint, int), int>();
        public readonly Dictionary<string, int> Ints = new Dictionary<string, int>();

        public uint ExpoTime = 10000;
        public ushort ExpoAGain = 100;
        public int AutoExpo;
        public uint AutoExpoMaxTime = 350000, AutoExpoMinTime = 10;
        public ushort AutoExpoMaxGain = 500, AutoExpoMinGain = 100;
        public ushort Speed = 1;
        public bool HFlip, VFlip, SkipMode;
        public uint SizeIndex;
        public uint[] RoiX = { 0 }, RoiY = { 0 }, RoiW = { SensorWidth }, RoiH = { SensorHeight };

        // Stream state
        public ToupcamExtern.DelegateEventCallback Callback;
        public bool Streaming, Paused;
        public readonly Queue<(byte[] data, ToupcamExtern.FrameInfoV4 info)> Ready = new Queue<(byte[], ToupcamExtern.FrameInfoV4)>();
        private int pendingTriggers;
        private Thread producer;
        private uint sequence;

        private SimToupcamDevice(int index)
        {
            Index = index;
            Id = $"tp-sim-{index + 1}";
            SerialNumber = $"TP2406SIM{index + 1:D5}";
            Options[ToupcamExtern.eOPTION.OPTION_BINNING] = 1;
            Options[ToupcamExtern.eOPTION.OPTION_PIXEL_FORMAT] = (int)ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW8;
            Options[ToupcamExtern.eOPTION.OPTION_PRECISE_FRAMERATE] = 300;
            Options[ToupcamExtern.eOPTION.OPTION_MAX_PRECISE_FRAMERATE] = 1000;
            Options[ToupcamExtern.eOPTION.OPTION_MIN_PRECISE_FRAMERATE] = 1;
            Options[ToupcamExtern.eOPTION.OPTION_BACKEND_DEQUE_LENGTH] = 3;
            Options[ToupcamExtern.eOPTION.OPTION_BANDWIDTH] = 100;
            Options[ToupcamExtern.eOPTION.OPTION_BLACKLEVEL] = 0;
            Options[ToupcamExtern.eOPTION.OPTION_OVERCLOCK_MAX] = 0;
            WriteFactoryCalibration();
        }

        public static List<SimToupcamDevice> Connected
        {
            get
            {
                lock (devices)
                {
                    int count = SimCamSettings.Count;
                    while (devices.Count < count) devices.Add(new SimToupcamDevice(devices.Count));
                    return devices.Take(count).ToList();
                }
            }
        }

        public bool IsConnected => Index < SimCamSettings.Count;

        /// <summary>Factory calibration: device record at EEPROM 0, the wavelength record right after it.</summary>
        private void WriteFactoryCalibration()
        {
            var info = new StructCameraInfo
            {
                DeviceCode = 0x3101,
                ModelName = "BT-VNIR-T1024",
                SerialNumber = $"BTT{Index + 1:D5}",
                SensorSN = SerialNumber.TrimStart('T', 'P'),
                EnableShutter = true,
                EnableSensorShutter = true,
                EnableMotor = true,
            };
            var coefficients = new float[StructCameraWaveLength.MaxCoefficients];
            coefficients[0] = 402.0f;
            coefficients[1] = 1.2f;
            var wave = new StructCameraWaveLength
            {
                Binning = 1,
                Bands = SensorHeight,
                BandStart = 16,
                BandNumber = 480,
                PixelSize = 5.5f,
                CoefficientCount = 2,
                Coefficients = coefficients,
                FixedWavelengths = new float[StructCameraWaveLength.MaxFixedWavelengths],
            };
            var bytes = StructHelper.ToBytes(info).Concat(StructHelper.ToBytes(wave)).ToArray();
            Array.Copy(bytes, Eeprom, bytes.Length);
        }

        public int Option(ToupcamExtern.eOPTION option) => Options.TryGetValue(option, out var v) ? v : 0;

        public int Binning => Math.Max(1, Option(ToupcamExtern.eOPTION.OPTION_BINNING) & 0x0F);

        public int PixelFormat => Option(ToupcamExtern.eOPTION.OPTION_PIXEL_FORMAT);

        public int BytesPerPixel => PixelFormat == (int)ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW8 ? 1 : 2;

        public int FinalWidth => (int)RoiW[0] / Binning;

        public int FinalHeight => (int)RoiH.Sum(h => h) / Binning;

        /// <summary>The key of an I/O control in IoValues: its get and set types share one value.</summary>
        public static (uint, int) IoKey(uint ioLineNumber, ToupcamExtern.eIoControType eType) => (ioLineNumber, ((int)eType - 1) / 2);

        /// <summary>
        /// The mechanical shutter is closed: option MECHANICALSHUTTER at 1, or I/O line 1 in user
        /// output mode (3) with the user value 0.
        /// </summary>
        public bool ShutterClosed => Option(ToupcamExtern.eOPTION.OPTION_MECHANICALSHUTTER) == 1
            || IoValues.TryGetValue(IoKey(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_OUTPUTMODE), out var mode) && mode == 3
               && IoValues.TryGetValue(IoKey(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_USERVALUE), out var value) && value == 0;

        public double FrameRate => Math.Min(Option(ToupcamExtern.eOPTION.OPTION_PRECISE_FRAMERATE) / 10.0, 1e6 / Math.Max(1u, ExpoTime));

        public void StartStream(ToupcamExtern.DelegateEventCallback callback)
        {
            lock (Sync)
            {
                Callback = callback;
                Streaming = true;
                Paused = false;
                pendingTriggers = 0;
            }
            producer = new Thread(Produce) { IsBackground = true, Name = "SimToupcam" + Index };
            producer.Start();
        }

        public void StopStream()
        {
            lock (Sync)
            {
                Streaming = false;
                Monitor.PulseAll(Sync);
            }
            if (producer != null && producer != Thread.CurrentThread) producer.Join();
            producer = null;
            lock (Sync)
            {
                Ready.Clear();
                Callback = null;
            }
        }

        public bool Trigger(ushort count)
        {
            lock (Sync)
            {
                int mode = Option(ToupcamExtern.eOPTION.OPTION_TRIGGER);
                if (mode != 1 && mode != 3) return false;
                pendingTriggers += count;
                Monitor.PulseAll(Sync);
                return true;
            }
        }

        private void Produce()
        {
            var next = DateTime.UtcNow;
            long frame = 0;
            while (true)
            {
                int width, height, bpp, maxValue;
                double exposure, gain;
                bool flipX, flipY, dark;
                ToupcamExtern.DelegateEventCallback callback;
                lock (Sync)
                {
                    if (!Streaming) return;
                    if (!IsConnected)
                    {
                        Streaming = false;
                        ThreadPool.QueueUserWorkItem(_ => Callback?.Invoke(ToupcamExtern.eEVENT.EVENT_DISCONNECTED));
                        return;
                    }
                    int trigger = Option(ToupcamExtern.eOPTION.OPTION_TRIGGER);
                    if (Paused || (trigger != 0 && pendingTriggers == 0))
                    {
                        Monitor.Wait(Sync, 50);
                        next = DateTime.UtcNow;
                        continue;
                    }
                    if (trigger != 0) pendingTriggers--;
                    else
                    {
                        var wait = next - DateTime.UtcNow;
                        if (wait > TimeSpan.Zero)
                        {
                            Monitor.Wait(Sync, wait);
                            continue;
                        }
                        next = next.AddSeconds(1.0 / FrameRate);
                        if (next < DateTime.UtcNow) next = DateTime.UtcNow;
                    }
                    width = FinalWidth;
                    height = FinalHeight;
                    bpp = BytesPerPixel;
                    maxValue = PixelFormat == (int)ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW8 ? 255
                             : PixelFormat == (int)ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW12 ? 4095 : 65535;
                    exposure = ExpoTime;
                    gain = ExpoAGain / 100.0;
                    flipX = HFlip;
                    flipY = VFlip;
                    dark = ShutterClosed;
                    callback = Callback;
                }
                var data = new byte[width * height * bpp];
                var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                try
                {
                    SimPattern.Fill(handle.AddrOfPinnedObject(), width, height, bpp, maxValue, exposure, gain, frame, flipX, flipY, dark);
                }
                finally
                {
                    handle.Free();
                }
                var info = new ToupcamExtern.FrameInfoV4
                {
                    v3 = new ToupcamExtern.FrameInfoV3 { width = (uint)width, height = (uint)height, seq = sequence++, timestamp = (ulong)DateTime.UtcNow.Ticks / 10 }
                };
                frame++;
                lock (Sync)
                {
                    // The backend queue keeps the newest frames only.
                    while (Ready.Count >= Math.Max(1, Option(ToupcamExtern.eOPTION.OPTION_BACKEND_DEQUE_LENGTH))) Ready.Dequeue();
                    Ready.Enqueue((data, info));
                    Monitor.PulseAll(Sync);
                }
                callback?.Invoke(ToupcamExtern.eEVENT.EVENT_IMAGE);
            }
        }
    }
}
