// Stand-in for the frame grabber's SDK (DALSA Sapera LT, SapClassBasic): one simulated CameraLink board.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace DALSA.SaperaLT.SapClassBasic
{
    /// <summary>
    /// Simulates one frame-grabber board for code written against the Sapera LT classes. SapManager
    /// reports a fixed list of two servers, where only the second holds an acquisition resource,
    /// and tracks which resources are claimed. SapAcquisition.Create claims its location,
    /// SapBuffer.Create needs its source node already created, and SapTransfer.Create needs both,
    /// so they are created in that order. Grab starts a background thread that calls ReadFrame,
    /// which asks each simulated camera library in turn for a frame, keeps the first one found in
    /// the buffer and raises XferNotify. Freeze stops that thread and waits for it unless called
    /// from it; libraries that fail to load are dropped from the list for the rest of the process.
    /// </summary>
    public static class SapManager
    {
        public enum ResourceType { Acq, AcqDevice }

        // Server 0 is the host itself, server 1 the board with its one CameraLink input.
        static readonly string[] servers = { "System", "Xtium-CL_MX4_1" };
        static readonly string[][] acqResources = { new string[0], new[] { "CameraLink Full Mono #1" } };
        static readonly HashSet<string> inUse = new HashSet<string>();

        public static int GetServerCount() { return servers.Length; }

        public static string GetServerName(int serverIndex)
        {
            return serverIndex >= 0 && serverIndex < servers.Length ? servers[serverIndex] : null;
        }

        public static int GetResourceCount(int serverIndex, ResourceType type)
        {
            return GetResourceCount(GetServerName(serverIndex), type);
        }

        public static int GetResourceCount(string serverName, ResourceType type)
        {
            int i = Array.IndexOf(servers, serverName);
            return i < 0 || type != ResourceType.Acq ? 0 : acqResources[i].Length;
        }

        public static string GetResourceName(string serverName, ResourceType type, int resourceIndex)
        {
            int i = Array.IndexOf(servers, serverName);
            if (i < 0 || resourceIndex < 0 || resourceIndex >= GetResourceCount(serverName, type)) return null;
            return acqResources[i][resourceIndex];
        }

        public static bool IsResourceAvailable(string serverName, ResourceType type, int resourceIndex)
        {
            lock (inUse)
                return GetResourceName(serverName, type, resourceIndex) != null && !inUse.Contains(serverName + "/" + resourceIndex);
        }

        public static string GetSerialNumber(SapLocation location)
        {
            return location.ServerName == servers[1] ? "S1178054" : string.Empty;
        }

        internal static bool Claim(SapLocation location)
        {
            lock (inUse)
                return GetResourceName(location.ServerName, ResourceType.Acq, location.ResourceIndex) != null
                    && inUse.Add(location.ServerName + "/" + location.ResourceIndex);
        }

        internal static void Release(SapLocation location)
        {
            lock (inUse) inUse.Remove(location.ServerName + "/" + location.ResourceIndex);
        }
    }

    public class SapLocation
    {
        public SapLocation(string serverName, int resourceIndex)
        {
            ServerName = serverName;
            ResourceIndex = resourceIndex;
        }

        public string ServerName { get; }
        public int ResourceIndex { get; }
    }

    public abstract class SapXferNode
    {
        public bool Initialized { get; protected set; }
        public abstract bool Create();
        public abstract bool Destroy();
    }

    public delegate void SapSignalNotifyHandler(object sender, SapSignalNotifyEventArgs args);
    public delegate void SapXferNotifyHandler(object sender, SapXferNotifyEventArgs args);

    public class SapSignalNotifyEventArgs : EventArgs { }

    public class SapXferNotifyEventArgs : EventArgs
    {
        internal SapXferNotifyEventArgs(bool trash, SapXferPair.XferEventType eventType)
        {
            Trash = trash;
            EventType = eventType;
        }

        public bool Trash { get; }
        public SapXferPair.XferEventType EventType { get; }
    }

    /// <summary>
    /// The board's CameraLink input: the camera on the cable is the one whose serial control is
    /// open; each simulated camera library hands its frames over through CamLinkSim_Frame.
    /// </summary>
    public class SapAcquisition : SapXferNode
    {
        [DllImport("CamTHCL.dll", EntryPoint = "CamLinkSim_Frame")]
        static extern int ZenlanoCable([In, Out] byte[] dst, int capacity, out int width, out int height, out int bits, out float fps);

        [DllImport("CamTCL.dll", EntryPoint = "CamLinkSim_Frame")]
        static extern int ToupcamCable([In, Out] byte[] dst, int capacity, out int width, out int height, out int bits, out float fps);

        delegate int Cable(byte[] dst, int capacity, out int width, out int height, out int bits, out float fps);
        static readonly List<Cable> cables = new List<Cable> { ZenlanoCable, ToupcamCable };

        readonly SapLocation location;
        readonly string configFile;

        public SapAcquisition(SapLocation location, string configFile)
        {
            this.location = location;
            this.configFile = configFile;
        }

        public event SapSignalNotifyHandler SignalNotify;
        public object SignalNotifyContext { get; set; }

        /// <summary>Needs the resource free and the camera configuration file present.</summary>
        public override bool Create()
        {
            if (Initialized) return true;
            // The configuration file is only checked for existence and never read here, whereas
            // Sapera LT loads the camera settings from it.
            if (string.IsNullOrEmpty(configFile) || !File.Exists(configFile)) return false;
            if (!SapManager.Claim(location)) return false;
            Initialized = true;
            return true;
        }

        public override bool Destroy()
        {
            if (!Initialized) return false;
            SapManager.Release(location);
            Initialized = false;
            return true;
        }

        /// <summary>
        /// Takes the next frame from the camera on the cable into the buffer. Returns the camera's
        /// frame rate, or 0 when no camera sends.
        /// </summary>
        internal float ReadFrame(SapBuffer buffer)
        {
            lock (cables)
            {
                foreach (var cable in cables.ToArray())
                {
                    try
                    {
                        if (cable(buffer.Data, buffer.Data.Length, out int w, out int h, out int bits, out float fps) == 0) continue;
                        int bpp = (bits + 7) / 8;
                        if (buffer.Data.Length < w * h * bpp)
                        {
                            buffer.Data = new byte[w * h * bpp];
                            if (cable(buffer.Data, buffer.Data.Length, out w, out h, out bits, out fps) == 0 || buffer.Data.Length < w * h * (bits + 7) / 8) continue;
                        }
                        buffer.SetFrame(w, h, (bits + 7) / 8);
                        return fps;
                    }
                    catch (DllNotFoundException) { cables.Remove(cable); }
                    catch (EntryPointNotFoundException) { cables.Remove(cable); }
                }
            }
            return 0;
        }
    }

    public class SapBuffer : SapXferNode
    {
        public enum MemoryType { Default, ScatterGather, ScatterGatherPhysical, Virtual }

        readonly SapXferNode source;
        int width, height, bytesPerPixel = 1;
        internal byte[] Data = new byte[0];

        /// <summary>
        /// This stub ignores count and type and allocates no memory until the first frame arrives,
        /// unlike Sapera LT, which allocates count buffers of the given memory type.
        /// </summary>
        public SapBuffer(int count, SapXferNode srcNode, MemoryType type)
        {
            source = srcNode;
        }

        /// <summary>Physically contiguous scatter-gather memory needs the board's kernel driver, which the simulated board lacks.</summary>
        public static bool IsBufferTypeSupported(SapLocation location, MemoryType type)
        {
            return type != MemoryType.ScatterGatherPhysical;
        }

        public int BytesPerPixel { get { return bytesPerPixel; } }

        public override bool Create()
        {
            if (source == null || !source.Initialized) return false;
            Initialized = true;
            return true;
        }

        public override bool Destroy()
        {
            if (!Initialized) return false;
            Initialized = false;
            return true;
        }

        public bool Clear()
        {
            Array.Clear(Data, 0, Data.Length);
            return Initialized;
        }

        internal void SetFrame(int w, int h, int bpp)
        {
            width = w;
            height = h;
            bytesPerPixel = bpp;
        }

        /// <summary>Copies the given rectangle of the last frame, row by row, to dst.</summary>
        public bool ReadRect(int x, int y, int width, int height, IntPtr dst)
        {
            if (!Initialized || x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > this.width || y + height > this.height) return false;
            int rowBytes = width * bytesPerPixel;
            for (int row = 0; row < height; row++)
                Marshal.Copy(Data, ((y + row) * this.width + x) * bytesPerPixel, dst + row * rowBytes, rowBytes);
            return true;
        }
    }

    public class SapXferPair
    {
        public enum XferEventType { EndOfFrame, EndOfFrameInterline }

        public XferEventType EventType { get; set; }
    }

    public class SapXferFrameRateInfo
    {
        public float LiveFrameRate { get; internal set; }
    }

    /// <summary>Grab() moves frames from the acquisition into the buffer on its own thread and notifies each one until Freeze().</summary>
    public class SapTransfer
    {
        readonly SapAcquisition acquisition;
        readonly SapBuffer buffer;
        Thread thread;
        volatile bool freeze;

        protected SapTransfer(SapAcquisition acquisition, SapBuffer buffer)
        {
            this.acquisition = acquisition;
            this.buffer = buffer;
        }

        public SapXferPair[] Pairs { get; } = { new SapXferPair() };
        public event SapXferNotifyHandler XferNotify;
        public object XferNotifyContext { get; set; }
        public bool Initialized { get; private set; }
        public bool Grabbing { get; private set; }
        public SapXferFrameRateInfo FrameRateStatistics { get; } = new SapXferFrameRateInfo();

        public bool Create()
        {
            Initialized = acquisition.Initialized && buffer.Initialized;
            return Initialized;
        }

        public bool Destroy()
        {
            if (Grabbing) Freeze();
            bool was = Initialized;
            Initialized = false;
            return was;
        }

        public bool Grab()
        {
            if (!Initialized || Grabbing) return false;
            freeze = false;
            Grabbing = true;
            thread = new Thread(Run) { IsBackground = true, Name = "SapTransfer" };
            thread.Start();
            return true;
        }

        public bool Freeze()
        {
            if (!Grabbing) return false;
            freeze = true;
            if (Thread.CurrentThread != thread) thread.Join();
            return true;
        }

        void Run()
        {
            var clock = Stopwatch.StartNew();
            double next = 0, last = -1;
            while (!freeze)
            {
                float fps = acquisition.ReadFrame(buffer);
                if (fps > 0)
                {
                    double now = clock.Elapsed.TotalMilliseconds;
                    if (last >= 0 && now > last) FrameRateStatistics.LiveFrameRate = (float)(1000 / (now - last));
                    last = now;
                    XferNotify?.Invoke(this, new SapXferNotifyEventArgs(false, Pairs[0].EventType));
                }
                // The camera sets the pace; with no camera on the cable the input is polled.
                next = Math.Max(next + (fps > 0 ? 1000 / fps : 50), clock.Elapsed.TotalMilliseconds - 1000);
                int wait = (int)(next - clock.Elapsed.TotalMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
            }
            FrameRateStatistics.LiveFrameRate = 0;
            Grabbing = false;
        }
    }

    public class SapAcqToBuf : SapTransfer
    {
        public SapAcqToBuf(SapAcquisition acquisition, SapBuffer buffer) : base(acquisition, buffer) { }
    }
}
