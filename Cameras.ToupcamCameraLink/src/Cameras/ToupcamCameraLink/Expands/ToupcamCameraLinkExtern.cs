/*
 * Wraps a Sapera LT CameraLink grab. GetServers lists frame grabber resources, the constructor
 * builds an acquisition, a one-frame buffer and a transfer from a configuration file, and Start
 * begins continuous grabbing. On each complete frame the transfer callback copies the buffer into
 * a new byte array and hands it to EndOfFrameHandler with the stored width and height. Copying and
 * Stopping are shared between that callback and Stop, so Freeze waits until any copy in progress
 * has finished. Destroy, also reached through Dispose, tears the objects down in reverse order of
 * creation.
 */
using DALSA.SaperaLT.SapClassBasic;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Cameras.ToupcamCameraLink.Expands
{
    /// <summary>
    /// One Sapera server that passed the filter in GetServers, with its resources of the single
    /// type chosen for it.
    /// </summary>
    public struct AcqServer
    {
        public string ServerName;
        public List<AcqResource> Resources;
    }

    /// <summary>
    /// Identifies one resource by server name and index; the three methods query the Sapera manager
    /// each time they are called.
    /// </summary>
    public struct AcqResource
    {
        public int Index;
        public string ServerName;
        public string ResourceName;
        public SapManager.ResourceType Type;
        public SapLocation GetLocation()
        {
            return new SapLocation(ServerName, Index);
        }
        public bool IsAvailable()
        {
            return SapManager.IsResourceAvailable(ServerName, Type, Index);
        }
        public string GetSN()
        {
            return SapManager.GetSerialNumber(GetLocation());
        }
    }

    public class ToupcamCameraLinkExtern : IDisposable
    {
        SapAcquisition Acquisition;
        SapBuffer Buffer;
        SapTransfer Transfer;
        internal static bool IsFirstInit = true;
        public int X;
        public int Y;
        public static int ComPort = 2;
        public static int ComBaudRate = 115200;
        public Action<int, int, byte[]> EndOfFrameHandler;
        public int Copying;
        public bool Stopping;
        int Width;
        int Height;

        /// <summary>
        /// False when no transfer exists; otherwise whether Sapera reports the transfer as
        /// grabbing.
        /// </summary>
        public bool Running { get { return Transfer?.Grabbing ?? false; } }


        /// <summary>
        /// Asks the Sapera manager about each server index in turn. A server is kept if it has at
        /// least one Acq resource, or if it has AcqDevice resources, no Acq resource and a name
        /// containing none of CameraLink_, LP1 or LP2. A kept server lists only its Acq resources
        /// when it has any, else only its AcqDevice resources, and each Index is the position used
        /// to query that resource's name.
        /// </summary>
        public static List<AcqServer> GetServers()
        {
            int count = SapManager.GetServerCount();
            List<AcqServer> servs = new List<AcqServer>();
            for (int i = 0; i < count; i++)
            {
                bool isAcq = SapManager.GetResourceCount(i, SapManager.ResourceType.Acq) > 0;
                bool isAcqDevice = SapManager.GetResourceCount(i, SapManager.ResourceType.AcqDevice) > 0
                    && SapManager.GetResourceCount(i, SapManager.ResourceType.Acq) == 0;

                //必须有相机资源才能使用
        
                string ServerName = SapManager.GetServerName(i);
                if (
                    !(isAcq || (isAcqDevice
                    && !ServerName.Contains("CameraLink_")
                    && !ServerName.Contains("LP1")
                    && !ServerName.Contains("LP2")))
                    )
                    continue;

                AcqServer acqServer = new AcqServer()
                {
                    ServerName = ServerName,
                    Resources = new List<AcqResource>()
                };
                SapManager.ResourceType resType = isAcq ? SapManager.ResourceType.Acq : SapManager.ResourceType.AcqDevice;
                {
                    int num = SapManager.GetResourceCount(ServerName, resType);
                    for (int j = 0; j < num; j++)
                    {
                        String acqName = SapManager.GetResourceName(ServerName, resType, j);
                        AcqResource acqResource = new AcqResource()
                        {
                            Index = j,
                            ResourceName = acqName,
                            ServerName = ServerName,
                            Type = resType
                        };
                        acqServer.Resources.Add(acqResource);
                    }
                }
                servs.Add(acqServer);
            }
            return servs;
        }

        /// <summary>
        /// Creates the acquisition from the location and configuration file, then a buffer for one
        /// frame. The buffer uses virtual memory where the location supports it and scatter-gather
        /// memory otherwise. The transfer links the two and notifies only at end of frame; it is
        /// created last, after the acquisition and buffer it joins.
        /// </summary>
        public ToupcamCameraLinkExtern(SapLocation loc, string conf)
        {
            Acquisition = new SapAcquisition(loc, conf);
            if (SapBuffer.IsBufferTypeSupported(loc, SapBuffer.MemoryType.Virtual))
            {
                Buffer = new SapBuffer(1, (SapXferNode)Acquisition, SapBuffer.MemoryType.Virtual);
            }
            else
            {
                Buffer = new SapBuffer(1, (SapXferNode)Acquisition, SapBuffer.MemoryType.ScatterGather);
            }

            Transfer = new SapAcqToBuf(Acquisition, Buffer);
            Transfer.Pairs[0].EventType = SapXferPair.XferEventType.EndOfFrame;
            Transfer.XferNotify += Transfer_XferNotify;
            Transfer.XferNotifyContext = this;
            ((SapXferNode)Acquisition).Create();
            ((SapXferNode)Buffer).Create();
            Buffer.Clear();
            Transfer.Create();
        }
        
        /// <summary>
        /// Same setup as the location constructor, with the location taken from the resource's
        /// server name and index.
        /// </summary>
        public ToupcamCameraLinkExtern(AcqResource res, string conf)
        {
            SapLocation loc = res.GetLocation();
            Acquisition = new SapAcquisition(loc, conf);
            if (SapBuffer.IsBufferTypeSupported(loc, SapBuffer.MemoryType.Virtual))
            {
                Buffer = new SapBuffer(1, (SapXferNode)Acquisition, SapBuffer.MemoryType.Virtual);
            }
            else
            {
                Buffer = new SapBuffer(1, (SapXferNode)Acquisition, SapBuffer.MemoryType.ScatterGather);
            }

            Transfer = new SapAcqToBuf(Acquisition, Buffer);
            //光谱定位--只收完整帧
            Transfer.Pairs[0].EventType = SapXferPair.XferEventType.EndOfFrame;
            Transfer.XferNotify += Transfer_XferNotify;
            Transfer.XferNotifyContext = this;
            ((SapXferNode)Acquisition).Create();
            ((SapXferNode)Buffer).Create();
            Buffer.Clear();
            Transfer.Create();
        }

        /// <summary>
        /// Width and height are stored before grabbing starts because ToBytes and GetValues size
        /// and index every frame by them, so they must match the region the camera sends. Returns
        /// false when there is no transfer.
        /// </summary>
        public bool Start(int width, int height)
        {
            Width = width;
            Height = height;
            return Transfer?.Grab() ?? false;
        }

        /// <summary>
        /// Raising Stopping first keeps the callback from starting new copies. The loop then polls
        /// every 100 ms until Copying drops to zero before the transfer is frozen, and Stopping is
        /// lowered again afterwards.
        /// </summary>
        public bool Stop()
        {
            Stopping = true;
            while (Copying > 0)
                Thread.Sleep(100);//等待完成copy
            Transfer?.Freeze();
            Stopping = false;
            return true;
        }
        
        /// <summary>
        /// Reports 0 while not grabbing or while Stop is in progress, instead of querying the
        /// transfer statistics.
        /// </summary>
        public float GetLiveFrameRate()
        {
            if (!Running || Stopping)
                return 0;
            return Transfer.FrameRateStatistics.LiveFrameRate;
        }

        /// <summary>
        /// Runs for each transfer event. A frame is passed on only while the buffer is initialized,
        /// grabbing is on and no stop is pending, and only when Sapera did not mark it as trash.
        /// Any exception from the copy or from the handler is caught and discarded here.
        /// </summary>
        private void Transfer_XferNotify(object sender, SapXferNotifyEventArgs e)
        {
            try
            { 
            if (Buffer != null && Buffer.Initialized && Running && !Stopping)
            {

                if (!e.Trash && e.EventType == SapXferPair.XferEventType.EndOfFrame)
                    EndOfFrameHandler?.Invoke(Width,Height,ToBytes());
            }
            }
            catch { }
        }

        /// <summary>
        /// Allocates a new array on each call, so every handler call receives its own copy; for
        /// example, 640 by 512 pixels at 2 bytes per pixel gives 655,360 bytes. The array is pinned
        /// while ReadRect copies the region starting at X, Y. Copying is raised around the read and
        /// lowered in finally, so Stop can wait on it even if the read throws.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] bytes = new byte[Width * Height * Buffer.BytesPerPixel];
            unsafe
            {
                fixed (byte* pD = bytes)
                {
                    IntPtr pData = (IntPtr)pD;
                    try
                    {
                        Copying++;
                        Buffer.ReadRect(X, Y, Width, Height, pData);
                    }
                    finally
                    {
                        Copying--;
                    }
                }
            }
            return bytes;
        }

        /// <summary>
        /// Uses Height as the band count and Width as the sample count. y is passed on as the
        /// column within each band row.
        /// </summary>
        public UInt16[] GetValues(byte[] frame, int y, int[] pBands)
        {
            return GetValues(frame, y, pBands, Height, Width);
        }

        public UInt16[] GetSpec(byte[] frame, int y)
        {
            return GetSpec(frame, y, Height, Width);
        }

        /// <summary>
        /// Treats the frame as rows of 16-bit values, one row per band with samples values per row,
        /// and reads column x of each listed band. For samples 640, band 3 and x 10, the value is
        /// element 3 * 640 + 10 = 1930, at byte offset 3860.
        /// </summary>
        static unsafe UInt16[] GetValues(byte[] frame, int x, int[] pBands, int bands, int samples)
        {
            UInt16[] cs = new UInt16[pBands.Length];
            fixed (byte* pFrame = frame)
            {
                UInt16* p1 = (UInt16*)((Int16*)pFrame + x);
                for (int i = 0; i < pBands.Length; i++)
                {
                    int band = pBands[i];
                    UInt16* pB = p1 + band * samples;
                    cs[i] = *pB;
                }
            }
            return cs;
        }

        /// <summary>
        /// Reads column x of every band row, stepping samples values at a time, to give one value
        /// per band in band order.
        /// </summary>
        static unsafe UInt16[] GetSpec(byte[] frame, int x, int bands, int samples)
        {
            UInt16[] cs = new UInt16[bands];
            fixed (byte* pFrame = frame)
            {
                UInt16* pB = (UInt16*)((Int16*)pFrame + x);
                for (int i = 0; i < bands; i++)
                {
                    cs[i] = *pB;
                    pB += samples;
                }
            }
            return cs;
        }

        /// <summary>
        /// Does nothing when the buffer is absent or not initialized.
        /// </summary>
        public void ClearBuffer()
        {
            if (Buffer != null && Buffer.Initialized)
                Buffer.Clear();
        }

        /// <summary>
        /// Stops grabbing first if needed. It then destroys the transfer before the buffer and
        /// acquisition it links, each only if it reports itself initialized.
        /// </summary>
        public void Destroy()
        {
            if (Running)
            {
                Stop();
            }

            if (Transfer != null && Transfer.Initialized)
            {
                Transfer.Destroy();
            }

            if (Buffer != null && Buffer.Initialized)
            {
                Buffer.Destroy();
            }

            if (Acquisition != null && Acquisition.Initialized)
            {
                Acquisition.Destroy();
            }
        }

        public void Dispose()
        {
            Destroy();
        }
    }
}
