/*
 * Wraps a Sapera LT acquisition into a grab pipeline. A static scan lists servers and their
 * resources, a constructor builds the acquisition, a one-frame buffer and a transfer, and Start
 * begins grabbing. Each end-of-frame callback copies the buffer into a byte array for
 * EndOfFrameHandler. The shared Copying counter and Stopping flag let Stop wait for in-flight
 * copies before freezing the transfer. Static helpers read 16-bit values from a copied frame laid
 * out as Bands rows of Samples columns.
 */
using DALSA.SaperaLT.SapClassBasic;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Cameras.ZenlanoCameraLink.Expands
{
    /// <summary>
    /// Identifies one Sapera resource by server name, index and type; its helpers pass those values
    /// straight to SapManager.
    /// </summary>
    public struct AcqResource
    {
        public int Index;
        public string ServerName;
        public string ResourceName;
        public SapManager.ResourceType Type;

        public SapLocation GetLocation() { return new SapLocation(ServerName, Index); }
        public bool IsAvailable() { return SapManager.IsResourceAvailable(ServerName, Type, Index); }
        public string GetSN() { return SapManager.GetSerialNumber(GetLocation()); }
    }

    public class ZenlanoCameraLinkExtern : IDisposable
    {
        internal static bool IsFirstInit = true;
        public static int ComPort = 2;
        public static int ComBaudRate = 115200;

        private SapAcquisition Acquisition;
        private SapBuffer Buffer;
        private SapTransfer Transfer;

        public int X;
        public int Y;
        public int Width = 640;
        public int Height = 512;
        /// <summary>
        /// A frame's rows are bands and its columns samples, so Bands and Samples mirror Height and
        /// Width as last set by Start or the defaults.
        /// </summary>
        public int Bands { get { return Height; } }
        public int Samples { get { return Width; } }
        /// <summary>
        /// False before the transfer exists or while it is not grabbing.
        /// </summary>
        public bool Running { get { return Transfer?.Grabbing ?? false; } }

        // 添加回调委托字段
        public Action<byte[]> EndOfFrameHandler;
        public int Copying = 0; // 记录正在都取的数量
        public bool Stopping = false; // true = 停止中

        #region 相机连接管理

        /// <summary>
        /// Visits every server by index and keeps those with Acq resources, or with only AcqDevice
        /// resources under a name free of the excluded substrings; each kept server lists all
        /// resources of the matching type with their index.
        /// </summary>
        public static List<AcqServer> GetServers()
        {
            int serverCount = SapManager.GetServerCount();
            List<AcqServer> listServer = new List<AcqServer>();
            for (int i = 0; i < serverCount; i++)
            {
                bool serverCamera = SapManager.GetResourceCount(i, SapManager.ResourceType.Acq) > 0;
                bool serverCameraLinkAcq =
                    SapManager.GetResourceCount(i, SapManager.ResourceType.AcqDevice) > 0 &&
                    SapManager.GetResourceCount(i, SapManager.ResourceType.Acq) == 0;

                string name = SapManager.GetServerName(i);
                // A server with Acq resources is kept whatever its name, while a device-only
                // server whose name contains CameraLink_ is skipped.
                if (serverCamera || (serverCameraLinkAcq
                    && !name.Contains("CameraLink_")
                    && !name.Contains("LP1")
                    && !name.Contains("LP2")
                ))
                {
                    AcqServer server = new AcqServer() { ServerName = name, Resources = new List<AcqResource>() };
                    SapManager.ResourceType resourceType = serverCamera ? SapManager.ResourceType.Acq : SapManager.ResourceType.AcqDevice;
                    int resourceCount = SapManager.GetResourceCount(name, resourceType);
                    for (int j = 0; j < resourceCount; j++)
                    {
                        string resourceName = SapManager.GetResourceName(name, resourceType, j);
                        AcqResource resource = new AcqResource() { Index = j, ResourceName = resourceName, ServerName = name, Type = resourceType };
                        server.Resources.Add(resource);
                    }
                    listServer.Add(server);
                }
            }
            return listServer;
        }

        /// <summary>
        /// Configures the objects before Create. The buffer holds one frame, in scatter-gather
        /// physical memory when the location supports it. The transfer reports end of frame to
        /// Transfer_XferNotify with this as context.
        /// </summary>
        public ZenlanoCameraLinkExtern(SapLocation loc, string conf)
        {
            Acquisition = new SapAcquisition(loc, conf);
            if (SapBuffer.IsBufferTypeSupported(loc, SapBuffer.MemoryType.ScatterGatherPhysical))
                Buffer = new SapBuffer(1, Acquisition, SapBuffer.MemoryType.ScatterGatherPhysical);
            else
                Buffer = new SapBuffer(1, Acquisition, SapBuffer.MemoryType.Default);

            Transfer = new SapAcqToBuf(Acquisition, Buffer);
            Transfer.Pairs[0].EventType = SapXferPair.XferEventType.EndOfFrameInterline;
            Transfer.XferNotify += Transfer_XferNotify;
            Transfer.XferNotifyContext = this;

            Acquisition.SignalNotify += Acquisition_SignalNotify;
            Acquisition.SignalNotifyContext = this;
            // The buffer and transfer were built on the acquisition, so they are created after it;
            // Clear zeroes the buffer before the first grab.
            Acquisition.Create();
            Buffer.Create();
            Buffer.Clear();
            Transfer.Create();
        }

        /// <summary>
        /// Same setup as the location constructor, with the location taken from the resource's
        /// server name and index.
        /// </summary>
        public ZenlanoCameraLinkExtern(AcqResource res, string conf)
        {
            SapLocation loc = res.GetLocation();
            Acquisition = new SapAcquisition(loc, conf);
            if (SapBuffer.IsBufferTypeSupported(loc, SapBuffer.MemoryType.ScatterGatherPhysical))
                Buffer = new SapBuffer(1, Acquisition, SapBuffer.MemoryType.ScatterGatherPhysical);
            else
                Buffer = new SapBuffer(1, Acquisition, SapBuffer.MemoryType.Default);

            Transfer = new SapAcqToBuf(Acquisition, Buffer);
            Transfer.Pairs[0].EventType = SapXferPair.XferEventType.EndOfFrameInterline;
            Transfer.XferNotify += Transfer_XferNotify;
            Transfer.XferNotifyContext = this;

            Acquisition.SignalNotify += Acquisition_SignalNotify;
            Acquisition.SignalNotifyContext = this;
            Acquisition.Create();
            Buffer.Create();
            Buffer.Clear();
            Transfer.Create();
        }

        /// <summary>
        /// Sets the readout size used by ToBytes, GetValues and GetSpec, then starts grabbing.
        /// Returns false when the transfer is null or Grab reports failure.
        /// </summary>
        public bool Start(int width, int height)
        {
            Width = width;
            Height = height;
            return Transfer?.Grab() ?? false;
        }

        /// <summary>
        /// Raises Stopping so new callbacks skip the copy, polls every 100 ms until Copying reaches
        /// zero, then freezes the transfer; it always returns true.
        /// </summary>
        public bool Stop()
        {
            Stopping = true;
            Thread.MemoryBarrier();
            while (Volatile.Read(ref Copying) > 0) Thread.Sleep(100);
            Transfer?.Freeze();
            Stopping = false;
            return true;
        }

        /// <summary>
        /// Reports zero while not grabbing or while Stop is draining copies.
        /// </summary>
        public float GetLiveFrameRate()
        {
            if (!Running || Stopping) return 0;
            return Transfer.FrameRateStatistics.LiveFrameRate;
        }

        #region Event Function

        private void Acquisition_SignalNotify(object sender, SapSignalNotifyEventArgs e)
        {

        }

        /// <summary>
        /// Copies only for a non-trash end-of-frame event, with a handler set, the buffer created,
        /// grabbing on and no Stop pending. The handler runs after Copying is lowered, so a slow
        /// handler does not hold up Stop. Any exception from the copy or the handler is swallowed.
        /// </summary>
        private void Transfer_XferNotify(object sender, SapXferNotifyEventArgs e)
        {
            try
            {
                byte[] frame = null;
                // Copying is raised before Stopping is read, so Stop cannot freeze between the
                // check and the copy.
                Interlocked.Increment(ref Copying);
                try
                {
                    if (EndOfFrameHandler != null && Buffer != null && Buffer.Initialized && Running && !Volatile.Read(ref Stopping) && !e.Trash &&
                        e.EventType == SapXferPair.XferEventType.EndOfFrameInterline)
                        frame = ToBytes();
                }
                finally { Interlocked.Decrement(ref Copying); }
                if (frame != null) EndOfFrameHandler?.Invoke(frame);
            }
            catch { }
        }

        #endregion
        /// <summary>
        /// Reads the Width by Height rectangle at X, Y into a new array pinned for ReadRect. For
        /// example, 640 by 512 at 2 bytes per pixel gives 655,360 bytes.
        /// </summary>
        public unsafe byte[] ToBytes()
        {
            byte[] data = new byte[Width * Height * Buffer.BytesPerPixel];

            fixed (byte* pdat = data)
            {
                IntPtr ptr = (IntPtr)pdat;

                try
                {
                    // Counted here too, so a direct call also holds off Stop's freeze; from the
                    // callback the count briefly reaches two.
                    Interlocked.Increment(ref Copying);
                    Buffer.ReadRect(X, Y, Width, Height, ptr);
                }
                finally { Interlocked.Decrement(ref Copying); }
            }
            return data;
        }
      
        /// <summary>
        /// Reads the chosen bands at column y of a frame copied at the current size.
        /// </summary>
        public ushort[] GetValues(byte[] frame, int y, int[] pBands)
        {
            return GetValues(frame, y, pBands, Bands, Samples);
        }


        #endregion

        #region 光谱数据提取

        public ushort[] GetSpec(byte[] frame, int y)
        {
            return GetSpec(frame, y, Bands, Samples);
        }
        #endregion

        #region 静态方法

        /// <summary>
        /// Treats the frame as 16-bit values, with band b at element b * samples + x. With samples
        /// 640, x 10 and band 3, the value is element 1930, which is bytes 3860 and 3861.
        /// </summary>
        private static unsafe ushort[] GetValues(byte[] frame, int x, int[] pBands, int bands, int samples)
        {
            ushort[] result = new ushort[pBands.Length];
            fixed (byte* pdat = frame)
            {
                ushort* srcPdat = (ushort*)((short*)pdat + x);
                for (int i = 0; i < pBands.Length; i++)
                {
                    int band = pBands[i];
                    ushort* pixelPdat = srcPdat + band * samples;
                    result[i] = *pixelPdat;
                }
            }
            return result;
        }

        /// <summary>
        /// Starts at column x and steps samples elements per band, returning one value per band in
        /// band order.
        /// </summary>
        private static unsafe ushort[] GetSpec(byte[] frame, int x, int bands, int samples)
        {
            ushort[] result = new ushort[bands];
            fixed (byte* pdat = frame)
            {
                ushort* srcPdat = (ushort*)((short*)pdat + x);

                for (int i = 0; i < bands; i++)
                {
                    result[i] = *srcPdat;
                    srcPdat += samples;
                }
            }
            return result;
        }
        #endregion

        public void ClearBuffer()
        {
            if (Buffer != null && Buffer.Initialized) Buffer.Clear();
        }

        /// <summary>
        /// Stops a running grab first so pending copies drain. It then destroys the transfer,
        /// buffer and acquisition in reverse of creation, each only if it was created.
        /// </summary>
        public void Destroy()
        {
            if (Running) Stop();

            if (Transfer != null && Transfer.Initialized) Transfer.Destroy();
            if (Buffer != null && Buffer.Initialized) Buffer.Destroy();
            if (Acquisition != null && Acquisition.Initialized) Acquisition.Destroy();
        }

        public void Dispose()
        {
            Destroy();
        }
    }
}
