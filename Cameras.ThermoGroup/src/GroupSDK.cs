/*
 * Declares the managed bindings for two native camera libraries and holds no state or logic of its
 * own. Every method is an extern P/Invoke, and almost all of them carry a uint channel index that
 * selects what they act on behind the import. Data crosses the boundary in three ways. Arguments
 * and structs are pinned or copied, IntPtr results and out-pointers are left as bare addresses for
 * the caller to read, and delegates are handed to native code to be called back later. Many entry
 * points are declared twice, once with a managed array and once with an IntPtr, so callers can
 * pass either kind of buffer. The enums and structs exist to give these calls the right numbers
 * and byte images, so their values and field widths are part of the contract.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Static P/Invoke surface over the native camera library: DllImport declarations for its
/// functions, plus the callbacks, structs and enums they take. Nearly every call takes a
/// channelIndex that picks one camera channel. The structs below carry no StructLayout attribute,
/// so they use C#'s default sequential layout. Field order, field widths and the fixed array
/// lengths therefore define the byte image handed to native code. Reordering, inserting or resizing
/// a field shifts every later field.
/// </summary>
public class GroupSDK
{
    /// <summary>
    /// Every import that names this constant loads the same library, so renaming it moves all of
    /// them at once. The visible-light imports further down name a second library directly and are
    /// not affected.
    /// </summary>
    private const string dll = "CamGT.dll";

    /// <summary>
    /// A bool return without MarshalAs is marshalled as a 4-byte Win32 BOOL, so any non-zero native
    /// value reads as true. The same applies to every bool-returning import here.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_NewChannel", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_NewChannel(uint channelIndex);

    /// <summary>
    /// Returns void, so this declaration gives no success signal. Whether the channel still exists
    /// can only be learned afterwards through one of the bool queries.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_DelChannel", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_DelChannel(uint channelIndex);

    [DllImport(dll, EntryPoint = "MAG_IsChannelAvailable", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_IsChannelAvailable(uint channelIndex);

    /// <summary>
    /// hWnd crosses as a bare pointer-sized value with no marshalling. Nothing in this declaration
    /// ties it to a managed window object or keeps that window alive.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_Initialize", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_Initialize(uint channelIndex, IntPtr hWnd);

    [DllImport(dll, EntryPoint = "MAG_IsInitialized", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_IsInitialized(uint channelIndex);

    [DllImport(dll, EntryPoint = "MAG_Free", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_Free(uint channelIndex);

    [DllImport(dll, EntryPoint = "MAG_EnumCameras", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_EnumCameras();

    /// <summary>
    /// The IPv4 address travels as one uint. The byte order it must have is set by native code, not
    /// by this declaration, and timeout is likewise an unsigned number passed through unchanged.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LinkCamera", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LinkCamera(uint channelIndex, uint ip, uint timeout);

    /// <summary>
    /// The four string parameters carry no MarshalAs and the import sets no CharSet, so they go out
    /// as null-terminated ANSI strings, unlike the file names elsewhere, which are marked LPWStr.
    /// Characters the ANSI code page can't represent may not survive. cmdPort and imgPort are
    /// ushort, so a port above 65535 cannot be expressed and an unchecked cast keeps only the low
    /// 16 bits.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LinkCameraEx", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LinkCameraEx(uint channelIndex, uint ip, ushort cmdPort, ushort imgPort, string cloudUser, string cloudPwd, uint serialNumber, string cameraUser, string cameraPwd, uint timeout);

    [DllImport(dll, EntryPoint = "MAG_DisLinkCamera", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_DisLinkCamera(uint channelIndex);

    [DllImport(dll, EntryPoint = "MAG_IsLinked", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_IsLinked(uint channelIndex);

    /// <summary>
    /// Unlike most imports here it takes no channel index, so its answer cannot be asked per
    /// channel.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_IsUsingStaticIp", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_IsUsingStaticIp();

    /// <summary>
    /// cameras is unmanaged memory the caller allocates, for example with Marshal.AllocHGlobal, and
    /// frees after reading. bufSize is the number handed to native code as its size, and the uint
    /// result comes back unchanged. Like MAG_EnumCameras it takes no channel index.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetTerminalList", CallingConvention = CallingConvention.StdCall)]
    public static extern uint MAG_GetTerminalList(IntPtr cameras, uint bufSize);


    /// <summary>
    /// OUTPUT_PARAM holds only uint fields, so it is blittable and the ref passes a pointer
    /// straight to the caller's struct. Values native code writes there are visible after the call.
    /// newFrame becomes a native function pointer, and the marshaller keeps the delegate alive only
    /// while this call runs, so the caller must hold its own reference for as long as frames may
    /// arrive. A STREAM_TYPE value needs an explicit uint cast to go into streamType.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_StartProcessImage", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_StartProcessImage(uint channelIndex, ref OUTPUT_PARAM outputParam, DelegateNewFrame newFrame, uint streamType, IntPtr userData);

    [DllImport(dll, EntryPoint = "MAG_StopProcessImage", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_StopProcessImage(uint channelIndex);

    [DllImport(dll, EntryPoint = "MAG_IsProcessingImage", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_IsProcessingImage(uint channelIndex);

    /// <summary>
    /// COLOR_PALETTE is int-based and crosses as a 4-byte integer. Any int can be cast to it, so
    /// values past REDSATURATION (9) reach native code without a check on the managed side.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetColorPalette", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetColorPalette(uint channelIndex, COLOR_PALETTE paletteIndex);

    /// <summary>
    /// No channel index is taken, so this cannot be set per channel through this declaration. The
    /// bool argument crosses as a 4-byte BOOL, with true sent as 1.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_EnableAutoReConnect", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_EnableAutoReConnect(bool enabled);

    /// <summary>
    /// CAMERA_INFO holds arrays and strings, so it is not blittable. The marshaller builds a native
    /// copy, passes its address, and copies the result back into the managed struct after the call.
    /// Marshal.SizeOf(typeof(CAMERA_INFO)) gives that copy's byte count, 72 by the field widths
    /// below, which is the number to compare with size.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetCamInfo", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_GetCamInfo(uint channelIndex, ref CAMERA_INFO cameraInfo, int size);

    /// <summary>
    /// Marshalled the same copy-in, copy-out way as MAG_GetCamInfo. By CAMERA_INFO_EX's field
    /// widths the native copy is 392 bytes, the figure Marshal.SizeOf reports for that type.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetCamInfoEx", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_GetCamInfoEx(uint channelIndex, ref CAMERA_INFO_EX cameraInfoEx, int size);

    /// <summary>
    /// isReadDefaultValue is an int rather than a bool, so it escapes BOOL marshalling and the
    /// caller writes the number directly. CAMERA_REGCONTENT is copied in and back out like the
    /// other non-blittable structs, 300 bytes by its field widths.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_ReadCameraRegContent", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_ReadCameraRegContent(uint channelIndex, ref CAMERA_REGCONTENT content, uint timeout, int isReadDefaultValue);

    /// <summary>
    /// Although this sets values, the struct still goes by ref, so the marshaller copies it back
    /// after the call too. Pads and unnamed fields go out as the instance holds them. An instance
    /// filled by MAG_ReadCameraRegContent and then edited sends them back as read, while a fresh
    /// instance sends zero in its int fields.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetCameraRegContent", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetCameraRegContent(uint channelIndex, ref CAMERA_REGCONTENT content);

    /// <summary>
    /// CAM_REGS adds up to 1052 bytes by its declared field widths. It is copied into native memory
    /// before the call and back afterwards, and timeoutMs is passed through as an unsigned count.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_ReadCamRegs", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_ReadCamRegs(uint channelIndex, ref CAM_REGS regs, uint timeoutMs);

    /// <summary>
    /// The private fields of CAM_REGS can't be assigned outside the struct, so they go out as
    /// whatever MAG_ReadCamRegs last wrote into this instance, or as zero on a freshly constructed
    /// one.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetCamRegs", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetCamRegs(uint channelIndex, ref CAM_REGS regs);

    /// <summary>
    /// No channel index. The uint address comes back with its byte order as native code produced
    /// it.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetLocalIp", CallingConvention = CallingConvention.StdCall)]
    public static extern uint MAG_GetLocalIp();

    /// <summary>
    /// ushort is blittable, so the array is pinned and its memory handed to native code directly.
    /// Native writes appear in data with no copy step. The marshaller does not compare size with
    /// data.Length, so the caller keeps the two consistent.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetFilteredRaw_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetFilteredRaw_copy(uint channelIndex, ushort[] data, uint size);

    /// <summary>
    /// Returns a bare address and no length, and no managed copy is made. Reading it takes
    /// Marshal.Copy or unsafe code with a length known from elsewhere. IntPtr.Zero cannot be read,
    /// so test for it first.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetFilteredRaw", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr MAG_GetFilteredRaw(uint channelIndex);

    /// <summary>
    /// Native code writes an address into each ref IntPtr, and nothing behind those addresses is
    /// copied. MAG_GetOutputBMPdata_copy further down takes a caller buffer instead of handing back
    /// addresses.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputBMPdata", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputBMPdata(uint channelIndex, ref IntPtr data, ref IntPtr info);

    /// <summary>
    /// Same two-address pattern as MAG_GetOutputBMPdata. Both out values are raw pointers that need
    /// Marshal methods to read.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputColorBardata", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputColorBardata(uint channelIndex, ref IntPtr pData, ref IntPtr pInfo);


    /// <summary>
    /// byte is blittable, so the array is pinned for the call and native code writes straight into
    /// it. size is a separate number native code receives and is not derived from data.Length, so
    /// keep it at most the array length. bOrderBGR crosses as a 4-byte BOOL.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputBMPdataRGB24", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputBMPdataRGB24(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, uint size, bool bOrderBGR);

    /// <summary>
    /// Same entry point as the array overload but with a raw pointer. It suits memory outside the
    /// managed heap or already pinned. With no array length to compare against, size is the only
    /// description of that memory.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputBMPdataRGB24", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputBMPdataRGB24(uint channelIndex, IntPtr data, uint size, bool bOrderBGR);


    /// <summary>
    /// Pinned-array form of the video-data copy. It follows the same rules as the RGB24 bitmap
    /// call: data is written in place and size stays within data.Length.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputVideoDataRGB24", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputVideoDataRGB24(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, uint size, bool bOrderBGR);

    /// <summary>
    /// Raw-pointer overload of the same entry point. The caller's memory must stay valid and at
    /// least size long for the whole call.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputVideoDataRGB24", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputVideoDataRGB24(uint channelIndex, IntPtr data, uint size, bool bOrderBGR);


    /// <summary>
    /// Pinned-array form for the colour bar. The declaration matches the bitmap and video RGB24
    /// calls parameter for parameter.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputColorBardataRGB24", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputColorBardataRGB24(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, uint size, bool bOrderBGR);

    /// <summary>
    /// Raw-pointer overload for the colour bar, with the same size rule as the other IntPtr forms.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputColorBardataRGB24", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputColorBardataRGB24(uint channelIndex, IntPtr data, uint size, bool bOrderBGR);


    /// <summary>
    /// Like MAG_GetOutputBMPdata, both ref IntPtr arguments come back as bare addresses with no
    /// managed copy behind them.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputVideoData", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputVideoData(uint channelIndex, ref IntPtr pData, ref IntPtr pInfo);

    /// <summary>
    /// The coordinates and size are uint. A negative value from signed arithmetic cast in an
    /// unchecked context wraps, for example -1 becomes 4294967295, and reaches native code that
    /// way.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetTemperatureProbe", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_GetTemperatureProbe(uint channelIndex, uint posX, uint posY, uint size);

    /// <summary>
    /// temp is a signed int and emissivity a float, while the point x, y is unsigned like the probe
    /// coordinates. The int result is returned as native code produced it.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_FixTemperature", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_FixTemperature(uint channelIndex, int temp, float emissivity, uint x, uint y);

    /// <summary>
    /// FIX_PARAM holds only floats, so it is blittable and native code writes straight into the
    /// caller's struct. The return value is read as a FixSelection, and an int outside the four
    /// named values still arrives as that number, since enum conversion checks no membership.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetFixPara", CallingConvention = CallingConvention.StdCall)]
    public static extern FixSelection MAG_GetFixPara(uint channelIndex, ref FIX_PARAM para);

    /// <summary>
    /// The same blittable FIX_PARAM is passed by pointer. The selection crosses as its int value,
    /// and the result is a float.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetFixPara", CallingConvention = CallingConvention.StdCall)]
    public static extern float MAG_SetFixPara(uint channelIndex, ref FIX_PARAM para, FixSelection fixSelection);

    /// <summary>
    /// A bare address. Turning it into a struct needs Marshal.PtrToStructure with a type whose
    /// layout matches what native code wrote there.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetFrameStatisticalData", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr MAG_GetFrameStatisticalData(uint channelIndex);

    /// <summary>
    /// info is declared as five ints. int is blittable, so the array is pinned and passed whole,
    /// and native writes land in it directly. An array shorter than five gives native code less
    /// room than the declaration advertises. This import returns int, where the rectangle, ellipse
    /// and region versions return bool.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetLineTemperatureInfo2", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_GetLineTemperatureInfo2(uint channelIndex, uint x0, uint y0, uint x1, uint y1, [MarshalAs(UnmanagedType.LPArray, SizeConst = 5)] int[] info);

    /// <summary>
    /// Same five-int pinned info array as the line version. The rectangle is given as two uint
    /// corners.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetRectTemperatureInfo", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetRectTemperatureInfo(uint channelIndex, uint x0, uint y0, uint x1, uint y1, [MarshalAs(UnmanagedType.LPArray, SizeConst = 5)] int[] info);

    /// <summary>
    /// The ellipse uses the same x0, y0, x1, y1 parameter shape as the rectangle call, and fills
    /// the same five-int info array.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetEllipseTemperatureInfo", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetEllipseTemperatureInfo(uint channelIndex, uint x0, uint y0, uint x1, uint y1, [MarshalAs(UnmanagedType.LPArray, SizeConst = 5)] int[] info);

    /// <summary>
    /// pos is pinned and passed whole with posNum beside it. Nothing here relates posNum to
    /// pos.Length, so the caller keeps them in step. info follows the five-int rule of the calls
    /// above.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetRgnTemperatureInfo", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetRgnTemperatureInfo(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] uint[] pos, uint posNum, [MarshalAs(UnmanagedType.LPArray, SizeConst = 5)] int[] info);


    /// <summary>
    /// fileName is marked LPWStr, so it goes as UTF-16 and non-ASCII paths pass unchanged, unlike
    /// the unmarked strings of MAG_LinkCameraEx and the LPStr file name of MAG_SaveVis.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LocalStorageAviStart", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LocalStorageAviStart(uint channelIndex, [MarshalAs(UnmanagedType.LPWStr)] string fileName, uint samplePeriod);

    /// <summary>
    /// Returns void, so stopping reports nothing back.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LocalStorageAviStop", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_LocalStorageAviStop(uint channelIndex);

    /// <summary>
    /// Same UTF-16 file name and uint samplePeriod as the AVI start.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LocalStorageMgsRecord", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LocalStorageMgsRecord(uint channelIndex, [MarshalAs(UnmanagedType.LPWStr)] string fileName, uint samplePeriod);

    /// <summary>
    /// Takes a DelegateNewFrame like MAG_StartProcessImage, so the same keep-alive rule applies to
    /// newFrame. The result is an int rather than a bool.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LocalStorageMgsPlay", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_LocalStorageMgsPlay(uint channelIndex, [MarshalAs(UnmanagedType.LPWStr)] string fileName, DelegateNewFrame newFrame, IntPtr userData);

    /// <summary>
    /// hFrame is a plain uint handed through. This declaration gives it no range.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LocalStorageMgsSeekFrame", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LocalStorageMgsSeekFrame(uint channelIndex, uint hFrame);

    /// <summary>
    /// Takes only the channel, with a bool result.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LocalStorageMgsPopFrame", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LocalStorageMgsPopFrame(uint channelIndex);

    /// <summary>
    /// Returns void.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LocalStorageMgsStop", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_LocalStorageMgsStop(uint channelIndex);

    /// <summary>
    /// SDStorageFileType is int-sized and goes as its numeric value. The meaning of para is up to
    /// native code.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SDCardStorage", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SDCardStorage(uint channelIndex, SDStorageFileType filetype, uint para);

    /// <summary>
    /// FunctionPtr is already how delegates marshal by default, so this marking matches the other
    /// callback registrations. The native pointer stays usable only while the delegate object is
    /// reachable, so keep it in a field for as long as it is registered.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetReConnectCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetReConnectCallBack(uint channelIndex, [MarshalAs(UnmanagedType.FunctionPtr)] DelegateReconnect funcReconnect, IntPtr pUser);

    /// <summary>
    /// Takes only the channel and returns a bool.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_ResetCamera", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_ResetCamera(uint channelIndex);


    /// <summary>
    /// Lock and unlock take only the channel index and return void, so no lock state can be read
    /// back through these declarations.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LockFrame", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_LockFrame(uint channelIndex);

    [DllImport(dll, EntryPoint = "MAG_UnLockFrame", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_UnLockFrame(uint channelIndex);


    /// <summary>
    /// Returns a raw int. The rectangle is four uint corners in the same shape as
    /// MAG_GetRectTemperatureInfo.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_EstimateUnderArmTempFromForeheadRect", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_EstimateUnderArmTempFromForeheadRect(uint channelIndex, uint x0, uint y0, uint x1, uint y1);


    /// <summary>
    /// The ref int outputs are blittable, so native code writes the converted coordinates straight
    /// into the caller's variables. If it writes nothing they keep their old values. These
    /// coordinates are signed, unlike the uint coordinates of the temperature calls.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_ConvertIrCorr2VisCorr", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_ConvertIrCorr2VisCorr(uint channelIndex, int irX, int irY, float distance, ref int visX, ref int visY);

    /// <summary>
    /// Mirror of the IR-to-visible conversion, with the same ref int outputs and float distance.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_ConvertVisCorr2IrCorr", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_ConvertVisCorr2IrCorr(uint channelIndex, int visX, int visY, float distance, ref int irX, ref int irY);

    /// <summary>
    /// fileName crosses as UTF-16 because of its LPWStr marking.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SaveFIR", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SaveFIR(uint channelIndex, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

    /// <summary>
    /// Takes OUTPUT_PARAM by ref and a DelegateNewFrame, like the live-stream start. The delegate
    /// needs the same caller-held reference while frames can still be delivered.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LoadFIR", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LoadFIR(uint channelIndex, ref OUTPUT_PARAM para, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.FunctionPtr)] DelegateNewFrame newFrame, IntPtr userData);

    /// <summary>
    /// CharSet.Unicode does not change how fileName is marshalled, since it is already marked
    /// LPWStr. index is a uint whose meaning native code sets.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SaveBMP", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SaveBMP(uint channelIndex, uint index, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

    /// <summary>
    /// PTZIRCMD crosses as a 4-byte int. para is a uint passed unchanged.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetPTZCmd", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetPTZCmd(uint channelIndex, PTZIRCMD cmd, uint para);


    /// <summary>
    /// cmd is pinned and passed whole. cmdLen is a separate count the marshaller does not derive
    /// from cmd.Length, so keep it at most the array length.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetSerialCmd", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetSerialCmd(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] cmd, uint cmdLen);

    /// <summary>
    /// callback must stay referenced by the caller while registered. Each call of DelegateSerial
    /// receives a managed array built from length bytes.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetSerialCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetSerialCallBack(uint channelIndex, DelegateSerial callback, IntPtr userData);

    [DllImport(dll, EntryPoint = "MAG_ExecAutoFocus", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_ExecAutoFocus(uint channelIndex);

    /// <summary>
    /// bAlarm crosses as a 4-byte BOOL.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetIoAlarmState", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetIoAlarmState(uint channelIndex, bool bAlarm);

    [DllImport(dll, EntryPoint = "MAG_SyncTime2Camera", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SyncTime2Camera(uint channelIndex);

    [DllImport(dll, EntryPoint = "MAG_GetRecentHeartBeat", CallingConvention = CallingConvention.StdCall)]
    public static extern uint MAG_GetRecentHeartBeat(uint channelIndex);


    /// <summary>
    /// ROI must hold exactly four RECT_ROI entries, each with a 32-byte sROIName and an 8-int
    /// byPad. An embedded array whose length differs from its SizeConst makes the marshaller throw
    /// an ArgumentException instead of calling native code.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetUserROIs", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetUserROIs(uint channelIndex, ref USER_ROI roi);

    /// <summary>
    /// RECT_ROI holds arrays, so this array of structs is copied into a native block of 96-byte
    /// entries rather than pinned. Changes native code makes to that block are not copied back.
    /// Keep roiNum no larger than rois.Length.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetUserROIsEx", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetUserROIsEx(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] RECT_ROI[] rois, uint roiNum);

    /// <summary>
    /// Same copied-array handling as MAG_SetUserROIsEx, with 136-byte IRREGULAR_ROI entries. Each
    /// entry's Points array must hold exactly seven POINTs.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetIrregularROIs", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetIrregularROIs(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] IRREGULAR_ROI[] rois, uint roiNum);


    /// <summary>
    /// The callback receives RECT_ROI_REPORT entries, 96 bytes each natively, copied into a managed
    /// array. It has to stay referenced by the caller while registered.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetROIReportCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetROIReportCallBack(uint channelIndex, DelegateROIReport callBack, IntPtr userData);

    /// <summary>
    /// This registration takes the same DelegateROIReport type, so its callback also receives
    /// RECT_ROI_REPORT entries. The Ex registration below is the one typed for
    /// IRREGULAR_ROI_REPORT.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetIrregularROIReportCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetIrregularROIReportCallBack(uint channelIndex, DelegateROIReport callBack, IntPtr userData);

    /// <summary>
    /// Each report element is a 200-byte IRREGULAR_ROI_REPORT copied into the managed array passed
    /// to the callback.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetIrregularROIReportExCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetIrregularROIReportExCallBack(uint channelIndex, DelegateIrregularROIReport callBack, IntPtr userData);

    /// <summary>
    /// Both overloads bind the same entry point. With DelegateObjReco the marshaller builds an
    /// OBJ_INFO[] for each call, while with DelegateObjRec the callback gets the raw address. An
    /// implicitly typed lambda may compile under both and be ambiguous, so pass an instance of the
    /// intended delegate type.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetObjRecoCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetObjRecoCallBack(uint channelIndex, DelegateObjReco callBack, IntPtr userData);

    /// <summary>
    /// The raw-pointer overload. Reading entries takes Marshal.PtrToStructure on 56-byte OBJ_INFO
    /// steps.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetObjRecoCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetObjRecoCallBack(uint channelIndex, DelegateObjRec callBack, IntPtr userData);


    /// <summary>
    /// The centre offsets are signed int, while the window size and offsets in MAG_SetWindowSize
    /// are uint.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetWindowMode", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetWindowMode(uint intChannelIndex, uint intWindowMode, int intCenterOffsetX, int intCenterOffsetY);

    /// <summary>
    /// All five geometry arguments are uint, so negative values wrap when cast.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetWindowSize", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetWindowSize(uint intChannelIndex, uint intWindowOffsetX, uint intWindowOffsetY, uint intWindowWidth, uint intWindowHeight);

    /// <summary>
    /// The callback is kept alive only by the caller's own reference. DelegateWindowMode reports
    /// the full size next to the window size and offset.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetWindowModeChangedCallBack", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetWindowModeChangedCallBack(uint intChannelIndex, DelegateWindowMode callback, IntPtr userData);




    /// <summary>
    /// UTF-16 file name and a bool result.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SaveDDT", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SaveDDT(uint channelIndex, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

    /// <summary>
    /// Returns an int rather than a bool. buffer is pinned and written in place, and bufferSize is
    /// passed on separately from buffer.Length.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SaveDDT2Buffer", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_SaveDDT2Buffer(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, uint bufferSize);

    /// <summary>
    /// Raw-pointer overload. bufferSize is the only description of the caller's memory.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SaveDDT2Buffer", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_SaveDDT2Buffer(uint channelIndex, IntPtr buffer, uint bufferSize);


    /// <summary>
    /// Takes OUTPUT_PARAM by ref and a frame delegate, like MAG_LoadFIR, with the same keep-alive
    /// rule for newFrame.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LoadDDT", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LoadDDT(uint channelIndex, ref OUTPUT_PARAM para, [MarshalAs(UnmanagedType.LPWStr)] string fileName, DelegateNewFrame newFrame, IntPtr userData);

    /// <summary>
    /// The pin on buffer lasts only for the duration of the call. Memory that must stay at one
    /// address afterwards needs the IntPtr overload below, given unmanaged or separately pinned
    /// memory.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LoadBufferedDDT", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LoadBufferedDDT(uint channelIndex, ref OUTPUT_PARAM para, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] buffer, uint bufferSize, DelegateNewFrame newFrame, IntPtr userData);

    /// <summary>
    /// The parameter names differ but the types and positions match the array overload, so the
    /// first uint fills the same channel-index slot.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_LoadBufferedDDT", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_LoadBufferedDDT(uint hDevice, ref OUTPUT_PARAM param, IntPtr pBuffer, uint intBufferSize, DelegateNewFrame newFrame, IntPtr pUserData);


    /// <summary>
    /// No channel index: it works between two caller buffers. Both arrays are pinned for the call
    /// and their sizes are passed separately. The int result comes back unchanged.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_CompressDDT", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_CompressDDT([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] dstBuffer, uint dstBufferSize, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] srcBuffer, uint srcBufferSize, uint quality);

    /// <summary>
    /// Raw-pointer overload. Each size argument is the only bound native code receives for its
    /// buffer.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_CompressDDT", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_CompressDDT(IntPtr dstBuffer, uint dstBufferSize, IntPtr srcBuffer, uint srcBufferSize, uint quality);

    /// <summary>
    /// The inverse of MAG_CompressDDT, with pinned destination and source arrays and an int result.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_DeCompressDDT", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_DeCompressDDT([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] dstBuffer, uint dstBufferSize, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] srcBuffer, uint srcBufferSize);

    /// <summary>
    /// Raw-pointer overload of the same entry point.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_DeCompressDDT", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_DeCompressDDT(IntPtr dstBuffer, uint dstBufferSize, IntPtr srcBuffer, uint srcBufferSize);


    /// <summary>
    /// Takes only the channel and returns a bool.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_TriggerFFC", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_TriggerFFC(uint channelIndex);

    /// <summary>
    /// PTZQuery crosses as its int value. value is written in place through the ref and is
    /// unchanged if native code does not write it.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_QueryPTZState", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_QueryPTZState(uint channelIndex, PTZQuery query, ref int value, uint timeout);


    /// <summary>
    /// t is declared as four ints and pinned for the call, the same count as
    /// CAMERA_INFO_EX.intCamTemperature.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetCameraTemperature", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetCameraTemperature(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] int[] t, uint timeout);




    /// <summary>
    /// Same shape as MAG_StartProcessImage, including the by-pointer OUTPUT_PARAM and the delegate
    /// keep-alive rule.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_StartProcessPulseImage", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_StartProcessPulseImage(uint channelIndex, ref OUTPUT_PARAM outputParam, DelegateNewFrame newFrame, uint streamtype, IntPtr userData);

    /// <summary>
    /// Takes only the channel and returns a bool.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_TransferPulseImage", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_TransferPulseImage(uint channelIndex);

    /// <summary>
    /// y1 and y2 are bytes, 0 to 255. An unchecked (byte) cast of a larger int keeps the low 8
    /// bits, so 300 becomes 44.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetSubsectionEnlargePara", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetSubsectionEnlargePara(uint channelIndex, int x1, int x2, byte y1, byte y2);

    /// <summary>
    /// autoEnlargeRange is unsigned, while the two offsets are signed, so negative brightness or
    /// contrast offsets can be expressed.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetAutoEnlargePara", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetAutoEnlargePara(uint channelIndex, uint autoEnlargeRange, int brightOffset, int contrastOffset);

    /// <summary>
    /// Both limits are signed ints and go across as given.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetIsothermalPara", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetIsothermalPara(uint channelIndex, int lowerLimit, int upperLimit);

    /// <summary>
    /// r, g and b are single bytes, 0 to 255.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetIsothermalParaEx", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetIsothermalParaEx(uint channelIndex, int lowerLimit, int upperLimit, byte r, byte g, byte b);

    /// <summary>
    /// enhancedRatio and all four corners are uint.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetEnhancedROI", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetEnhancedROI(uint channelIndex, uint enhancedRatio, uint x0, uint y0, uint x1, uint y1);

    /// <summary>
    /// lut has no MarshalAs but int[] is blittable, so it is pinned and filled in place. bufferSize
    /// is not derived from lut.Length, so the caller supplies it.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetApproximateGray2TemperatureLUT", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetApproximateGray2TemperatureLUT(uint channelIndex, int[] lut, uint bufferSize);

    /// <summary>
    /// EX crosses as its int value, so E4X sends 2.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetEXLevel", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetEXLevel(uint channelIndex, EX ex, int centerX, int centerY);

    /// <summary>
    /// The returned int is read as EX, and values outside 0 to 2 arrive as bare numbers.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetEXLevel", CallingConvention = CallingConvention.StdCall)]
    public static extern EX MAG_GetEXLevel(uint channelIndex);

    /// <summary>
    /// Both arguments are ints. isQuickDDE is an int flag, not a BOOL.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetDetailEnhancement", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetDetailEnhancement(uint channelIndex, int ddeLevel, int isQuickDDE);

    /// <summary>
    /// contrastOffset is signed.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetVideoContrast", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetVideoContrast(uint channelIndex, int contrastOffset);

    /// <summary>
    /// brightnessOffset is signed.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_SetVideoBrightness", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetVideoBrightness(uint channelIndex, int brightnessOffset);

    /// <summary>
    /// data is pinned and written in place. bufferSize is passed separately from data.Length, and
    /// isEnableExtCorrect is an int flag.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetTemperatureData", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetTemperatureData(uint channelIndex, [MarshalAs(UnmanagedType.LPArray)] int[] data, uint bufferSize, int isEnableExtCorrect);

    /// <summary>
    /// Same signature as MAG_GetTemperatureData, so the buffer rules are the same.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetTemperatureData_Raw", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetTemperatureData_Raw(uint channelIndex, [MarshalAs(UnmanagedType.LPArray)] int[] data, uint bufferSize, int isEnableExtCorrect);

    /// <summary>
    /// The setter takes an int flag while MAG_IsUsingTemperatureMask returns a 4-byte BOOL.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_UseTemperatureMask", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_UseTemperatureMask(uint channelIndex, int isUse);

    [DllImport(dll, EntryPoint = "MAG_IsUsingTemperatureMask", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_IsUsingTemperatureMask(uint channelIndex);


    /// <summary>
    /// NPU_SRC is 128 bytes by its field widths and is copied in and back out because of its
    /// reserved array. networkFile crosses as UTF-16.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_NPU_SetNetwork", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_NPU_SetNetwork(uint channelIndex, ref NPU_SRC pSrcPara, [MarshalAs(UnmanagedType.LPWStr)] string networkFile, uint timeout);

    [DllImport(dll, EntryPoint = "MAG_NPU_SetWeight", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_NPU_SetWeight(uint channelIndex, [MarshalAs(UnmanagedType.LPWStr)] string networkFile, uint timeout);

    [DllImport(dll, EntryPoint = "MAG_NPU_UpdateTestImage", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_NPU_UpdateTestImage(uint channelIndex, [MarshalAs(UnmanagedType.LPWStr)] string networkFile, uint timeout);

    /// <summary>
    /// Returns void.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_NPU_Stop", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_NPU_Stop(uint channelIndex);

    /// <summary>
    /// funcNPU must stay referenced by the caller while inference runs. Each call receives fresh
    /// managed copies of the image and result bytes.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_NPU_Start", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_NPU_Start(uint channelIndex, uint inferencePriod, DelegateNpu funcNPU, IntPtr userData);

    /// <summary>
    /// No channel index and no result.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_IpCfg_EnumCamera", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_IpCfg_EnumCamera();

    /// <summary>
    /// Same pattern as MAG_GetTerminalList: caller-owned unmanaged memory, its size and a uint
    /// result.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_IpCfg_GetTerminalList", CallingConvention = CallingConvention.StdCall)]
    public static extern uint MAG_IpCfg_GetTerminalList(IntPtr list, uint bufferSize);

    /// <summary>
    /// IpV4Cfg is 124 bytes. MAC, pad and reserved must hold exactly 6, 2 and 16 elements to
    /// marshal.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_IpCfg_SetIp", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_IpCfg_SetIp(ref IpV4Cfg cfg);


    /// <summary>
    /// The visible-light imports load a separate library. They share channel indices with the
    /// infrared imports above.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_SetVisInitCallback", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_SetVisInitCallback(uint channelIndex, DelegateVisInitialize callback, IntPtr userData);


    /// <summary>
    /// rtspUrl is unmarked and so goes as an ANSI string. pixFormat crosses as the VideoPixFormat
    /// int value. The callback needs a caller-held reference, and the result is an int rather than
    /// a bool.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_StartVis", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_StartVis(uint channelIndex, string rtspUrl, VideoPixFormat pixFormat, DelegateVisNewFrame callback, IntPtr userData, int protocol, int timeout);

    /// <summary>
    /// Returns an int; it is not a bool.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_VisWidth", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_VisWidth(uint channelIndex);

    /// <summary>
    /// Returns an int, like MAG_VisWidth.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_VisHeight", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_VisHeight(uint channelIndex);

    [DllImport("MagVisible.dll", EntryPoint = "MAG_StopVis", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_StopVis(uint channelIndex);

    /// <summary>
    /// Returns an int rather than a bool, so the caller makes its own non-zero test.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_IsVisStarted", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_IsVisStarted(uint channelIndex);

    /// <summary>
    /// fileName is marked LPStr, so it goes as ANSI, unlike the UTF-16 file names of the infrared
    /// saves.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_SaveVis", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_SaveVis(uint channelIndex, [MarshalAs(UnmanagedType.LPStr)] string fileName);

    /// <summary>
    /// The callback is kept alive only by the caller's own reference.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_SetVisReconnectCallback", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_SetVisReconnectCallback(uint channelIndex, DelegateVisReconnect calback, IntPtr userData);

    /// <summary>
    /// Returns void, like its unlock partner, so no state comes back.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_LockVisFrame", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_LockVisFrame(uint channelIndex);

    [DllImport("MagVisible.dll", EntryPoint = "MAG_UnlockVisFrame", CallingConvention = CallingConvention.StdCall)]
    public static extern void MAG_UnlockVisFrame(uint channelIndex);

    /// <summary>
    /// size is an int here, where the infrared _copy calls take a uint. data is pinned and written
    /// in place.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_GetVisData_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_GetVisData_copy(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, int size);

    /// <summary>
    /// Raw-pointer overload. size is the only bound given.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_GetVisData_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_GetVisData_copy(uint channelIndex, IntPtr data, int size);


    /// <summary>
    /// Pinned-array counterpart to MAG_GetOutputBMPdata: native code writes into data rather than
    /// returning addresses.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputBMPdata_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputBMPdata_copy(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, uint dataSize);

    /// <summary>
    /// Raw-pointer overload of the same copy.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputBMPdata_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputBMPdata_copy(uint channelIndex, IntPtr data, uint dataSize);

    /// <summary>
    /// Loads from the visible-light library even though it sits among infrared imports. Both ref
    /// IntPtr arguments come back as bare addresses, and the result is an int.
    /// </summary>
    [DllImport("MagVisible.dll", EntryPoint = "MAG_GetVisData", CallingConvention = CallingConvention.StdCall)]
    public static extern int MAG_GetVisData(uint channelIndex, ref IntPtr data, ref IntPtr info);

    /// <summary>
    /// Pinned-array copy of the colour bar, written in place.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputColorBardata_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputColorBardata_copy(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, uint dataSize);

    /// <summary>
    /// Raw-pointer overload.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputColorBardata_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputColorBardata_copy(uint channelIndex, IntPtr data, uint dataSize);
    
    /// <summary>
    /// Pinned-array copy of the video data, written in place.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputVideoData_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputVideoData_copy(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, uint size);

    /// <summary>
    /// Raw-pointer overload.
    /// </summary>
    [DllImport(dll, EntryPoint = "MAG_GetOutputVideoData_copy", CallingConvention = CallingConvention.StdCall)]
    public static extern bool MAG_GetOutputVideoData_copy(uint channelIndex, IntPtr data, uint size);



    /// <summary>
    /// This delegate has no UnmanagedFunctionPointer attribute, so the platform default calling
    /// convention applies, which is StdCall on Windows. userData echoes the value given when the
    /// callback was registered.
    /// </summary>
    public delegate void DelegateNewFrame(uint channelIndex, int camTemp, int ffcCounter, int camState, int streamType, IntPtr userData);

    /// <summary>
    /// Frame and image sizes reported by the native side when processing or loading starts. FPA
    /// dimensions are the sensor's, BMP the rendered image's, and Colorbar the legend's.
    /// </summary>
    public struct OUTPUT_PARAM
    {
        /// <summary>
        /// Six uints make 24 bytes with no arrays or strings. The struct is blittable, so by-ref
        /// calls pass the caller's own memory.
        /// </summary>
        public uint intFPAWidth;
        public uint intFPAHeight;
        public uint intBMPWidth;
        public uint intBMPHeight;
        public uint intColorbarWidth;
        public uint intColorbarHeight;
    }

    /// <summary>
    /// Two ints, 8 bytes, used as the element type of both Points arrays.
    /// </summary>
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// The values are single bits, so they can be combined. Hybrid is 6, which equals Temperature
    /// (2) OR Video (4).
    /// </summary>
    public enum STREAM_TYPE
    {
        /// <summary>
        /// NPURESULT (8) and FILE (16) are single bits too, so for example HYBRID | FILE gives 22.
        /// With no [Flags] attribute, ToString on such a combination prints the number.
        /// </summary>
        STREAM_TEMPERATURE = 2,
        STREAM_VIDEO = 4,
        STREAM_HYBRID = 6,
        STREAM_NPURESULT = 8,
        STREAM_FILE = 16,
    }

    /// <summary>
    /// Layout: 32 name bytes, eight 4-byte fields, then eight padding ints. sROIName and byPad must
    /// have exactly these lengths when marshalled, or the struct size changes.
    /// </summary>
    public struct RECT_ROI
    {
        /// <summary>
        /// The struct totals 96 bytes. The name is raw bytes rather than a string, so no charset
        /// conversion applies and the caller picks the encoding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sROIName;
        public int x0;
        public int y0;
        public int x1;
        public int y1;
        public int intEmissivity;
        public int intAlarmTemp;
        public int intDrawOpt;
        public uint intSamplePeriod;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] byPad;
    }

    /// <summary>
    /// Also 96 bytes. The name and x0 to y1 sit at the same offsets as in RECT_ROI (0 to 48), and
    /// the layouts diverge after y1.
    /// </summary>
    public struct RECT_ROI_REPORT
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sROIName;
        public int x0;
        public int y0;
        public int x1;
        public int y1;
        /// <summary>
        /// A bool field marshals as a 4-byte BOOL, which keeps this slot 4 bytes wide. Changing it
        /// to byte would shift every later field.
        /// </summary>
        public bool bAlarm;
        public int intMinTemp;
        public int intMaxTemp;
        public int intAveTemp;
        public int intMaxPos;
        /// <summary>
        /// Two ints.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] intAlarmThreshold;
        public int intTextPos;
        public int intROIType;
        public float fEmissivity;
        public int dwReserved;
        public int intPresetId;
    }

    /// <summary>
    /// The ROI structs store their type as plain int intROIType fields, so moving between them and
    /// this enum takes an explicit cast.
    /// </summary>
    public enum ROI_TYPE
    {
        /// <summary>
        /// ROI_NONE is -1, so the enum's underlying type must stay signed.
        /// </summary>
        ROI_NONE = -1,
        ROI_POINT = 0,
        ROI_LINE = 1,
        ROI_RECTANGLE = 2,
        ROI_ELLIPSE = 3,
        ROI_TRIPHASE = 4
    }

    /// <summary>
    /// dim holds up to 16 entries, and dimNum says how many are used.
    /// </summary>
    public struct TENSOR_ATTR
    {
        /// <summary>
        /// By its widths this is 112 bytes: 64 for dim, four 4-byte fields, then 32 reserved.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public uint[] dim;
        public uint dimNum;
        public int fl;
        public uint zp;
        public float scale;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] reserved;
    }

    /// <summary>
    /// Sixteen attribute slots. inNum and outNum say how many of them are filled.
    /// </summary>
    public struct TENSOR_ATTRS
    {
        /// <summary>
        /// 16 × 112 + 8 = 1800 bytes. DelegateNpu receives it by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public TENSOR_ATTR[] attrs;
        public int inNum;
        public int outNum;
    }

    /// <summary>
    /// By its widths this is 136 bytes: 32 name bytes, ten 4-byte fields, 56 bytes of points, then
    /// two ints.
    /// </summary>
    public struct IRREGULAR_ROI
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sROIName;
        public int intROIType;
        public int x0;
        public int y0;
        public int x1;
        public int y1;
        public int intEmissivity;
        public int intAlarmTemp;
        public int intTextPos;
        public uint intSamplePeriod;
        public uint intPtNumber;
        /// <summary>
        /// Room for seven points. intPtNumber gives how many are in use.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public POINT[] Points;
        public int dwReserved;
        public int bNovolatile;
    }

    /// <summary>
    /// baseinfo is embedded by value, so the report's 96 bytes open this layout. Adding 8 bytes of
    /// colour and count, 64 bytes of points and 32 reserved gives 200 bytes.
    /// </summary>
    public struct IRREGULAR_ROI_REPORT
    {
        public RECT_ROI_REPORT baseinfo;
        public uint intColor;
        public uint intPtNumber;
        /// <summary>
        /// The report holds eight point slots, one more than IRREGULAR_ROI's seven, so the two
        /// arrays cannot be copied across one-to-one.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public POINT[] Points;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] dwReserved;
    }

    /// <summary>
    /// Ten 200-byte reports make 2000 bytes in all.
    /// </summary>
    public struct IRREGULAR_ROI_REPORTS
    {
        /// <summary>
        /// Exactly ten report slots are marshalled, whatever the number of ROIs actually set.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public IRREGULAR_ROI_REPORT[] reports;
    };

    /// <summary>
    /// 4 + 4 × 96 = 388 bytes: the count followed by four RECT_ROI entries.
    /// </summary>
    public struct USER_ROI
    {
        /// <summary>
        /// intValidRectROI gives how many of the four ROI entries are in use.
        /// </summary>
        public int intValidRectROI;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public RECT_ROI[] ROI;
    };
    
    /// <summary>
    /// Four 16-bit edges, 8 bytes in total.
    /// </summary>
    public struct SHORT_RECT
    {
        public short left;
        public short top;
        public short right;
        public short bottom;
    };

    /// <summary>
    /// Short and byte fields sit between the int fields. Sequential layout pads to each field's
    /// natural alignment, so changing a field's width moves everything after it.
    /// </summary>
    public struct OBJ_INFO
    {
        /// <summary>
        /// By these widths the fields pack with no gaps, since SHORT_RECT needs only 2-byte
        /// alignment. intTemperature sits at offset 32, intAlarmLevel at 40, bIsMasked at 42,
        /// quality at 43 and reserved2 from 44, making 56 bytes in all.
        /// </summary>
        public int intObjId;
        public short shortObjType;
        public short shortConfidence;
        public SHORT_RECT rectIr;
        public short shortSamplePointIrX;
        public short shortSamplePointIrY;
        public SHORT_RECT rectVis;
        public short shortSamplePointVisX;
        public short shortSamplePointVisY;
        public int intTemperature;
        public int intBodyTemp;
        /// <summary>
        /// The field is a short despite its int-style name. Keep it 2 bytes so bIsMasked and
        /// quality stay where the native side expects them.
        /// </summary>
        public short intAlarmLevel;
        /// <summary>
        /// A one-byte flag, not a bool, so read it as a number compared with zero.
        /// </summary>
        public byte bIsMasked;
        public byte quality;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] reserved2;
    };

    /// <summary>
    /// The padN arrays are placeholders. Their lengths set the offsets of the named fields and must
    /// not change.
    /// </summary>
    public struct TEMP_STATE
    {
        /// <summary>
        /// With pad0 at six ints, intMaxTemp starts at offset 24 and intAveNETDt at 60. The 256-int
        /// histogram starts at 84, making 1108 bytes in all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public int[] pad0;
        public int intMaxTemp;
        public int intMinTemp;
        public int intAveTemp;
        public int intStdTemp;
        public int intPosMax;
        public int intPosMin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] pad1;
        public int intAveNETDt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public int[] pad2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public int[] intHistTemperature;
    }

    /// <summary>
    /// Roughly: two ints, two pad ints, 32 + 8 bytes of ANSI text, then four ints. Using
    /// MAG_GetCamInfo on an instance with a different layout corrupts these fields.
    /// </summary>
    public struct CAMERA_INFO
    {
        /// <summary>
        /// Offsets: the two sizes at 0 and 4, pad at 8, sCamName at 16, sTypeName at 48, and the
        /// four ints from 56, for 72 bytes.
        /// </summary>
        public int intFPAWidth;
        public int intFPAHeight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] pad;
        /// <summary>
        /// ByValTStr with the default ANSI charset reserves 32 bytes, one of which is the
        /// terminating null, so at most 31 characters survive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sCamName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string sTypeName;
        public int intMaxFps;
        public int intCurrFps;
        public int intVideoWidth;
        public int intVideoHeight;
    }

    public struct CAMERA_INFO_EX
    {
        /// <summary>
        /// BaseInfo is embedded by value, so CAMERA_INFO's size is part of this layout.
        /// </summary>
        public CAMERA_INFO BaseInfo;
        /// <summary>
        /// Follows BaseInfo at offset 72. The temperature array then runs from 76 to 92 and
        /// charLensName from 92 to 124.
        /// </summary>
        public uint intCameraSN;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] intCamTemperature;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string charLensName;
        public float fFocalLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] intCaliBlackbodyRange;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public int[] dwReserved0;
        /// <summary>
        /// By the widths above, intGenTick sits at offset 172 and ends at 176, a multiple of 8.
        /// timeCurrent therefore starts at 176 with no padding. Adding or removing one 4-byte field
        /// before this point would make the marshaller insert 4 bytes here.
        /// </summary>
        public uint intGenTick;
        /// <summary>
        /// An 8-byte field. Sequential layout aligns it to 8 bytes, which can insert padding after
        /// intGenTick.
        /// </summary>
        public long timeCurrent;
        public double dblLatitude;
        public double dblLongitude;
        public float fAltitude;
        public int intPaletteIndex;
        public int intTempUnit;
        public float fEmissivity;
        public float fEnvTemp;
        public float fTaoAtm;
        public float fTaoFilter;
        public float fObjDist;

        /// <summary>
        /// Marshalled as a 4-byte BOOL.
        /// </summary>
        public bool bSubSectionEnlarge;
        public int intEnlargeX1;
        public int intEnlargeX2;
        /// <summary>
        /// Held as uint here although the matching setter takes bytes.
        /// </summary>
        public uint byteEnlargeY1;
        public uint byteEnlargeY2;
        public uint intAutoEnlargeRange;
        public int intBrightOffset;
        public int intContrastOffset;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] dwReserved1;

        /// <summary>
        /// At offset 296 by the widths above. The 22 reserved ints then bring the struct to 392
        /// bytes.
        /// </summary>
        public uint intEmbededVisWidth;
        public uint intEmbededVisHeight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] dwReserved2;
    };

    /// <summary>
    /// The numeric values are what the native side receives and returns, so keep them fixed.
    /// </summary>
    public enum FixSelection
    {
        FixSelectionDisabled = 0,
        FixSelectionManualReflect = 1,
        FixSelectionSceneAverageReflect = 2,
        FixSelectionCamerTempReflect = 3
    };

    /// <summary>
    /// These indices are passed straight to MAG_SetColorPalette. CAMERA_REGCONTENT also stores a
    /// palette as this type.
    /// </summary>
    public enum COLOR_PALETTE
    {
        GRAY1 = 0,
        GRAY2 = 1,
        IRONBOW = 2,
        RAINBOW = 3,
        GLOWBOW = 4,
        AUTUMN = 5,
        WINTER = 6,
        HOTMETAL = 7,
        JET = 8,
        REDSATURATION = 9
    }

    /// <summary>
    /// Stored values 0, 1 and 2 stand for the 1x, 2x and 4x levels.
    /// </summary>
    public enum EX
    {
        E1X = 0,
        E2X = 1,
        E4X = 2
    }

    /// <summary>
    /// Values are implicit, from NTSC_M = 0 to PAL_NC = 4. Inserting a member renumbers the ones
    /// after it.
    /// </summary>
    public enum TV_STANDARD
    {
        NTSC_M,
        NTSC_J,
        PAL_BDGHI,
        PAL_M,
        PAL_NC
    }

    /// <summary>
    /// Eleven floats in native order. MAG_GetFixPara and MAG_SetFixPara exchange this block.
    /// </summary>
    public struct FIX_PARAM
    {
        /// <summary>
        /// Eleven floats make 44 bytes with no arrays, so the struct is blittable and by-ref calls
        /// write into the caller's memory.
        /// </summary>
        public float fDistance;
        public float fEmissivity;
        public float fTemp;
        public float fRH;
        public float fVisDistance;
        public float fRain;
        public float fSnow;
        public float fExtrapara1;
        public float fExtrapara2;
        public float fTaoAtm;
        public float fTaoFilter;
    };

    /// <summary>
    /// Explicit values are passed to MAG_SDCardStorage.
    /// </summary>
    public enum SDStorageFileType
    {
        SDFileBMP = 0,
        SDFileJPG = 1,
        SDFileDDT = 2,
        SDFileMDT = 3,
        SDFileMGT = 4,
        SDFileAVI = 5,
        SDFileMGS = 6
    };

    /// <summary>
    /// Command codes sent through MAG_SetPTZCmd. What para means depends on the command.
    /// </summary>
    public enum PTZIRCMD
    {
        /// <summary>
        /// Codes run without gaps from 0 to 21, 22 commands in all.
        /// </summary>
        PTZStop = 0,
        PTZRight = 1,
        PTZLeft = 2,
        PTZUp = 3,
        PTZDown = 4,
        PTZUpRight = 5,
        PTZUpLeft = 6,
        PTZDownRight = 7,
        PTZDownLeft = 8,
        PTZSetPreset = 9,
        PTZCallPreset = 10,
        PTZClearPreset = 11,
        PTZSetAuxiliary = 12,
        PTZClearAuxiliary = 13,
        PTZZoomStop = 14,
        PTZZoomIn = 15,
        PTZZoomOut = 16,
        PTZFocusStop = 17,
        PTZFocusAuto = 18,
        PTZFocusFar = 19,
        PTZFocusNear = 20,
        PTZFocusGoto = 21
    };

    /// <summary>
    /// Values are implicit, from PTZQueryPan = 0 upward, so order matters.
    /// </summary>
    public enum PTZQuery
    {
        /// <summary>
        /// The last member, PTZQueryFilterPosition, is 7.
        /// </summary>
        PTZQueryPan,
        PTZQueryTilt,
        PTZQueryZoomPosition,
        PTZQueryZoomState,
        PTZQueryFocusPosition,
        PTZQueryFocusState,
        PTZQuerySensorPower,
        PTZQueryFilterPosition
    };


    /// <summary>
    /// length gives the number of bytes the marshaller copies into data for this call.
    /// </summary>
    public delegate void DelegateDDTCompressComplete(
        uint intChannelIndex,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data,
        uint length,
        IntPtr userData);

    public enum STANDARD_MESSAGE
    {
        /// <summary>
        /// The Windows redraw-control message number.
        /// </summary>
        WM_SETREDRAW = 0x0B
    }


    /// <summary>
    /// recentHeartBeatTick is delivered alongside state, the same kind of value
    /// MAG_GetRecentHeartBeat returns.
    /// </summary>
    public delegate void DelegateReconnect(uint channelIndex, uint recentHeartBeatTick, int state, IntPtr userData);

    /// <summary>
    /// With no UnmanagedFunctionPointer attribute the platform default convention applies. data is
    /// a managed array of length bytes built for each call.
    /// </summary>
    public delegate void DelegateSerial(uint channelIndex, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, uint length, IntPtr userData);

    /// <summary>
    /// The marshaller copies num reports into a new managed array on each call. Keeping the array
    /// after the callback returns keeps a copy, not the native buffer.
    /// </summary>
    public delegate void DelegateROIReport(
        uint channelIndex,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] RECT_ROI_REPORT[] reports,
        uint num,
        IntPtr userData);

    /// <summary>
    /// Each element is a 200-byte IRREGULAR_ROI_REPORT copied into a managed array for the call.
    /// </summary>
    public delegate void DelegateIrregularROIReport(
       uint channelIndex,
       [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] IRREGULAR_ROI_REPORT[] reports,
       uint num,
       IntPtr userData);

    /// <summary>
    /// Each element is a 56-byte OBJ_INFO copied into a managed array, so reading it needs no
    /// pointer work.
    /// </summary>
    public delegate void DelegateObjReco(
       uint channelIndex,
       [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] OBJ_INFO[] reports,
       uint num,
       IntPtr userData);

    /// <summary>
    /// A raw-pointer variant of the object callback. reports points to num OBJ_INFO entries valid
    /// only during the call.
    /// </summary>
    public delegate void DelegateObjRec(
       uint channelIndex,
       IntPtr reports,
       uint num,
       IntPtr userData);

    /// <summary>
    /// Reports the full frame size together with the current window size and offset after the
    /// window mode changes.
    /// </summary>
    public delegate void DelegateWindowMode(
        uint intChannelIndex,
        uint intWindowMode,
        uint intFullWidth,
        uint intFullHeight,
        uint intWindowWidth,
        uint intWindowHeight,
        uint intWindowOffsetX,
        uint intWindowOffsetY,
        IntPtr pUserData);



    /// <summary>
    /// Values are implicit, from 0 to 4.
    /// </summary>
    public enum SOURCE_FORMAT
    {
        YV12,
        RGB_8,
        RGB_555,
        RGB_565,
        RGB_24
    };


    /// <summary>
    /// Stored as a 4-byte int in NPU_SRC.src.
    /// </summary>
    public enum NPU_IMG_SRC
    {
        NpuImgSrcIr = 0,
        NpuImgSrcVis = 1,
        NpuImgSrcUser = 2
    };

    /// <summary>
    /// Explicit values 0 to 8 are sent as ints in NPU_SRC.PixelFormat.
    /// </summary>
    public enum NPU_IMG_PIXEL_FORMAT
    {
        NpuImgPlanarRGB = 0,
        NpuImgPlanarBGR = 1,
        NpuImgPlanarYCbCr422 = 2,
        NpuImgPlanarYCbCr420 = 3,
        NpuImgPlanarYCrCb422 = 4,
        NpuImgPlanarYCrCb420 = 5,
        NpuImgGray = 6,
        NpuImgInterlevedRGB = 7,
        NpuImgInterlevedBGR = 8
    };

    /// <summary>
    /// Sent as an int in NPU_SRC.PixelScan.
    /// </summary>
    public enum NPU_IMG_SCAN
    {
        NpuImgScanTopDown = 0,
        NpuImgScanBottomUp = 1
    };

    /// <summary>
    /// Values 0 to 4 go into the two tensor-type fields of NPU_SRC.
    /// </summary>
    public enum TENSOR_TYPE
    {
        TensorFloat32 = 0,
        TensorFloat16 = 1,
        TensorInt8 = 2,
        TensorUint8 = 3,
        TensorInt16 = 4,
    };

    /// <summary>
    /// The crop fields and network size are handed to native code as set. InputTensorType and
    /// OutputTensorType use the TENSOR_TYPE codes.
    /// </summary>
    public struct NPU_SRC
    {
        /// <summary>
        /// By its widths the struct is 128 bytes: eleven 4-byte fields, then 80 reserved bytes.
        /// reserved must hold exactly 20 entries to marshal.
        /// </summary>
        public NPU_IMG_SRC src;
        public uint intCropLeft;
        public uint intCropRight;
        public uint intCropTop;
        public uint intCropBottom;
        public uint intNetworkWidth;
        public uint intNetworkHeight;
        public NPU_IMG_PIXEL_FORMAT PixelFormat;
        public NPU_IMG_SCAN PixelScan;
        public uint intPostProcessingHandle;

        public TENSOR_TYPE InputTensorType;
        public TENSOR_TYPE OutputTensorType;

        /// <summary>
        /// Twenty reserved uints that pad the struct to its native size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public uint[] reserved;
    };
    /// <summary>
    /// srcImgLen sizes srcImg (index 3) and resultLen sizes results (index 6). Both arrays are
    /// fresh managed copies on each call. The tensor attributes arrive by reference.
    /// </summary>
    public delegate void DelegateNpu(
        uint channelIndex,
        uint frameCounter,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] srcImg,
        uint srcImgLen,
        ref TENSOR_ATTRS tensorAttrs,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6)] byte[] results,
        uint resultLen,
        IntPtr userData);

    /// <summary>
    /// Six MAC bytes plus two padding bytes keep the following fields 4-byte aligned.
    /// </summary>
    public struct IpV4Cfg
    {
        /// <summary>
        /// By its widths the struct is 124 bytes. camName is a 32-byte ANSI field, so at most 31
        /// characters survive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] MAC;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] pad;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string camName;
        public uint SN;
        /// <summary>
        /// An int flag, not a bool, so write 0 or 1.
        /// </summary>
        public int bEnableDHCP;
        public uint IPAddress;
        public uint Subnetmask;
        public uint DefaultGateway;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public uint[] reserved;
    };

    /// <summary>
    /// A large register block. The reserved arrays fix the offset of every named field, so none of
    /// their lengths may change.
    /// </summary>
    public struct CAM_REGS
    {
        /// <summary>
        /// CAM_REGS sums to 1052 bytes by its declared widths, with intSize at offset 0.
        /// charNameUTF8 is raw bytes, so no charset conversion applies and the caller decodes it.
        /// </summary>
        public uint intSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] charNameUTF8;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved0;
        /// <summary>
        /// An 8-byte ANSI field, so at most 7 characters survive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string charCamType;
        /// <summary>
        /// At offset 60, after the 32 name bytes, 16 reserved bytes and the 8-byte type field.
        /// </summary>
        public uint intSN;
        public uint intFirmwareVersionMS;
        public uint intFirmwareVersionLS;
        public uint intFPGAVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public uint[] dwReserved2;
        public uint intOpMode;
        public uint intFramesPerTrigger;
        public uint intAccResponse;
        public uint intDropResponse;
        /// <summary>
        /// The b-prefixed flags in this struct are int, not bool, so each is read and written as a
        /// plain 4-byte number.
        /// </summary>
        public int bHybridFullFps;
        public uint intUserDefinedSensorRates;
        public uint dwReserved3;
        public uint intIntegrationStrategy;
        public float fUserDefinedIntegration;
        public uint intMeasureRange;
        public uint intCurrentLensIndex;
        /// <summary>
        /// A signed int, so values below zero are accepted.
        /// </summary>
        public int intAlarmTempmC;
        public uint intSunArea;
        public uint intSmartAlgorithm;
        public uint intTFilterIndex;
        public int bShowConvertedBodyTemp;
        public int bShowFahrenheit;
        public int bSunProtectionEnable;
        public uint intSunProtectionTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public uint[] dwReserved4;
        public uint intFFCFrameTrigger;
        public uint intFFCTemperatureTrigger;
        public int bExternalShutter;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public uint[] dwReserved5;
        public uint dwSerialBaudRate;
        public uint dwSerialByteSize;
        public uint dwSerialStopBits;
        public uint dwSerilParity;
        public int protoPTZ;
        public uint intPTZAddress;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved6;
        public int InputIoFunction;
        public int intCustomPara1;
        public int intCustomPara2;
        public int intCustomPara3;
        public int intCustomPara4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public uint[] dwReserved7;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public uint[] dwReserved8;
        public uint intNetCatlog;
        public int bUseStaticIp;
        public uint dwStaticIp;
        public uint dwStaticNetMask;
        public uint dwStaticGateWay;
        public uint intMTU;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public uint[] dwReserved9;
        public uint intWifiMode;
        /// <summary>
        /// At most 31 characters. The password field below allows 15.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string charWifiSSID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string charWifiPwd;
        public int bWifiStaticIp;
        public uint dwWifiStaticIp;
        public uint dwWifiStaticNetMask;
        public uint dwWifiStaticGateWay;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved10;
        public uint intCmdPort;
        public uint intImgPort;
        public uint intHttpPort;
        public uint intGVCPPort;
        public uint intGVSPPort;
        public uint intModbusPort;
        public uint intOnvifPort;
        public uint intRtspPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved11;
        public int bNatEnable;
        public uint dwNatIp;
        public uint intRtspNatPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved12;
        public uint dwStaticDNS;
        public uint dwStaticNTP;
        public int bCloudEnable;
        public uint dwCloudServerIp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved13;
        public uint dwPartnerVisibleIp;
        public uint dwPartnerDcsIp;
        public uint intPartnerDcsPort;
        public uint intPartnerDcsIo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved14;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public uint[] dwReserved15;
        public int DisplayMode;
        public uint dwFlip;
        public uint dwRotate;
        public uint dwStabilizer;
        public uint intAntiFlicker;
        public uint intPaletteIndex;
        public int AnalogPlot;
        public uint intEX;
        public int bAlwaysAnalogOutput;
        public int bColorBar;
        public int bOSDTime;
        public int bOSDCamName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] dwReserved16;
        /// <summary>
        /// These fields have no access modifier, so they are private. They still take part in
        /// marshalling and hold their space in the layout.
        /// </summary>
        int intBrightOffset;
        int intContrastOffset;
        public uint intDetailRatio;
        public uint intAutoEnlargeRange;
        public int bSeparateMode;
        public int bIsothermal;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved17;
        public int bSubSectionEnlarge;
        int intEnlargeX1;
        int intEnlargeX2;
        public uint byteEnlargeY1;
        public uint byteEnlargeY2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] dwReserved18;
        public uint intEncoderProfile;
        public uint intBitRateKBPS;
        public uint intRcMode;
        public uint intIFrame;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved19;
        public int HdmiSpec;
        public uint intTVStandard;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dwReserved20;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public uint[] dwReserved21;
    };

    /// <summary>
    /// A layout built from int fields and pad arrays. Enum-typed fields such as the palette, TV
    /// standard and EX level are int-sized, so they keep 4-byte slots.
    /// </summary>
    public struct CAMERA_REGCONTENT
    {
        /// <summary>
        /// By its widths the struct is 300 bytes, with sName at offset 4 right after pad0.
        /// </summary>
        public int pad0;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sName;
        public int intIsUseStaticIP;
        public int intStaticIp;
        public int intStaticNetMask;
        public int intIsMulticastImg;
        public int intMulticastIp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] pad1;
        /// <summary>
        /// At offset 120, after pad1's 16 ints.
        /// </summary>
        public int intSerianNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] pad2;
        public int intStaticGateWay;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] pad3;
        public int intCurrLensIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] pad4;
        public int intFFCFrameTrigger;
        public int intFFCTemperatureTrigger;
        public int pad5;
        public int intAccResponse;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] pad6;
        public int intInputIoFunction;
        /// <summary>
        /// Stored as COLOR_PALETTE, so raw values outside the enum still round-trip as numbers.
        /// </summary>
        public COLOR_PALETTE intPaletteIndex;
        public int intIsShowColorBar;
        public int intIsUseManualEnlarge;
        public int intEnlargeX1;
        public int intEnlargeX2;
        public int intEnlargeY1;
        public int intEnlargeY2;
        public int intAutoEnlargeRange;
        public int intAnalogPlot;
        public int intAlarmTemp;
        public TV_STANDARD intTVStandard;
        public int intIsCheckHeartBeat;
        public int intIsAlwaysAnalogOutput;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] pad8;
        /// <summary>
        /// At offset 276 by the widths above. Like the other enum fields here it takes a 4-byte
        /// slot.
        /// </summary>
        public EX EXLevel;
        public int intPartnerVisibleIp;
        public int intDDE;
        public int pad9;
        public int intSerialBaudRate;
        public int intSerialFeature;
    };

    /// <summary>
    /// Explicit values are passed to MAG_StartVis. pixfmtUnknown is -1.
    /// </summary>
    public enum VideoPixFormat
    {
        /// <summary>
        /// Values 1 and 3 and those between 4 and 25 have no name. Casting such an int gives an
        /// unnamed VideoPixFormat that still reaches native code.
        /// </summary>
        pixfmtUnknown = -1,
        pixFmtYUV420P = 0,
        pixFmtRGB24 = 2,
        pixFmtYUV422P = 4,
        pixFmtARGB = 25,
        pixFmtRGBA = 26,
        pixFmtABGR = 27,
        pixFmtBGRA = 28
    };

    /// <summary>
    /// Six MAC bytes padded to eight keep intRefreshAck 4-byte aligned.
    /// </summary>
    public struct ENUM_INFO
    {
        /// <summary>
        /// By its widths the struct is 60 bytes: the 32-byte ANSI name, three uints, 8 MAC-and-pad
        /// bytes, then two uints.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sName;
        public uint intVersion;
        public uint intCamIp;
        public uint intUsrIp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] byCamMAC;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byPad;
        public uint intRefreshAck;
        public uint bIsMulticast;
    };

    /// <summary>
    /// The explicit StdCall here matches the native library's callback convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DelegateVisInitialize(uint hDevice, int width, int height, IntPtr pUserData);


    /// <summary>
    /// data points to the frame the native side delivered; width, height and pixFormat describe it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DelegateVisNewFrame(uint hDevice, IntPtr data, int width, int height, int pixFormat, IntPtr pUserData);

    /// <summary>
    /// status is delivered as a signed int.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DelegateVisReconnect(uint hDevice, int status, IntPtr userData);

}
