/*
 * Wraps the native CamTCL.dll camera-control library in one managed class. The static Init opens a
 * connection and returns an instance that owns the native handle, and each instance member
 * forwards to a matching CamL_ export with that handle. Before calling native code, nearly every
 * wrapper checks the handle through ok(). If the handle is null, invalid or closed, the wrapper
 * returns a neutral value instead: 0, false, empty strings, or -1 for Bitdepth. Long transfers
 * report progress through one static callback, which finds the owning instance by an integer id
 * kept in a static dictionary. Dispose or Close releases the handle, which calls CamL_UnInit, and
 * unregisters that id.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using Microsoft.Win32.SafeHandles;
/// <summary>
/// Instances come only from Init, because the constructor is private. A null result from Init means
/// the native open failed and no instance was made. Disposal ends the useful life of an instance:
/// after it, getters read as their fallback values and setters do nothing, and neither throws.
/// Nothing here locks around the native calls or the shared dictionary, so callers that use one
/// instance from several threads must serialise access themselves.
/// </summary>
internal class ToupcamCameraCmd : IDisposable
{
    //快门下内参
    public const int AETARGET_MIN = 0x10;
    /// <summary>
    /// Upper bound of the target range whose lower bound is the constant above; the default on the
    /// next line lies between the two. No member of this class checks any value against these three
    /// limits.
    /// </summary>
    public const int AETARGET_MAX = 0xDC;
    public const int AETARGET_DEF = 0x78;
    //图像位深
    public const int BITDEPTH_MIN = 8;
    /// <summary>
    /// With the minimum above, this bounds bit depths from 8 to 16. The Bitdepth setter forwards
    /// any value without checking it, so IsSupportBitdepth is the way to test a depth against the
    /// connected camera.
    /// </summary>
    public const int BITDEPTH_MAX = 16;
    //图像Bin
    public const int BIN_MIN = 1;
    /// <summary>
    /// With the minimum above, this bounds bin values from 1 to 1000. Like the other limits here,
    /// it is not enforced by Bin, which forwards any value; IsSupportBin asks the camera instead.
    /// </summary>
    public const int BIN_MAX = 1000;
    /// <summary>
    /// Binds the C runtime memcpy exported by ntdll.dll, with a pointer-sized byte count. It copies
    /// count bytes from src to dest between raw addresses. The caller owns both blocks, must make
    /// sure each holds at least count bytes, and must not let them overlap, because memcpy gives no
    /// result for overlapping ranges.
    /// </summary>
    [DllImport("ntdll.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void memcpy(IntPtr dest, IntPtr src, IntPtr count);
    /// <summary>
    /// Owns the native connection handle so the runtime releases it once, whether the wrapper is
    /// disposed or collected. Deriving from SafeHandleZeroOrMinusOneIsInvalid makes a returned
    /// value of 0 or -1 count as invalid, which Init relies on to detect a failed open. Passing
    /// this type through P/Invoke also keeps the handle from being released while a native call is
    /// still using it.
    /// </summary>
    public class SafeCamLHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        [DllImport("CamTCL.dll", EntryPoint = "CamL_UnInit", ExactSpelling = true)]
        private static extern void CamL_UnInit(IntPtr h);
        /// <summary>
        /// The interop marshaller needs this parameterless constructor, because it builds the
        /// object itself when CamL_Init returns. Passing true marks the handle as owned, so
        /// ReleaseHandle runs when the handle is released.
        /// </summary>
        public SafeCamLHandle() : base(true) { }
        /// <summary>
        /// Called by the runtime once, when the handle is released and no call still holds it. It
        /// returns true on every path, so a problem inside CamL_UnInit is never reported as a
        /// release failure.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        protected override bool ReleaseHandle()
        {
            CamL_UnInit(handle);
            return true;
        }
    }
    /// <summary>
    /// The single native handle this instance talks through. ok() tests it before native calls, and
    /// disposing it switches every later call to its fallback value.
    /// </summary>
    private SafeCamLHandle handle_ = null;
    /// <summary>
    /// Key of this instance in map_. It is also passed to native code as the ctx pointer of each
    /// transfer, so progress reports can be routed back here.
    /// </summary>
    private int id_ = 0;
    /// <summary>
    /// The caller's progress delegate for the transfer most recently started on this instance.
    /// Every Read, Write and Update call overwrites it, even with null, so only one progress
    /// listener is active per instance at a time.
    /// </summary>
    private DelegateProgressCallback funP_ = null;
    /// <summary>
    /// Holds the delegate handed to native code as a function pointer. Keeping it in a field keeps
    /// it reachable by the garbage collector while this instance lives; a delegate referenced only
    /// from native code could otherwise be collected during a transfer.
    /// </summary>
    private PROGRESS_CALLBACK cb_ = null;
    /// <summary>
    /// Last id handed out, shared by all instances. It is incremented with Interlocked, so
    /// constructors running on different threads never get the same id. Because it starts at 0, the
    /// first instance gets id 1.
    /// </summary>
    private static int sid_ = 0;
    /// <summary>
    /// Maps the id of each registered instance to that instance, which lets the static
    /// ProgressCallback route native reports. The constructor adds the entry and Dispose() removes
    /// it; the finalizer path does not touch it.
    /// </summary>
    private static Dictionary<int, object> map_ = new Dictionary<int, object>();
    /// <summary>
    /// Converts a row width in bits to bytes, padded up to a multiple of 4 bytes (32 bits). Adding
    /// 31 and masking with ~31 rounds up to the next multiple of 32, and dividing by 8 turns bits
    /// into bytes. For example, 24 bits gives 55 &amp; ~31 = 32, so 4 bytes. 100 bits gives 131
    /// &amp; ~31 = 128, so 16 bytes. An exact multiple such as 64 gives 95 &amp; ~31 = 64, so 8
    /// bytes.
    /// </summary>
    public static int TDIBWIDTHBYTES(int bits)
    {
        return (((bits) + 31) & ~31) / 8;		/* divide by 8 to convert bits to bytes */
    }
    /// <summary>
    /// Alias for Dispose(), so the object can be shut down under either name. A repeated call
    /// releases nothing further: disposing an already disposed SafeHandle does nothing, and
    /// removing an id that is no longer in map_ simply returns false.
    /// </summary>
    public void Close()
    {
        Dispose();
    }
    /// <summary>
    /// The order matters. The native handle is released first. The id is then dropped from map_, so
    /// any later native report carrying this id is ignored by ProgressCallback. Last, the finalizer
    /// is suppressed, because there is nothing left for it to release.
    /// </summary>
    public void Dispose()
    {
        // Dispose of unmanaged resources. 
        Dispose(true);
        // Suppress finalization. 
        map_.Remove(id_);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Gatekeeper for the native calls. It returns false when no handle was set, when the native
    /// open produced 0 or -1, or when the handle has already been closed by Dispose.
    /// </summary>
    private bool ok()
    {
        if (handle_ == null || handle_.IsInvalid || handle_.IsClosed)
            return false;
        return true;
    }
    /// <summary>
    /// Reached only from Init, with a handle that has already passed the validity check. The new
    /// instance is registered in map_ under a fresh id. Dictionary.Add would throw on a duplicate
    /// key, and the atomic counter prevents duplicates.
    /// </summary>
    private ToupcamCameraCmd(SafeCamLHandle h)
    {
        handle_ = h;
        id_ = Interlocked.Increment(ref sid_);
        map_.Add(id_, this);
    }
    /// <summary>
    /// Runs only if Dispose() was never called. It releases the native handle through
    /// Dispose(false).
    /// </summary>
    ~ToupcamCameraCmd()
    {
        Dispose(false);
    }
    /// <summary>
    /// Shared release path for Dispose() and the finalizer. The disposing flag is not consulted, so
    /// both paths dispose the SafeHandle, and that in turn calls CamL_UnInit once. A handle that
    /// was never valid is left alone.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (handle_ != null && !handle_.IsInvalid)
            handle_.Dispose();
    }
    /// <summary>
    /// Static entry point that native code calls during long transfers. ctx carries the id that the
    /// starting call passed as (IntPtr)id_, and ToInt32 recovers it. For example, an instance with
    /// id 3 passes 3; the lookup finds that instance and forwards result and step to its funP_.
    /// Reports for an id no longer in map_, such as a disposed instance, are dropped without error,
    /// and so are reports for an instance with no callback set.
    /// </summary>
    private static void ProgressCallback(IntPtr ctx, int result, int step)
    {
        object p;
        if (map_.TryGetValue(ctx.ToInt32(), out p) && p != null)
        {
            // The as-cast gives null for an entry of any other type, and the next check then
            // treats it like a missing callback.
            ToupcamCameraCmd h = p as ToupcamCameraCmd;
            if (h != null && h.funP_ != null)
            {
                // Invoked synchronously inside the native callback, so the caller's delegate runs
                // on whatever thread the native library uses to report progress.
                h.funP_(result, step);
            }
        }
    }
#region Dll-Import & Function
    /// <summary>
    /// Every CamL_ import in this region names this constant, so changing it moves all of them at
    /// once. The exception is CamL_UnInit in SafeCamLHandle, which spells out the library name
    /// itself.
    /// </summary>
    private const string dll = "CamTCL.dll";
    /// <summary>
    /// Cdecl means the caller cleans the stack, matching these exports. ExactSpelling makes the
    /// runtime look up the entry-point name exactly as written, without trying A or W suffixes.
    /// </summary>
    [DllImport(dll, EntryPoint = "CamL_Init", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern SafeCamLHandle CamL_Init(Int32 portNum, Int32 baudRate);
    /// <summary>
    /// Opens the native connection with the given port number and baud rate, then wraps it. It
    /// returns null instead of throwing when the marshalled handle is null, 0, -1 or already
    /// closed, so callers must check the result before using it.
    /// </summary>
    public static ToupcamCameraCmd Init(Int32 portNum, Int32 baudRate)
    {
        SafeCamLHandle h = CamL_Init(portNum, baudRate);
        if ((h == null) || h.IsInvalid || h.IsClosed)
        {
            return null;
        }
        return new ToupcamCameraCmd(h);
    }
    [DllImport(dll, EntryPoint = "CamL_GetFpgaVersion", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_GetFpgaVersion(SafeCamLHandle h,
        StringBuilder fpgaVer, StringBuilder fpgaDate);
    /// <summary>
    /// Both outputs start as empty strings, so they are set on every path. They receive the native
    /// text only when the native call returns true; GetModel, by contrast, copies its buffer
    /// whatever the result.
    /// </summary>
    public bool GetFpgaVersion(out string fpgaVer, out string fpgaDate)
    {
        fpgaVer = String.Empty;
        fpgaDate = String.Empty;
        if (!ok())
            return false;
        // Each builder is marshalled as a writable buffer with a capacity of 16 characters. After
        // the call, the text up to the first null character is copied back into the builder.
        StringBuilder fv = new StringBuilder(16);
        StringBuilder fd = new StringBuilder(16);
        bool r = CamL_GetFpgaVersion(handle_, fv, fd);
        if (r)
        {
            fpgaVer = fv.ToString();
            fpgaDate = fd.ToString();
        }
        return r;
    }
    [DllImport(dll, EntryPoint = "CamL_GetModel", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_GetModel(SafeCamLHandle h, StringBuilder mn);
    /// <summary>
    /// Returns the native success flag. model receives the buffer contents even when that flag is
    /// false, so on failure it holds whatever the buffer held after the call; check the return
    /// value before trusting the string.
    /// </summary>
    public bool GetModel(out string model)
    {
        if (!ok())
        {
            model = String.Empty;
            return false;
        }
        // A 32-character buffer for the model name, twice the size used for the FPGA strings.
        StringBuilder md = new StringBuilder(32);
        bool r = CamL_GetModel(handle_, md);
        model = md.ToString();
        return r;
    }
    [DllImport(dll, EntryPoint = "CamL_SetPN", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetPN(SafeCamLHandle h, String pn);
    /// <summary>
    /// On a closed or invalid handle, the method returns before it validates pn. A null or empty pn
    /// therefore throws only while the camera is open. An empty string raises the same
    /// ArgumentNullException as null.
    /// </summary>
    public void SetPN(String pn)
    {
        if (!ok())
            return;
        if (String.IsNullOrEmpty(pn))
            throw new ArgumentNullException("pn");
        CamL_SetPN(handle_, pn);
    }
    [DllImport(dll, EntryPoint = "CamL_GetPN", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_GetPN(SafeCamLHandle h, StringBuilder pn);
    /// <summary>
    /// Uses a 64-character buffer. As in GetModel, pn receives the buffer text whatever the native
    /// result.
    /// </summary>
    public bool GetPN(out string pn)
    {
        if (!ok())
        {
            pn = String.Empty;
            return false;
        }
        StringBuilder pd = new StringBuilder(64);
        bool r = CamL_GetPN(handle_, pd);
        pn = pd.ToString();
        return r;
    }
    [DllImport(dll, EntryPoint = "CamL_SetSN", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetSN(SafeCamLHandle h, String sn);
    /// <summary>
    /// Follows the same order as SetPN: handle check first, then rejection of a null or empty sn
    /// with ArgumentNullException, then the native write.
    /// </summary>
    public void SetSN(String sn)
    {
        if (!ok())
            return;
        if (String.IsNullOrEmpty(sn))
            throw new ArgumentNullException("sn");
        CamL_SetSN(handle_, sn);
    }
    [DllImport(dll, EntryPoint = "CamL_GetSN", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_GetSN(SafeCamLHandle h, StringBuilder sn);
    /// <summary>
    /// Mirrors GetPN, including the 64-character buffer and copying the text whatever the native
    /// result.
    /// </summary>
    public bool GetSN(out string sn)
    {
        if (!ok())
        {
            sn = String.Empty;
            return false;
        }
        StringBuilder pd = new StringBuilder(64);
        bool r = CamL_GetSN(handle_, pd);
        sn = pd.ToString();
        return r;
    }
    /// <summary>
    /// bool parameters and results in these imports are marshalled as one byte (I1), matching a
    /// one-byte native bool, instead of the four-byte default used for bool in P/Invoke.
    /// </summary>
    [DllImport(dll, EntryPoint = "CamL_EnableAutoExposure", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableAutoExposure(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsAutoExposureEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsAutoExposureEnabled(SafeCamLHandle h);
    /// <summary>
    /// Shows the pattern most properties below follow. The getter returns false, or 0 for numbers,
    /// when ok() fails, and the setter does nothing. As a result, reading a property after disposal
    /// cannot tell "off" or "zero" apart from "no camera".
    /// </summary>
    public bool AutoExposure
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsAutoExposureEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableAutoExposure(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetCG", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetCG(SafeCamLHandle h, Int32 cg);
    [DllImport(dll, EntryPoint = "CamL_GetCG", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetCG(SafeCamLHandle h);
    /// <summary>
    /// Reads 0 when there is no camera. GetCGRange reports the camera's limits, but this setter
    /// does not enforce them and sends any Int32 as given.
    /// </summary>
    public Int32 CG
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetCG(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetCG(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetCGRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetCGRange(SafeCamLHandle h, out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// All three outputs become 0 when there is no camera, so min == max == def == 0 shows that no
    /// range was read. Otherwise the native function fills them.
    /// </summary>
    public void GetCGRange(out Int32 min, out Int32 max, out Int32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetCGRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportExpoReadMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsSupportExpoReadMode(SafeCamLHandle h);
    /// <summary>
    /// Capability query that only reads. false covers both an unsupported feature and a missing
    /// camera.
    /// </summary>
    public bool IsSupportExpoReadMode
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportExpoReadMode(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetExpoReadMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetExpoReadMode(SafeCamLHandle h, Int32 mode);
    [DllImport(dll, EntryPoint = "CamL_GetExpoReadMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetExpoReadMode(SafeCamLHandle h);
    /// <summary>
    /// The setter forwards any mode even when IsSupportExpoReadMode is false; this class leaves the
    /// capability check to the caller.
    /// </summary>
    public Int32 ExpoReadMode
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetExpoReadMode(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetExpoReadMode(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetExpoTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetExpoTime(SafeCamLHandle h, UInt32 time);
    [DllImport(dll, EntryPoint = "CamL_GetExpoTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern UInt32 CamL_GetExpoTime(SafeCamLHandle h);
    /// <summary>
    /// Unsigned value forwarded unchanged. GetExpoTimeRange gives the limits the camera reports. 0
    /// is also what the getter returns when there is no camera.
    /// </summary>
    public UInt32 ExpoTime
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetExpoTime(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetExpoTime(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetExpoTimeRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetExpoTimeRange(SafeCamLHandle h, out UInt32 pMin, out UInt32 pMax, out UInt32 pDef);
    /// <summary>
    /// Same fallback as GetCGRange: all three outputs are 0 without a camera; otherwise the native
    /// call fills them.
    /// </summary>
    public void GetExpoTimeRange(out UInt32 min, out UInt32 max, out UInt32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetExpoTimeRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportSeqExpoTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsSupportSeqExpoTime(SafeCamLHandle h);
    /// <summary>
    /// Capability query for the sequence feature that SeqExpoTimeEnabled, SeqExpoTimeCount and the
    /// indexed accessors configure; none of those members consult it.
    /// </summary>
    public bool IsSupportSeqExpoTime
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportSeqExpoTime(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_EnableSeqExpoTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableSeqExpoTime(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnabled);
    [DllImport(dll, EntryPoint = "CamL_IsSeqExpoTimeEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsSeqExpoTimeEnabled(SafeCamLHandle h);
    /// <summary>
    /// Toggles the sequence mode only. The entry count and the per-index times are set separately,
    /// and this property does not check that they were set first.
    /// </summary>
    public bool SeqExpoTimeEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSeqExpoTimeEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableSeqExpoTime(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetSeqExpoTimeCount", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetSeqExpoTimeCount(SafeCamLHandle h, UInt32 count);
    [DllImport(dll, EntryPoint = "CamL_GetSeqExpoTimeCount", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern UInt32 CamL_GetSeqExpoTimeCount(SafeCamLHandle h);
    /// <summary>
    /// Also acts as the index bound for SetSeqExpoTime and GetSeqExpoTime, which read it from the
    /// camera on every call, so changing it immediately changes which indexes those two accept.
    /// </summary>
    public UInt32 SeqExpoTimeCount
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetSeqExpoTimeCount(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetSeqExpoTimeCount(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetSeqExpoTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetSeqExpoTime(SafeCamLHandle h, Int32 idx, UInt32 time);
    /// <summary>
    /// Checks index against the current count. With a count of 4, indexes 0 to 3 are sent, while 4
    /// or -1 throws ArgumentOutOfRangeException. With a count of 0, every index throws. Without a
    /// camera, the method returns before the check, so no exception is raised. Set the count before
    /// filling the entries.
    /// </summary>
    public void SetSeqExpoTime(Int32 index, UInt32 time)
    {
        if (!ok())
            return;
        // An Int32 and a UInt32 are compared as long here, so -1 would pass the upper-bound test
        // on its own; the explicit index < 0 test is what rejects it.
        if (index < 0 || index >= SeqExpoTimeCount)
            throw new ArgumentOutOfRangeException("index");
        CamL_SetSeqExpoTime(handle_, index, time);
    }
    [DllImport(dll, EntryPoint = "CamL_GetSeqExpoTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern UInt32 CamL_GetSeqExpoTime(SafeCamLHandle h, Int32 idx);
    /// <summary>
    /// Uses the same bounds as SetSeqExpoTime. It returns 0 when there is no camera, which looks
    /// the same as a stored time of 0.
    /// </summary>
    public UInt32 GetSeqExpoTime(Int32 index)
    {
        if (!ok())
            return 0;
        if (index < 0 || index >= SeqExpoTimeCount)
            throw new ArgumentOutOfRangeException("index");
        return CamL_GetSeqExpoTime(handle_, index);
    }
    [DllImport(dll, EntryPoint = "CamL_SetExpoGain", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetExpoGain(SafeCamLHandle h, UInt32 gain);
    [DllImport(dll, EntryPoint = "CamL_GetExpoGain", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern UInt32 CamL_GetExpoGain(SafeCamLHandle h);
    /// <summary>
    /// Unsigned gain forwarded unchanged; GetExpoGainRange gives the camera's limits, which are not
    /// applied here.
    /// </summary>
    public UInt32 ExpoGain
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetExpoGain(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetExpoGain(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetExpoGainRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetExpoGainRange(SafeCamLHandle h, out UInt32 pMin, out UInt32 pMax, out UInt32 pDef);
    /// <summary>
    /// All three outputs are 0 without a camera; otherwise the native call fills them.
    /// </summary>
    public void GetExpoGainRange(out UInt32 min, out UInt32 max, out UInt32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetExpoGainRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_SetFrameRate", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetFrameRate(SafeCamLHandle h, Int32 frameRate);
    [DllImport(dll, EntryPoint = "CamL_GetFrameRate", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetFrameRate(SafeCamLHandle h);
    /// <summary>
    /// No clamping against MaxFrameRate happens here; the value goes to the camera as given.
    /// </summary>
    public Int32 FrameRate
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetFrameRate(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetFrameRate(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetMaxFrameRate", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetMaxFrameRate(SafeCamLHandle h);
    /// <summary>
    /// Read-only; a 0 result means either no camera or a camera that reports 0.
    /// </summary>
    public Int32 MaxFrameRate
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetMaxFrameRate(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetSize", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetSize(SafeCamLHandle h, out Int32 pWidth, out Int32 pHeight);
    /// <summary>
    /// Both dimensions are 0 without a camera. These are the values to check SetRoi arguments
    /// against.
    /// </summary>
    public void GetSize(out Int32 width, out Int32 height)
    {
        if (!ok())
        {
            width = height = 0;
            return;
        }
        CamL_GetSize(handle_, out width, out height);
    }
    [DllImport(dll, EntryPoint = "CamL_SetRoi", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetRoi(SafeCamLHandle h, Int32 xOffset, Int32 yOffset, Int32 width, Int32 height);
    /// <summary>
    /// Forwards offsets and size unchanged. Nothing here checks xOffset + width or yOffset + height
    /// against GetSize.
    /// </summary>
    public void SetRoi(Int32 xOffset, Int32 yOffset, Int32 width, Int32 height)
    {
        if (!ok())
            return;
        CamL_SetRoi(handle_, xOffset, yOffset, width, height);
    }
    [DllImport(dll, EntryPoint = "CamL_GetRoi", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetRoi(SafeCamLHandle h, out Int32 pxOffset, out Int32 pyOffset, out Int32 pWidth, out Int32 pHeight);
    /// <summary>
    /// All four outputs are zeroed when there is no camera, so a zero-size region signals that
    /// nothing was read.
    /// </summary>
    public void GetRoi(out Int32 xOffset, out Int32 yOffset, out Int32 width, out Int32 height)
    {
        if (!ok())
        {
            xOffset = yOffset = width = height = 0;
            return;
        }
        CamL_GetRoi(handle_, out xOffset, out yOffset, out width, out height);
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportRoiN", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsSupportRoiN(SafeCamLHandle h);
    /// <summary>
    /// Capability query for the multi-region calls below; SetRoiN and GetRoiN do not consult it.
    /// </summary>
    public bool IsSupportRoiN
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportRoiN(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetRoiN", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetRoiN(SafeCamLHandle h, [In]UInt32[] xOffset, [In]UInt32[] yOffset, [In]UInt32[] xWidth, [In]UInt32[] yHeight, UInt32 hNum, UInt32 vNum);
    /// <summary>
    /// The four arrays are marshalled [In], so they are sent to native code for the duration of the
    /// call only. hNum and vNum tell the native side how many entries to use. The wrapper does not
    /// compare them with the array lengths, so the arrays must be long enough for those counts.
    /// </summary>
    public void SetRoiN(UInt32[] xOffset, UInt32[] yOffset, UInt32[] xWidth, UInt32[] yHeight, UInt32 hNum, UInt32 vNum)
    {
        if (!ok())
            return;
        CamL_SetRoiN(handle_, xOffset, yOffset, xWidth, yHeight, hNum, vNum);
    }
    [DllImport(dll, EntryPoint = "CamL_GetRoiN", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetRoiN(SafeCamLHandle h, [Out]UInt32[] xOffset, [Out]UInt32[] yOffset, [Out]UInt32[] xWidth, [Out]UInt32[] yHeight, out UInt32 hNum, out UInt32 vNum);
    /// <summary>
    /// The caller allocates the four arrays. Because they are [Out], they hold the native data on
    /// return, and hNum and vNum report the counts. Without a camera, the arrays are left untouched
    /// and both counts are 0.
    /// </summary>
    public void GetRoiN(UInt32[] xOffset, UInt32[] yOffset, UInt32[] xWidth, UInt32[] yHeight, out UInt32 hNum, out UInt32 vNum)
    {
        if (!ok())
        {
            hNum = vNum = 0;
            return;
        }
        CamL_GetRoiN(handle_, xOffset, yOffset, xWidth, yHeight, out hNum, out vNum);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableFpnc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableFpnc(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsFpncEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsFpncEnabled(SafeCamLHandle h);
    /// <summary>
    /// Simple switch over the matching native enable and query calls.
    /// </summary>
    public bool FpncEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsFpncEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableFpnc(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetFpncThreshold", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetFpncThreshold(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetFpncThreshold", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetFpncThreshold(SafeCamLHandle h);
    /// <summary>
    /// Any Int32 is sent; GetFpncThresholdRange reports the camera's limits.
    /// </summary>
    public Int32 FpncThreshold
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetFpncThreshold(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetFpncThreshold(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetFpncThresholdRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetFpncThresholdRange(SafeCamLHandle h, out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// Zeros without a camera; otherwise the native range.
    /// </summary>
    public void GetFpncThresholdRange(out Int32 min, out Int32 max, out Int32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetFpncThresholdRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_WriteFpncData", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_WriteFpncData(SafeCamLHandle h, Int32 index, Byte[] pData, Int32 length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// Sends length bytes of data for slot index. When a callback is given, it is stored in funP_,
    /// the static ProgressCallback is kept alive in cb_, and native reports come back through the
    /// id passed as ctx. With no callback, a null function pointer is passed and funP_ is cleared.
    /// Returns the native success flag, or false without a camera.
    /// </summary>
    public bool WriteFpncData(Int32 index, Byte[] data, Int32 length, DelegateProgressCallback callback)
    {
        if (!ok())
            return false;
        // Assigned before the call even when the callback is null, so a callback left over from an
        // earlier transfer cannot fire for this one.
        funP_ = callback;
        if (callback != null)
        {
            // Kept in a field instead of passed as a temporary, so the delegate, and the function
            // pointer made from it, stay reachable for as long as this instance does.
            cb_ = ProgressCallback;
            return CamL_WriteFpncData(handle_, index, data, length, cb_, (IntPtr)id_);
        }
        return CamL_WriteFpncData(handle_, index, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_ReadFpncData", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_ReadFpncData(SafeCamLHandle h, Int32 index, Byte[] pData, Int32 length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// Uses the same callback handling as WriteFpncData. data is a caller-owned byte array that
    /// must hold at least length bytes. Byte arrays are blittable, so the marshaller pins the array
    /// during the call and native code writes into it directly.
    /// </summary>
    public bool ReadFpncData(Int32 index, Byte[] data, Int32 length, DelegateProgressCallback callback)
    {
        if (!ok())
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_ReadFpncData(handle_, index, data, length, cb_, (IntPtr)id_);
        }
        return CamL_ReadFpncData(handle_, index, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableAutoFpnc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableAutoFpnc(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsAutoFpncEnable", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsAutoFpncEnable(SafeCamLHandle h);
    /// <summary>
    /// Reads through CamL_IsAutoFpncEnable, whose export name ends in Enable instead of Enabled;
    /// keep that spelling in the EntryPoint string.
    /// </summary>
    public bool AutoFpncEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsAutoFpncEnable(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableAutoFpnc(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetManualFpncIndex", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetManualFpncIndex(SafeCamLHandle h, Int32 index);
    [DllImport(dll, EntryPoint = "CamL_GetManualFpncIndex", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetManualFpncIndex(SafeCamLHandle h);
    /// <summary>
    /// GetFpncIndexRange reports the valid range; the setter sends any value.
    /// </summary>
    public Int32 ManualFpncIndex
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetManualFpncIndex(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetManualFpncIndex(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetFpncIndexRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetFpncIndexRange(SafeCamLHandle h, out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// Zeros without a camera; otherwise the native range.
    /// </summary>
    public void GetFpncIndexRange(out Int32 min, out Int32 max, out Int32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetFpncIndexRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableFfc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableFfc(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsFfcEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsFfcEnabled(SafeCamLHandle h);
    /// <summary>
    /// Simple switch over the matching native enable and query calls.
    /// </summary>
    public bool FfcEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsFfcEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableFfc(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_EnableAutoFfc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableAutoFfc(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsAutoFfcEnable", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsAutoFfcEnable(SafeCamLHandle h);
    /// <summary>
    /// Like AutoFpncEnabled, the query export is spelled CamL_IsAutoFfcEnable.
    /// </summary>
    public bool AutoFfcEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsAutoFfcEnable(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableAutoFfc(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetManualFfcIndex", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetManualFfcIndex(SafeCamLHandle h, Int32 index);
    [DllImport(dll, EntryPoint = "CamL_GetManualFfcIndex", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetManualFfcIndex(SafeCamLHandle h);
    /// <summary>
    /// GetFfcIndexRange reports the valid range; the setter sends any value.
    /// </summary>
    public Int32 ManualFfcIndex
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetManualFfcIndex(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetManualFfcIndex(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetFfcIndexRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetFfcIndexRange(SafeCamLHandle h, out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// Zeros without a camera; otherwise the native range.
    /// </summary>
    public void GetFfcIndexRange(out Int32 min, out Int32 max, out Int32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetFfcIndexRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_WriteFfcData", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_WriteFfcData(SafeCamLHandle h, Int32 index, Byte[] pData, Int32 length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// Same pattern as WriteFpncData: a null callback clears funP_ and passes a null pointer;
    /// otherwise progress comes back through ProgressCallback with this instance's id.
    /// </summary>
    public bool WriteFfcData(Int32 index, Byte[] data, Int32 length, DelegateProgressCallback callback)
    {
        if (!ok())
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_WriteFfcData(handle_, index, data, length, cb_, (IntPtr)id_);
        }
        return CamL_WriteFfcData(handle_, index, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableDfc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableDfc(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsDfcEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsDfcEnabled(SafeCamLHandle h);
    /// <summary>
    /// Simple switch over the matching native enable and query calls.
    /// </summary>
    public bool DfcEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsDfcEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableDfc(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetDfcThreshold", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetDfcThreshold(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetDfcThreshold", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetDfcThreshold(SafeCamLHandle h);
    /// <summary>
    /// Any Int32 is sent; GetDfcThresholdRange gives the limits.
    /// </summary>
    public Int32 DfcThreshold
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetDfcThreshold(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetDfcThreshold(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetDfcThresholdRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetDfcThresholdRange(out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// The native function takes no handle, so this method skips ok() and answers even when no
    /// camera is open. Because no device is passed, the limits it returns cannot depend on the
    /// connected camera.
    /// </summary>
    public void GetDfcThresholdRange(out Int32 min, out Int32 max, out Int32 def)
    {
        CamL_GetDfcThresholdRange(out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_WriteDfcData", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_WriteDfcData(SafeCamLHandle h, Int32 index, Byte[] pData, Int32 length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// Same callback handling as the other write methods; returns false without a camera.
    /// </summary>
    public bool WriteDfcData(Int32 index, Byte[] data, Int32 length, DelegateProgressCallback callback)
    {
        if (!ok())
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_WriteDfcData(handle_, index, data, length, cb_, (IntPtr)id_);
        }
        return CamL_WriteDfcData(handle_, index, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_ReadDfcData", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_ReadDfcData(SafeCamLHandle h, Int32 index, Byte[] pData, Int32 length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// The caller's byte array must hold at least length bytes; it is pinned while native code
    /// fills it.
    /// </summary>
    public bool ReadDfcData(Int32 index, Byte[] data, Int32 length, DelegateProgressCallback callback)
    {
        if (!ok())
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_ReadDfcData(handle_, index, data, length, cb_, (IntPtr)id_);
        }
        return CamL_ReadDfcData(handle_, index, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableAutoDfc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableAutoDfc(SafeCamLHandle h, bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsAutoDfcEnable", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsAutoDfcEnable(SafeCamLHandle h);
    /// <summary>
    /// The query export is spelled CamL_IsAutoDfcEnable; the enable import takes its bool with
    /// default marshalling.
    /// </summary>
    public bool AutoDfcEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsAutoDfcEnable(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableAutoDfc(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetManualDfcIndex", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetManualDfcIndex(SafeCamLHandle h, Int32 index);
    [DllImport(dll, EntryPoint = "CamL_GetManualDfcIndex", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetManualDfcIndex(SafeCamLHandle h);
    /// <summary>
    /// GetDfcIndexRange reports the valid range; the setter sends any value.
    /// </summary>
    public Int32 ManualDfcIndex
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetManualDfcIndex(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetManualDfcIndex(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetDfcIndexRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetDfcIndexRange(SafeCamLHandle h, out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// Zeros without a camera; otherwise the native range.
    /// </summary>
    public void GetDfcIndexRange(out Int32 min, out Int32 max, out Int32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetDfcIndexRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableDpc", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableDpc(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsDpcEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsDpcEnabled(SafeCamLHandle h);
    /// <summary>
    /// Simple switch; no value or range goes with it.
    /// </summary>
    public bool DpcEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsDpcEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableDpc(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_EnableDenoise", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableDenoise(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsDenoiseEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsDenoiseEnabled(SafeCamLHandle h);
    /// <summary>
    /// Toggles denoising separately from its strength, which the Denoise property below sets.
    /// </summary>
    public bool DenoiseEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsDenoiseEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableDenoise(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetDenoise", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetDenoise(SafeCamLHandle h, Int32 val);
    [DllImport(dll, EntryPoint = "CamL_GetDenoise", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetDenoise(SafeCamLHandle h);
    /// <summary>
    /// Strength forwarded unchanged; GetDenoiseRange gives the limits.
    /// </summary>
    public Int32 Denoise
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetDenoise(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetDenoise(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetDenoiseRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetDenoiseRange(out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// Like GetDfcThresholdRange, the native call takes no handle, so it works without an open
    /// camera and cannot vary per device.
    /// </summary>
    public void GetDenoiseRange(out Int32 min, out Int32 max, out Int32 def)
    {
        CamL_GetDenoiseRange(out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_SetSharpen", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetSharpen(SafeCamLHandle h, Int32 val);
    [DllImport(dll, EntryPoint = "CamL_GetSharpen", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetSharpen(SafeCamLHandle h);
    /// <summary>
    /// Forwarded unchanged; GetSharpenRange gives the limits.
    /// </summary>
    public Int32 Sharpen
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetSharpen(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetSharpen(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetSharpenRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetSharpenRange(out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// The native call takes no handle, so this method needs no ok() check and returns the same
    /// limits with or without a camera.
    /// </summary>
    public void GetSharpenRange(out Int32 min, out Int32 max, out Int32 def)
    {
        CamL_GetSharpenRange(out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_SetTargetTemperature", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetTargetTemperature(SafeCamLHandle h, Single temp);
    [DllImport(dll, EntryPoint = "CamL_GetTargetTemperature", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Single CamL_GetTargetTemperature(SafeCamLHandle h);
    /// <summary>
    /// A single-precision value sent as is. The getter's no-camera result, 0, is itself a plausible
    /// temperature, so it cannot signal that no camera is present.
    /// </summary>
    public Single TargetTemperature
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetTargetTemperature(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetTargetTemperature(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetCurrentTemperature", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Single CamL_GetCurrentTemperature(SafeCamLHandle h);
    /// <summary>
    /// Read-only; the same 0 fallback applies when there is no camera.
    /// </summary>
    public Single CurrentTemperature
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetCurrentTemperature(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_EnableTec", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableTec(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsTecEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsTecEnabled(SafeCamLHandle h);
    /// <summary>
    /// Simple switch over the matching native enable and query calls.
    /// </summary>
    public bool TecEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsTecEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableTec(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_EnableFan", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableFan(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsFanEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsFanEnabled(SafeCamLHandle h);
    /// <summary>
    /// Turns the fan on or off. Its level is set through Fan, within GetFanRange.
    /// </summary>
    public bool FanEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsFanEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableFan(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetFan", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetFan(SafeCamLHandle h, Int32 val);
    [DllImport(dll, EntryPoint = "CamL_GetFan", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetFan(SafeCamLHandle h);
    /// <summary>
    /// Any Int32 is sent; the range getter below reports the limits.
    /// </summary>
    public Int32 Fan
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetFan(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetFan(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_GetFanRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_GetFanRange(SafeCamLHandle h, out Int32 pMin, out Int32 pMax, out Int32 pDef);
    /// <summary>
    /// Zeros without a camera; otherwise the native range.
    /// </summary>
    public void GetFanRange(out Int32 min, out Int32 max, out Int32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetFanRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_IsTriggerEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsTriggerEnabled(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_EnableTrigger", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableTrigger(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    /// <summary>
    /// Only toggles the mode through CamL_EnableTrigger; Trigger(bool) is the separate call.
    /// </summary>
    public bool TriggerEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsTriggerEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableTrigger(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetTriggerSource", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetTriggerSource(SafeCamLHandle h, Int32 source);
    [DllImport(dll, EntryPoint = "CamL_GetTriggerSource", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetTriggerSource(SafeCamLHandle h);
    /// <summary>
    /// An integer code forwarded unchanged; this class defines no named values for it.
    /// </summary>
    public Int32 TriggerSource
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetTriggerSource(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetTriggerSource(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetSoftAlwaysEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetSoftAlwaysEnabled(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnabled);
    [DllImport(dll, EntryPoint = "CamL_IsSoftAlwaysEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsSoftAlwaysEnabled(SafeCamLHandle h);
    /// <summary>
    /// Simple switch over the matching native set and query calls.
    /// </summary>
    public bool SoftAlwaysEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSoftAlwaysEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetSoftAlwaysEnabled(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetTriggerProhibitedTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetTriggerProhibitedTime(SafeCamLHandle h, Int32 time);
    [DllImport(dll, EntryPoint = "CamL_GetTriggerProhibitedTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetTriggerProhibitedTime(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged in both directions.
    /// </summary>
    public Int32 TriggerProhibitedTime
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetTriggerProhibitedTime(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetTriggerProhibitedTime(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetInputActivation", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetInputActivation(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetInputActivation", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetInputActivation(SafeCamLHandle h);
    /// <summary>
    /// Integer code passed through unchanged; no enum constrains it here.
    /// </summary>
    public Int32 InputActivation
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetInputActivation(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetInputActivation(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetBurstCounter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetBurstCounter(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetBurstCounter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetBurstCounter(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged.
    /// </summary>
    public Int32 BurstCounter
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetBurstCounter(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetBurstCounter(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetCounterSource", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetCounterSource(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetCounterSource", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetCounterSource(SafeCamLHandle h);
    /// <summary>
    /// Integer code passed through unchanged.
    /// </summary>
    public Int32 CounterSource
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetCounterSource(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetCounterSource(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetCounterValue", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetCounterValue(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetCounterValue", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetCounterValue(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged. ResetCounter and the Clear methods below are separate
    /// native calls.
    /// </summary>
    public Int32 CounterValue
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetCounterValue(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetCounterValue(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetPwmSource", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetPwmSource(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetPwmSource", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetPwmSource(SafeCamLHandle h);
    /// <summary>
    /// Integer code passed through unchanged.
    /// </summary>
    public Int32 PwmSource
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetPwmSource(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetPwmSource(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetIoDir", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetIoDir(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetIoDir", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetIoDir(SafeCamLHandle h);
    /// <summary>
    /// Applies to the camera as a whole, unlike the per-line methods that take ioLineNumber.
    /// </summary>
    public Int32 IoDir
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetIoDir(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetIoDir(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetTriggerDelay", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetTriggerDelay(SafeCamLHandle h, Int32 ioLineNumber, Int32 value);
    /// <summary>
    /// A per-line setting. ioLineNumber selects the line and is passed without a range check,
    /// unlike the whole-camera properties above.
    /// </summary>
    public void SetTriggerDelay(Int32 ioLineNumber, Int32 value)
    {
        if (!ok())
            return;
        CamL_SetTriggerDelay(handle_, ioLineNumber, value);
    }
    [DllImport(dll, EntryPoint = "CamL_GetTriggerDelay", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetTriggerDelay(SafeCamLHandle h, Int32 ioLineNumber);
    /// <summary>
    /// Returns 0 without a camera, as for a delay of 0.
    /// </summary>
    public Int32 GetTriggerDelay(Int32 ioLineNumber)
    {
        if (!ok())
            return 0;
        return CamL_GetTriggerDelay(handle_, ioLineNumber);
    }
    [DllImport(dll, EntryPoint = "CamL_SetOutputMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetOutputMode(SafeCamLHandle h, Int32 ioLineNumber, Int32 value);
    /// <summary>
    /// Per-line; both arguments are passed through unchecked.
    /// </summary>
    public void SetOutputMode(Int32 ioLineNumber, Int32 value)
    {
        if (!ok())
            return;
        CamL_SetOutputMode(handle_, ioLineNumber, value);
    }
    [DllImport(dll, EntryPoint = "CamL_GetOutputMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetOutputMode(SafeCamLHandle h, Int32 ioLineNumber);
    /// <summary>
    /// Per-line read; 0 without a camera.
    /// </summary>
    public Int32 GetOutputMode(Int32 ioLineNumber)
    {
        if (!ok())
            return 0;
        return CamL_GetOutputMode(handle_, ioLineNumber);
    }
    [DllImport(dll, EntryPoint = "CamL_SetStrobDuration", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetStrobDuration(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetStrobDuration", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetStrobDuration(SafeCamLHandle h);
    /// <summary>
    /// "Strob" matches the native export names. The property can be renamed, but the EntryPoint
    /// strings must stay as written.
    /// </summary>
    public Int32 StrobDuration
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetStrobDuration(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetStrobDuration(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetStrobPreDelay", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetStrobPreDelay(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetStrobPreDelay", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetStrobPreDelay(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged; same export spelling rule as StrobDuration.
    /// </summary>
    public Int32 StrobPreDelay
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetStrobPreDelay(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetStrobPreDelay(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetStrobDelay", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetStrobDelay(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetStrobDelay", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetStrobDelay(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged.
    /// </summary>
    public Int32 StrobDelay
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetStrobDelay(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetStrobDelay(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetUserValue", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetUserValue(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetUserValue", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetUserValue(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged in both directions.
    /// </summary>
    public Int32 UserValue
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetUserValue(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetUserValue(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_ResetCounter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_ResetCounter(SafeCamLHandle h);
    /// <summary>
    /// The native call returns nothing, so this method cannot report whether the reset worked.
    /// </summary>
    public void ResetCounter()
    {
        if (!ok())
            return;
        CamL_ResetCounter(handle_);
    }
    [DllImport(dll, EntryPoint = "CamL_SetDebouncerTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetDebouncerTime(SafeCamLHandle h, Int32 ioLineNumber, Int32 value);
    /// <summary>
    /// Per-line; the line number and value are passed unchecked.
    /// </summary>
    public void SetDebouncerTime(Int32 ioLineNumber, Int32 value)
    {
        if (!ok())
            return;
        CamL_SetDebouncerTime(handle_, ioLineNumber, value);
    }
    [DllImport(dll, EntryPoint = "CamL_GetDebouncerTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetDebouncerTime(SafeCamLHandle h, Int32 ioLineNumber);
    /// <summary>
    /// Per-line read; 0 without a camera.
    /// </summary>
    public Int32 GetDebouncerTime(Int32 ioLineNumber)
    {
        if (!ok())
            return 0;
        return CamL_GetDebouncerTime(handle_, ioLineNumber);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableOutputInverter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableOutputInverter(SafeCamLHandle h, Int32 ioLineNumber, [MarshalAs(UnmanagedType.I1)] bool bInverter);
    [DllImport(dll, EntryPoint = "CamL_IsOutputInverter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsOutputInverter(SafeCamLHandle h, Int32 ioLineNumber);
    /// <summary>
    /// Per-line switch, sent as a one-byte bool.
    /// </summary>
    public void EnableOutputInverter(Int32 ioLineNumber, bool bInverter)
    {
        if (!ok())
            return;
        CamL_EnableOutputInverter(handle_, ioLineNumber, bInverter);
    }
    /// <summary>
    /// false both for a non-inverted line and for no camera.
    /// </summary>
    public bool IsOutputInverter(Int32 ioLineNumber)
    {
        if (!ok())
            return false;
        return CamL_IsOutputInverter(handle_, ioLineNumber);
    }
    [DllImport(dll, EntryPoint = "CamL_SetOutputCounterValue", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetOutputCounterValue(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetOutputCounterValue", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetOutputCounterValue(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged.
    /// </summary>
    public Int32 OutputCounterValue
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetOutputCounterValue(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetOutputCounterValue(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetOutputPause", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetOutputPause(SafeCamLHandle h, Int32 value);
    [DllImport(dll, EntryPoint = "CamL_GetOutputPause", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetOutputPause(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged.
    /// </summary>
    public Int32 OutputPause
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetOutputPause(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetOutputPause(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_Trigger", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_Trigger(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bStart);
    /// <summary>
    /// bStart is sent as a one-byte bool. Without a camera, the call does nothing and gives no sign
    /// of that.
    /// </summary>
    public void Trigger(bool bStart)
    {
        if (!ok())
            return;
        CamL_Trigger(handle_, bStart);
    }
    [DllImport(dll, EntryPoint = "CamL_ClearFrameCounter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_ClearFrameCounter(SafeCamLHandle h);
    /// <summary>
    /// No result comes back from the native call, so success cannot be checked here.
    /// </summary>
    public void ClearFrameCounter()
    {
        if (!ok())
            return;
        CamL_ClearFrameCounter(handle_);
    }
    [DllImport(dll, EntryPoint = "CamL_ClearTriggerCounter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_ClearTriggerCounter(SafeCamLHandle h);
    /// <summary>
    /// No result comes back from the native call.
    /// </summary>
    public void ClearTriggerCounter()
    {
        if (!ok())
            return;
        CamL_ClearTriggerCounter(handle_);
    }
    [DllImport(dll, EntryPoint = "CamL_ClearTimeStampCounter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_ClearTimeStampCounter(SafeCamLHandle h);
    /// <summary>
    /// No result comes back from the native call.
    /// </summary>
    public void ClearTimeStampCounter()
    {
        if (!ok())
            return;
        CamL_ClearTimeStampCounter(handle_);
    }
    [DllImport(dll, EntryPoint = "CamL_ClearAllCounter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_ClearAllCounter(SafeCamLHandle h);
    /// <summary>
    /// A single native call, separate from the three specific clear methods above.
    /// </summary>
    public void ClearAllCounter()
    {
        if (!ok())
            return;
        CamL_ClearAllCounter(handle_);
    }
    [DllImport(dll, EntryPoint = "CamL_EnableCounte", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_EnableCounte(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bEnable);
    [DllImport(dll, EntryPoint = "CamL_IsCounteEnabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsCounteEnabled(SafeCamLHandle h);
    /// <summary>
    /// "Counte" matches the native export names CamL_EnableCounte and CamL_IsCounteEnabled, which
    /// must stay spelled that way.
    /// </summary>
    public bool CounteEnabled
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsCounteEnabled(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_EnableCounte(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetNucCtrl", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetNucCtrl(SafeCamLHandle h, Int32 fpnc_en, Int32 bias_en, Int32 denoise_en);
    /// <summary>
    /// Takes three Int32 switches in one call. GetNucCtrl returns a single Int32, so the read-back
    /// is not split into the same three values here.
    /// </summary>
    public void SetNucCtrl(Int32 fpnc_en, Int32 bias_en, Int32 denoise_en)
    {
        if (!ok())
            return;
        CamL_SetNucCtrl(handle_, fpnc_en, bias_en, denoise_en);
    }
    [DllImport(dll, EntryPoint = "CamL_GetNucCtrl", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetNucCtrl(SafeCamLHandle h);
    /// <summary>
    /// Returns the native Int32 as is; 0 without a camera.
    /// </summary>
    public Int32 GetNucCtrl()
    {
        if (!ok())
            return 0;
        return CamL_GetNucCtrl(handle_);
    }
    [DllImport(dll, EntryPoint = "CamL_SetVFlip", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetVFlip(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bVFlip);
    [DllImport(dll, EntryPoint = "CamL_IsVFlip", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsVFlip(SafeCamLHandle h);
    /// <summary>
    /// Simple switch, sent as a one-byte bool.
    /// </summary>
    public bool VFlip
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsVFlip(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetVFlip(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetHFlip", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetHFlip(SafeCamLHandle h, [MarshalAs(UnmanagedType.I1)] bool bHFlip);
    [DllImport(dll, EntryPoint = "CamL_IsHFlip", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsHFlip(SafeCamLHandle h);
    /// <summary>
    /// Simple switch, sent as a one-byte bool.
    /// </summary>
    public bool HFlip
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsHFlip(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetHFlip(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportWorkMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_IsSupportWorkMode(SafeCamLHandle h);
    /// <summary>
    /// Capability query; WorkMode does not consult it.
    /// </summary>
    public bool IsSupportWorkMode
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportWorkMode(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetWorkMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void CamL_SetWorkMode(SafeCamLHandle h, Int32 mode);
    [DllImport(dll, EntryPoint = "CamL_GetWorkMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern Int32 CamL_GetWorkMode(SafeCamLHandle h);
    /// <summary>
    /// Integer code passed through unchanged.
    /// </summary>
    public Int32 WorkMode
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetWorkMode(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetWorkMode(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetAutoExposure", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_SetAutoExposure(SafeCamLHandle h, UInt32 minTime, UInt32 maxTime, UInt32 dampTime, UInt32 minGain, UInt32 maxGain, UInt32 dampGain,
        UInt32 policy, UInt32 peakPercent, UInt32 overPolicy);
    /// <summary>
    /// Sets all nine parameters in one native call and returns its success flag. Nothing is
    /// validated here; for example, a minTime above maxTime is passed through. The AutoExposure
    /// property, by contrast, only toggles the feature.
    /// </summary>
    public bool SetAutoExposure(UInt32 minTime, UInt32 maxTime, UInt32 dampTime, UInt32 minGain, UInt32 maxGain, UInt32 dampGain,
        UInt32 policy, UInt32 peakPercent, UInt32 overPolicy)
    {
        if (!ok())
            return false;
        return CamL_SetAutoExposure(handle_, minTime, maxTime, dampTime, minGain, maxGain, dampGain, policy, peakPercent, overPolicy);
    }
    [DllImport(dll, EntryPoint = "CamL_GetAutoExposure", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    private static extern bool CamL_GetAutoExposure(SafeCamLHandle h,
        out UInt32 minTime, out UInt32 maxTime, out UInt32 dampTime, out UInt32 minGain, out UInt32 maxGain, out UInt32 dampGain,
        out UInt32 policy, out UInt32 peakPercent, out UInt32 overPolicy);
    /// <summary>
    /// When there is no camera, one chained assignment zeroes all nine outputs, because out
    /// parameters must be set on every path. Otherwise the native call fills them and its flag is
    /// returned.
    /// </summary>
    public bool GetAutoExposure(out UInt32 minTime, out UInt32 maxTime, out UInt32 dampTime, out UInt32 minGain, out UInt32 maxGain, out UInt32 dampGain,
        out UInt32 policy, out UInt32 peakPercent, out UInt32 overPolicy)
    {
        if (!ok())
        {
            overPolicy = minTime = maxTime = dampTime = minGain = maxGain = dampGain = policy = peakPercent = 0;
            return false;
        }
        return CamL_GetAutoExposure(handle_, out minTime, out maxTime, out dampTime, out minGain, out maxGain, out dampGain, out policy, out peakPercent, out overPolicy);
    }
    /// <summary>
    /// Returns a success flag that the Bitdepth setter does not pass on.
    /// </summary>
    [DllImport(dll, EntryPoint = "CamL_SetBitdepth", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SetBitdepth(SafeCamLHandle h, int bitdepth);
    [DllImport(dll, EntryPoint = "CamL_GetBitdepth", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetBitdepth(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_IsSupportBitdepth", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportBitdepth(SafeCamLHandle h, int bitdepth);
    /// <summary>
    /// The getter returns -1, not 0, without a camera, so a result below BITDEPTH_MIN means nothing
    /// was read. The setter drops CamL_SetBitdepth's result; reading the property back shows
    /// whether the depth took effect.
    /// </summary>
    public Int32 Bitdepth
    {
        get
        {
            if (!ok())
                return -1;
            return CamL_GetBitdepth(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetBitdepth(handle_, value);
        }
    }
    /// <summary>
    /// Asks the camera whether it accepts the given depth; false also when there is no camera.
    /// </summary>
    public bool IsSupportBitdepth(int bitdepth)
    {
        if (!ok())
            return false;
        return CamL_IsSupportBitdepth(handle_, bitdepth);
    }
    [DllImport(dll, EntryPoint = "CamL_SetBin", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SetBin(SafeCamLHandle h, int bin);
    [DllImport(dll, EntryPoint = "CamL_GetBin", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetBin(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_IsSupportBin", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportBin(SafeCamLHandle h, int bit);
    [DllImport(dll, EntryPoint = "CamL_GetBinSize", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_GetBinSize(SafeCamLHandle h, int bin, out int pWidth, out int pHeight);
    /// <summary>
    /// The setter drops CamL_SetBin's success flag, as Bitdepth does. The getter's fallback here is
    /// 0, not -1.
    /// </summary>
    public Int32 Bin
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetBin(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetBin(handle_, value);
        }
    }
    /// <summary>
    /// false both for an unsupported bin and for no camera.
    /// </summary>
    public bool IsSupportBin(int bin)
    {
        if (!ok())
            return false;
        return CamL_IsSupportBin(handle_, bin);
    }
    /// <summary>
    /// Asks for the width and height that go with the bin argument, which need not be the current
    /// Bin. Both are 0 without a camera.
    /// </summary>
    public void GetBinSize(int bin, out int width, out int height)
    {
        if (!ok())
        {
            width = height = 0;
            return;
        }
        CamL_GetBinSize(handle_, bin, out width, out height);
    }
    [DllImport(dll, EntryPoint = "CamL_SetBinMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SetBinMode(SafeCamLHandle h, int mode);
    [DllImport(dll, EntryPoint = "CamL_GetBinMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetBinMode(SafeCamLHandle h);
    /// <summary>
    /// The setter drops the native success flag.
    /// </summary>
    public Int32 BinMode
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetBinMode(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetBinMode(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportOutputImage", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportOutputImage(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_SetOutputImage", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SetOutputImage(SafeCamLHandle h, int mode);
    [DllImport(dll, EntryPoint = "CamL_GetOutputImage", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetOutputImage(SafeCamLHandle h);
    /// <summary>
    /// Capability query; OutputImage does not consult it.
    /// </summary>
    public bool IsSupportOutputImage
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportOutputImage(handle_);
        }
    }
    /// <summary>
    /// The setter drops CamL_SetOutputImage's success flag.
    /// </summary>
    public Int32 OutputImage
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetOutputImage(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetOutputImage(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetFeature", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SetFeature(SafeCamLHandle h, eFEATURE feature, int val);
    [DllImport(dll, EntryPoint = "CamL_GetFeature", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetFeature(SafeCamLHandle h, eFEATURE feature);
    [DllImport(dll, EntryPoint = "CamL_IsSupportFeature", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportFeature(SafeCamLHandle h, eFEATURE feature);
    /// <summary>
    /// Feature codes come from eFEATURE and are marshalled as their int values. Unlike most
    /// setters, this method returns the native success flag.
    /// </summary>
    public bool SetFeature(eFEATURE feature, int val)
    {
        if (!ok())
            return false;
        return CamL_SetFeature(handle_, feature, val);
    }
    /// <summary>
    /// Returns 0 without a camera, which may also be a real feature value.
    /// </summary>
    public int GetFeature(eFEATURE feature)
    {
        if (!ok())
            return 0;
        return CamL_GetFeature(handle_, feature);
    }
    /// <summary>
    /// false both for an unsupported feature and for no camera.
    /// </summary>
    public bool IsSupportFeature(eFEATURE feature)
    {
        if (!ok())
            return false;
        return CamL_IsSupportFeature(handle_, feature);
    }
    [DllImport(dll, EntryPoint = "CamL_SetTReady", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_SetTReady(SafeCamLHandle h, int t_ready);
    [DllImport(dll, EntryPoint = "CamL_GetTReady", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetTReady(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged in both directions.
    /// </summary>
    public Int32 TReady
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetTReady(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetTReady(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetTcds", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_SetTcds(SafeCamLHandle h, int tcds);
    [DllImport(dll, EntryPoint = "CamL_GetTcds", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetTcds(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_GetTcdsRange", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_GetTcdsRange(SafeCamLHandle h, out int pMin, out int pMax, out int pDef);
    /// <summary>
    /// Any Int32 is sent; GetTcdsRange reports the limits.
    /// </summary>
    public Int32 Tcds
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetTcds(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetTcds(handle_, value);
        }
    }
    /// <summary>
    /// Zeros without a camera; otherwise the native range.
    /// </summary>
    public void GetTcdsRange(out Int32 min, out Int32 max, out Int32 def)
    {
        if (!ok())
        {
            min = max = def = 0;
            return;
        }
        CamL_GetTcdsRange(handle_, out min, out max, out def);
    }
    [DllImport(dll, EntryPoint = "CamL_SetCdsMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_SetCdsMode(SafeCamLHandle h, int cds_mode);
    [DllImport(dll, EntryPoint = "CamL_GetCdsMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetCdsMode(SafeCamLHandle h);
    /// <summary>
    /// Integer code passed through unchanged.
    /// </summary>
    public Int32 CdsMode
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetCdsMode(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetCdsMode(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SaveParameterToCamera", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SaveParameterToCamera(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_LoadParameterFromCamera", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_LoadParameterFromCamera(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_FactorySettingParameter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_FactorySettingParameter(SafeCamLHandle h);
    /// <summary>
    /// Of the three parameter calls, only Save reports success. Load and FactorySetting return
    /// nothing, so reading values back after them is the way to see their effect.
    /// </summary>
    public bool SaveParameterToCamera()
    {
        if (!ok())
            return false;
        return CamL_SaveParameterToCamera(handle_);
    }
    public void LoadParameterFromCamera()
    {
        if (!ok())
            return;
        CamL_LoadParameterFromCamera(handle_);
    }
    /// <summary>
    /// Returns nothing; no confirmation is available from this call.
    /// </summary>
    public void FactorySettingParameter()
    {
        if (!ok())
            return;
        CamL_FactorySettingParameter(handle_);
    }
    /// <summary>
    /// This import omits ExactSpelling. With the default ANSI character set, the runtime may also
    /// try a name ending in A if CamL_Update is not found.
    /// </summary>
    [DllImport(dll, EntryPoint = "CamL_Update", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_Update(SafeCamLHandle h, [MarshalAs(UnmanagedType.LPStr)] string ufwFilePath, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// Passes the ufw file path as an ANSI string (LPStr), so characters outside the current ANSI
    /// code page may not survive the conversion. The inline handle test matches ok(). Progress
    /// handling matches the read and write methods: funP_ is replaced and the id is sent as ctx.
    /// </summary>
    public bool Update(String ufwFilePath, DelegateProgressCallback callback)
    {
        if (handle_ == null || handle_.IsInvalid || handle_.IsClosed)
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_Update(handle_, ufwFilePath, cb_, (IntPtr)id_);
        }
        return CamL_Update(handle_, ufwFilePath, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportDDR", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportDDR(SafeCamLHandle h);
    /// <summary>
    /// Capability query; WriteDDR does not consult it.
    /// </summary>
    public bool IsSupportDDR
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportDDR(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_WriteDDR", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_WriteDDR(SafeCamLHandle h, UInt32 addr, IntPtr data, int length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// data is a raw unmanaged address. The caller must keep at least length bytes valid there for
    /// the whole call, for example memory from Marshal.AllocHGlobal or a pinned array. addr is
    /// forwarded unchanged.
    /// </summary>
    public bool WriteDDR(UInt32 addr, IntPtr data, int length, DelegateProgressCallback callback)
    {
        if (handle_ == null || handle_.IsInvalid || handle_.IsClosed)
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_WriteDDR(handle_, addr, data, length, cb_, (IntPtr)id_);
        }
        return CamL_WriteDDR(handle_, addr, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportEMMC", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportEMMC(SafeCamLHandle h);
    /// <summary>
    /// Capability query; the EMMC read and write methods do not consult it.
    /// </summary>
    public bool IsSupportEMMC
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportEMMC(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_WriteEMMC", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_WriteEMMC(SafeCamLHandle h, UInt32 addr, IntPtr data, int length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// Same buffer rules as WriteDDR: a raw address that the caller keeps valid for length bytes
    /// during the call.
    /// </summary>
    public bool WriteEMMC(UInt32 addr, IntPtr data, int length, DelegateProgressCallback callback)
    {
        if (handle_ == null || handle_.IsInvalid || handle_.IsClosed)
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_WriteEMMC(handle_, addr, data, length, cb_, (IntPtr)id_);
        }
        return CamL_WriteEMMC(handle_, addr, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_ReadEMMC", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_ReadEMMC(SafeCamLHandle h, UInt32 addr, IntPtr data, int length, PROGRESS_CALLBACK fun, IntPtr ctx);
    /// <summary>
    /// Native code writes up to length bytes at data, so the caller must supply writable memory of
    /// at least that size that stays valid until the call returns.
    /// </summary>
    public bool ReadEMMC(UInt32 addr, IntPtr data, int length, DelegateProgressCallback callback)
    {
        if (handle_ == null || handle_.IsInvalid || handle_.IsClosed)
            return false;
        funP_ = callback;
        if (callback != null)
        {
            cb_ = ProgressCallback;
            return CamL_ReadEMMC(handle_, addr, data, length, cb_, (IntPtr)id_);
        }
        return CamL_ReadEMMC(handle_, addr, data, length, null, (IntPtr)id_);
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportLane", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportLane(SafeCamLHandle h);
    /// <summary>
    /// Capability query; Lane does not consult it.
    /// </summary>
    public bool IsSupportLane
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportLane(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetLane", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_SetLane(SafeCamLHandle h, int val);
    [DllImport(dll, EntryPoint = "CamL_GetLane", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetLane(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged.
    /// </summary>
    public Int32 Lane
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetLane(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetLane(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_IsSupportCable", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportCable(SafeCamLHandle h);
    /// <summary>
    /// Capability query; CableNumber does not consult it.
    /// </summary>
    public bool IsSupportCable
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportCable(handle_);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetCableNumber", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static void CamL_SetCableNumber(SafeCamLHandle h, int val);
    [DllImport(dll, EntryPoint = "CamL_GetCableNumber", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetCableNumber(SafeCamLHandle h);
    /// <summary>
    /// Integer passed through unchanged.
    /// </summary>
    public Int32 CableNumber
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetCableNumber(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetCableNumber(handle_, value);
        }
    }
    [DllImport(dll, EntryPoint = "CamL_SetVoltage", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SetVoltage(SafeCamLHandle h, ePORT port, int cg, int val);
    [DllImport(dll, EntryPoint = "CamL_GetVoltage", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetVoltage(SafeCamLHandle h, ePORT port, int cg);
    [DllImport(dll, EntryPoint = "CamL_IsSupportVoltage", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportVoltage(SafeCamLHandle h, ePORT port);
    /// <summary>
    /// port selects one of the ePORT entries and is sent as its int value together with cg and val.
    /// Returns the native flag, or false without a camera.
    /// </summary>
    public bool SetVoltage(ePORT port, int cg, int val)
    {
        if (!ok())
            return false;
        return CamL_SetVoltage(handle_, port, cg, val);
    }
    /// <summary>
    /// Returns 0 without a camera, as for a reading of 0.
    /// </summary>
    public int GetVoltage(ePORT port, int cg)
    {
        if (!ok())
            return 0;
        return CamL_GetVoltage(handle_, port, cg);
    }
    /// <summary>
    /// Asks per port; false also when there is no camera.
    /// </summary>
    public bool IsSupportVoltage(ePORT port)
    {
        if (!ok())
            return false;
        return CamL_IsSupportVoltage(handle_, port);
    }
    [DllImport(dll, EntryPoint = "CamL_SetShutter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_SetShutter(SafeCamLHandle h, int bEnable);
    [DllImport(dll, EntryPoint = "CamL_GetShutter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    public extern static int CamL_GetShutter(SafeCamLHandle h);
    [DllImport(dll, EntryPoint = "CamL_IsSupportShutter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    [return: MarshalAs(UnmanagedType.I1)]
    public extern static bool CamL_IsSupportShutter(SafeCamLHandle h);
    /// <summary>
    /// The native setter takes an int named bEnable and returns a flag that this property discards.
    /// The getter's 0 also covers the no-camera case.
    /// </summary>
    public Int32 Shutter
    {
        get
        {
            if (!ok())
                return 0;
            return CamL_GetShutter(handle_);
        }
        set
        {
            if (!ok())
                return;
            CamL_SetShutter(handle_, value);
        }
    }
    /// <summary>
    /// Capability query; Shutter does not consult it.
    /// </summary>
    public bool IsSupportShutter
    {
        get
        {
            if (!ok())
                return false;
            return CamL_IsSupportShutter(handle_);
        }
    }
    #endregion
    #region Structs & Enum & Delegate
    /// <summary>
    /// eFEATURE - 特性
    /// </summary>
    public enum eFEATURE
    {
        /// <summary>
        /// The values are fixed explicitly because they cross into native code as integers;
        /// renumbering them would change what the camera receives.
        /// </summary>
        FEATURE_BINSKIP = 1,                //Skip,
        FEATURE_HIGH_FULLWELL = 2,          //High_Fullwell,
        FEATURE_LOW_NOISE = 3,              //Low_Noise,  BMP0032:Mode28DB
        FEATURE_GLOBAL_RESET = 4,           //BMP0032:GlobalReset
        FEATURE_CDS_MODE = 5                //BMP0032:CDS_Mode
    };
    /// <summary>
    /// ePORT - 电压对应的端口号
    /// </summary>
    public enum ePORT
    {
        /// <summary>
        /// Explicit values sent to the native voltage calls as integers; keep them stable.
        /// </summary>
        PORT_VR = 1,
        PORT_SUBPV = 2,
        PORT_VBLM = 3
    };
    /// <summary>
    /// Managed form of the progress report handed to the read, write and Update methods.
    /// ProgressCallback drops the native ctx and forwards only result and step.
    /// </summary>
    public delegate void DelegateProgressCallback(int result, int step);
    /// <summary>
    /// Native-facing signature. The Cdecl attribute makes the function pointer created from a
    /// delegate of this type use the calling convention the CamTCL exports expect, and ctx carries
    /// the instance id back to ProgressCallback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PROGRESS_CALLBACK(
        [In] IntPtr ctx,
        [In] int result,
        [In] int step
    );
    #endregion
}
