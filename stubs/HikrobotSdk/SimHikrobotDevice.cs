// Stand-in for a Hikrobot USB3 camera: GenICam-like nodes, user memory holding the calibration
// records at 0x400000, and an image stream paced by the frame rate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Cameras.Structs;
using Cameras.Tools;
using SimCam;

namespace Cameras.Hikrobot
{
    internal enum NodeKind { Int, Float, Enum, Bool, Command, String }

    internal sealed class Node
    {
        public NodeKind Kind;
        public double Value;
        public double Min;
        public double Max;
        public double Inc = 1;
        public uint[] Supported;
        public string Text;
        public bool ReadOnly;
    }

    internal sealed class SimHikrobotDevice
    {
        public readonly int SensorWidth = SimCamSettings.Width;
        public const int SensorHeight = 512;
        public const long MemoryBase = 0x400000;
        public const int MemorySize = 0x2000;
        public const uint Mono8 = 0x01080001, Mono10 = 0x01100003, Mono12 = 0x01100005;

        private static readonly List<SimHikrobotDevice> devices = new List<SimHikrobotDevice>();

        public readonly object Sync = new object();
        public readonly int Index;
        public readonly string Serial;
        public const string Model = "MV-CL1024-SIM-UM";
        public readonly Dictionary<string, Node> Nodes = new Dictionary<string, Node>();
        public readonly byte[] Memory = new byte[MemorySize];
        private readonly Dictionary<uint, Dictionary<string, double>> userSets = new Dictionary<uint, Dictionary<string, double>>();

        public bool Opened;
        public HikrobotExtern.cbExceptiondelegate ExceptionCallback;
        public IntPtr ExceptionUser;

        // Stream state
        public readonly Queue<HikrobotExtern.MV_FRAME_OUT> Ready = new Queue<HikrobotExtern.MV_FRAME_OUT>();
        public uint NodeNum = 1;
        public bool Grabbing;
        /// <summary>Between StartStream and StopStream, also after a lost connection ended the frames.</summary>
        public bool StreamStarted => producer != null;
        private Thread producer;
        private int pendingTriggers;
        private long frameNumber;

        private SimHikrobotDevice(int index)
        {
            Index = index;
            Serial = $"DA{index + 1:D7}";
            AddInt("WidthMax", SensorWidth, SensorWidth, SensorWidth, 8, true);
            AddInt("HeightMax", SensorHeight, SensorHeight, SensorHeight, 2, true);
            AddInt("Width", SensorWidth, 64, SensorWidth, 8);
            AddInt("Height", SensorHeight, 8, SensorHeight, 2);
            AddInt("OffsetX", 0, 0, SensorWidth - 64, 8);
            AddInt("OffsetY", 0, 0, SensorHeight - 8, 2);
            AddFloat("ExposureTime", 10000, 15, 1000000);
            AddFloat("Gain", 0, 0, 20);
            AddFloat("AcquisitionFrameRate", 30, 0.1, 1000);
            // The value of this node stays at 30, because nothing ever writes it. The live rate is
            // the ResultingFrameRate property instead, which on a camera is what reading this node
            // returns.
            AddFloat("ResultingFrameRate", 30, 0.1, 1000, true);
            AddFloat("DigitalShift", 0, 0, 6);
            AddFloat("AutoExposureTimeLowerLimit", 100, 15, 1000000);
            AddFloat("AutoExposureTimeUpperLimit", 100000, 15, 1000000);
            AddEnum("PixelFormat", Mono8, Mono8, Mono10, Mono12);
            AddEnum("ExposureAuto", 0, 0, 1, 2);
            AddEnum("GainAuto", 0, 0, 1, 2);
            AddEnum("TriggerMode", 0, 0, 1);
            AddEnum("TriggerSource", 7, 0, 2, 7);
            AddEnum("TriggerActivation", 0, 0, 1, 2, 3, 4);
            AddEnum("BinningHorizontal", 1, 1, 2, 4);
            AddEnum("BinningVertical", 1, 1, 2, 4);
            AddEnum("BinningMode", 0, 0, 1);
            AddEnum("UserSetSelector", 0, 0, 1, 2, 3);
            // Here UserSetDefault is only stored, and no set is ever loaded from it. On a GenICam
            // camera, the set it selects is loaded at power-up, while this device object is
            // created once per process.
            AddEnum("UserSetDefault", 0, 0, 1, 2, 3);
            AddBool("AcquisitionFrameRateEnable", true);
            AddBool("ReverseX", false);
            AddBool("ReverseY", false);
            AddBool("DigitalShiftEnable", false);
            foreach (var command in new[] { "TriggerSoftware", "UserSetLoad", "UserSetSave", "UserDataSave" })
                Nodes[command] = new Node { Kind = NodeKind.Command };
            Nodes["DeviceModelName"] = new Node { Kind = NodeKind.String, Text = Model, ReadOnly = true };
            Nodes["DeviceSerialNumber"] = new Node { Kind = NodeKind.String, Text = Serial, ReadOnly = true };
            Nodes["DeviceUserID"] = new Node { Kind = NodeKind.String, Text = string.Empty };
            WriteFactoryCalibration();
        }

        /// <summary>The devices plugged in now (SIMCAM_COUNT of them); each keeps its state for the process.</summary>
        public static List<SimHikrobotDevice> Connected
        {
            get
            {
                lock (devices)
                {
                    int count = SimCamSettings.Count;
                    while (devices.Count < count) devices.Add(new SimHikrobotDevice(devices.Count));
                    return devices.Take(count).ToList();
                }
            }
        }

        /// <summary>A camera seen before, whether or not it is plugged in now.</summary>
        public static SimHikrobotDevice ConnectedOrKnown(int index)
        {
            lock (devices) return index < devices.Count ? devices[index] : null;
        }

        public bool IsConnected => Index < SimCamSettings.Count;

        /// <summary>Factory calibration: device and wavelength records written back to back at 0x400000.</summary>
        private void WriteFactoryCalibration()
        {
            var info = new StructCameraInfo
            {
                DeviceCode = 0x2101,
                ModelName = "BT-VNIR-H1024",
                SerialNumber = $"BTH{Index + 1:D5}",
                SensorSN = Serial,
                EnableShutter = true,
                EnableSensorShutter = false,
                EnableMcuShutter = true,
            };
            var coefficients = new float[StructCameraWaveLength.MaxCoefficients];
            coefficients[0] = 395.0f;
            coefficients[1] = 1.25f;
            coefficients[2] = 0.0001f;
            var wave = new StructCameraWaveLength
            {
                Binning = 1,
                Bands = SensorHeight,
                BandStart = 32,
                BandNumber = 448,
                PixelSize = 4.8f,
                CoefficientCount = 3,
                Coefficients = coefficients,
                FixedCount = 0,
                FixedWavelengths = new float[StructCameraWaveLength.MaxFixedWavelengths],
            };
            var bytes = StructHelper.ToBytes(info).Concat(StructHelper.ToBytes(wave)).ToArray();
            Array.Copy(bytes, Memory, bytes.Length);
        }

        private void AddInt(string name, double value, double min, double max, double inc, bool readOnly = false)
            => Nodes[name] = new Node { Kind = NodeKind.Int, Value = value, Min = min, Max = max, Inc = inc, ReadOnly = readOnly };

        private void AddFloat(string name, double value, double min, double max, bool readOnly = false)
            => Nodes[name] = new Node { Kind = NodeKind.Float, Value = value, Min = min, Max = max, ReadOnly = readOnly };

        private void AddEnum(string name, uint value, params uint[] supported)
            => Nodes[name] = new Node { Kind = NodeKind.Enum, Value = value, Supported = supported };

        private void AddBool(string name, bool value)
            => Nodes[name] = new Node { Kind = NodeKind.Bool, Value = value ? 1 : 0 };

        public double this[string name] => Nodes[name].Value;

        /// <summary>Current limits of an integer node, which depend on binning and on the other side of the region.</summary>
        public void IntLimits(string name, out double min, out double max)
        {
            var node = Nodes[name];
            min = node.Min;
            max = node.Max;
            switch (name)
            {
                case "Width": max = this["WidthMax"] - this["OffsetX"]; break;
                case "Height": max = this["HeightMax"] - this["OffsetY"]; break;
                case "OffsetX": max = this["WidthMax"] - this["Width"]; break;
                case "OffsetY": max = this["HeightMax"] - this["Height"]; break;
            }
        }

        /// <summary>
        /// The frame-rate ceiling here depends on exposure alone: 1e6 divided by the exposure in
        /// µs, capped at 1000, so 10000 µs gives 100 fps. Width, height, binning and pixel format
        /// leave it unchanged, unlike a real sensor, whose readout time grows with the region read.
        /// </summary>
        public double MaxFrameRate => Math.Min(1000.0, 1e6 / Math.Max(1.0, this["ExposureTime"]));

        public double ResultingFrameRate => this["AcquisitionFrameRateEnable"] != 0 ? Math.Min(this["AcquisitionFrameRate"], MaxFrameRate) : MaxFrameRate;

        /// <summary>Writes a node value, enforcing type, range, increment and the stream lock of the image format.</summary>
        public int Set(string name, NodeKind kind, double value)
        {
            lock (Sync)
            {
                if (!Nodes.TryGetValue(name, out var node)) return HikrobotExtern.MV_E_PARAMETER;
                bool numeric = (node.Kind == NodeKind.Int || node.Kind == NodeKind.Float) && (kind == NodeKind.Int || kind == NodeKind.Float);
                if (node.Kind != kind && !numeric) return HikrobotExtern.MV_E_PARAMETER;
                if (node.ReadOnly) return HikrobotExtern.MV_E_GC_ACCESS;
                bool formatNode = name == "Width" || name == "Height" || name == "PixelFormat" || name.StartsWith("Binning");
                if (Grabbing && formatNode) return HikrobotExtern.MV_E_GC_ACCESS;
                switch (node.Kind)
                {
                    case NodeKind.Int:
                        IntLimits(name, out var min, out var max);
                        if (value < min || value > max || (value - min) % node.Inc != 0) return HikrobotExtern.MV_E_GC_RANGE;
                        break;
                    case NodeKind.Float:
                        if (value < node.Min || value > node.Max) return HikrobotExtern.MV_E_GC_RANGE;
                        break;
                    case NodeKind.Enum:
                        if (!node.Supported.Contains((uint)value)) return HikrobotExtern.MV_E_GC_RANGE;
                        break;
                }
                double old = node.Value;
                node.Value = value;
                if (name == "BinningHorizontal") Rebin("Width", "OffsetX", "WidthMax", SensorWidth, old, value);
                if (name == "BinningVertical") Rebin("Height", "OffsetY", "HeightMax", SensorHeight, old, value);
                return HikrobotExtern.MV_OK;
            }
        }

        /// <summary>A binning change keeps the region on the sensor and rescales it to the new factor.</summary>
        private void Rebin(string size, string offset, string maxName, int sensor, double oldFactor, double newFactor)
        {
            Nodes[maxName].Value = Nodes[maxName].Min = Nodes[maxName].Max = sensor / newFactor;
            double inc = Nodes[size].Inc;
            Nodes[offset].Value = Math.Floor(Nodes[offset].Value * oldFactor / newFactor / inc) * inc;
            double newSize = Math.Floor(Nodes[size].Value * oldFactor / newFactor / inc) * inc;
            Nodes[size].Value = Math.Max(Nodes[size].Min, Math.Min(newSize, Nodes[maxName].Value - Nodes[offset].Value));
        }

        public int Execute(string name)
        {
            lock (Sync)
            {
                if (!Nodes.TryGetValue(name, out var node) || node.Kind != NodeKind.Command) return HikrobotExtern.MV_E_PARAMETER;
                uint selector = (uint)this["UserSetSelector"];
                switch (name)
                {
                    case "TriggerSoftware":
                        if (this["TriggerMode"] == 0 || this["TriggerSource"] != 7) return HikrobotExtern.MV_E_CALLORDER;
                        pendingTriggers++;
                        Monitor.PulseAll(Sync);
                        break;
                    // Saved sets are kept only in this object for the life of the process, and any
                    // selector is accepted, 0 included. Under GenICam naming, 0 is the Default set
                    // that holds factory settings, which a camera does not let a save overwrite.
                    case "UserSetSave":
                        userSets[selector] = Nodes.Where(n => n.Value.Kind != NodeKind.Command && n.Value.Kind != NodeKind.String && !n.Value.ReadOnly)
                                                  .ToDictionary(n => n.Key, n => n.Value.Value);
                        break;
                    // Loading a selector that has no saved set leaves every node as it is. So
                    // loading 0 does not bring back the constructor's values unless they were
                    // saved under 0 first, whereas a camera restores its factory settings when
                    // Default is loaded.
                    case "UserSetLoad":
                        if (Grabbing) return HikrobotExtern.MV_E_GC_ACCESS;
                        if (userSets.TryGetValue(selector, out var saved))
                        {
                            foreach (var pair in saved) Nodes[pair.Key].Value = pair.Value;
                            Rebin("Width", "OffsetX", "WidthMax", SensorWidth, 1, this["BinningHorizontal"]);
                            Rebin("Height", "OffsetY", "HeightMax", SensorHeight, 1, this["BinningVertical"]);
                        }
                        break;
                }
                return HikrobotExtern.MV_OK;
            }
        }

        public void StartStream()
        {
            lock (Sync)
            {
                Grabbing = true;
                pendingTriggers = 0;
            }
            producer = new Thread(Produce) { IsBackground = true, Name = "SimHikrobot" + Index };
            producer.Start();
        }

        public void StopStream()
        {
            lock (Sync)
            {
                Grabbing = false;
                Monitor.PulseAll(Sync);
            }
            if (producer != null && producer != Thread.CurrentThread) producer.Join();
            producer = null;
        }

        public void ClearQueue()
        {
            lock (Sync)
            {
                while (Ready.Count > 0) Marshal.FreeHGlobal(Ready.Dequeue().pBufAddr);
            }
        }

        /// <summary>Makes frames of the current format at the resulting frame rate (or one per software trigger).</summary>
        private void Produce()
        {
            var next = DateTime.UtcNow;
            while (true)
            {
                int width, height, bpp;
                uint format;
                double exposure, gain;
                bool flipX, flipY;
                lock (Sync)
                {
                    if (!Grabbing) return;
                    if (!IsConnected)
                    {
                        Grabbing = false;
                        // Reported from another thread, so a handler may close the device at once.
                        var callback = ExceptionCallback;
                        var user = ExceptionUser;
                        if (callback != null) ThreadPool.QueueUserWorkItem(_ => callback(HikrobotExtern.MV_EXCEPTION_DEV_DISCONNECT, user));
                        return;
                    }
                    if (this["TriggerMode"] != 0)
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
                        next = next.AddSeconds(1.0 / ResultingFrameRate);
                        if (next < DateTime.UtcNow) next = DateTime.UtcNow;
                    }
                    width = (int)this["Width"];
                    height = (int)this["Height"];
                    format = (uint)this["PixelFormat"];
                    bpp = format == Mono8 ? 1 : 2;
                    exposure = this["ExposureTime"];
                    gain = Math.Pow(10, this["Gain"] / 20) * (this["DigitalShiftEnable"] != 0 ? Math.Pow(2, this["DigitalShift"]) : 1);
                    flipX = this["ReverseX"] != 0;
                    flipY = this["ReverseY"] != 0;
                }
                int maxValue = format == Mono8 ? 255 : format == Mono10 ? 1023 : 4095;
                int length = width * height * bpp;
                IntPtr buffer = Marshal.AllocHGlobal(length);
                SimPattern.Fill(buffer, width, height, bpp, maxValue, exposure, gain, frameNumber, flipX, flipY);
                var frame = new HikrobotExtern.MV_FRAME_OUT
                {
                    pBufAddr = buffer,
                    stFrameInfo = new HikrobotExtern.MV_FRAME_OUT_INFO_EX
                    {
                        nWidth = (ushort)width,
                        nHeight = (ushort)height,
                        enPixelType = format,
                        nFrameNum = (uint)frameNumber++,
                        nHostTimeStamp = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond,
                        nFrameLen = (uint)length,
                    }
                };
                lock (Sync)
                {
                    // A full buffer pool drops the oldest frame, as the camera's ring does.
                    if (Ready.Count >= Math.Max(1, NodeNum)) Marshal.FreeHGlobal(Ready.Dequeue().pBufAddr);
                    Ready.Enqueue(frame);
                    Monitor.PulseAll(Sync);
                }
            }
        }
    }
}
