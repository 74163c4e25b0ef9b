using System;
using System.Linq;
using System.Runtime.InteropServices;

public class ZenlanoComSdk
{
    /// <summary>
    /// Every import resolves this library name at first call. If the file cannot be found, the
    /// first call throws DllNotFoundException, not the loading of this class.
    /// </summary>
    const string dll = "CamTHCL.dll";

    /// <summary>
    /// These are fixed frame dimensions. They are not read from the camera, so they can differ from
    /// the window that the ReturnWinWidth/Height calls report after binning or ROI changes.
    /// </summary>
    public const int IMG_WIDTH = 1440;
    public const int IMG_HEIGHT = 1152;

    /// <summary>
    /// Model identifiers passed to ZenlanoCom_DriverInit. They are distinct opaque values, not bit
    /// flags, so they must not be combined.
    /// </summary>
    public const UInt32 THCAMTW640T2 = 0x10002;
    public const UInt32 THCAMTW64015 = 0x20009;
    public const UInt32 THCAMKM64015 = 0x30003;
    public const UInt32 THCAMKM640HS = 0x40001;
    public const UInt32 THCAMSW1300 = 0x5000B;
    public const UInt32 THCAMSW330 = 0x6000A;
    public const UInt32 THCAMAS1450 = 0x7000A;

    /// <summary>
    /// Set camera output window horizontal / vertical Rate
    /// The factory default setting is THCAMTW64015/THCAMKM64015 0x100 x1(unsum)
    /// The factory default setting is THCAMKM640HS 0x111 x1(unsum).other type x2(sum)
    /// </summary>
    public const UInt32 ZENLANO_BINNING_X1 = 1;
    public const UInt32 ZENLANO_BINNING_X2 = 2;
    public const UInt32 ZENLANO_BINNING_X4 = 4;

    /// <summary>
    /// These values are single bits, one per horizontal-by-vertical combination, so each value
    /// selects exactly one mode. 1x1 through 1x4 share values with X1 through X4.
    /// </summary>
    public const UInt32 ZENLANO_BINNING_1X1 = 1;
    public const UInt32 ZENLANO_BINNING_1X2 = 2;
    public const UInt32 ZENLANO_BINNING_1X4 = 4;

    /// <summary>
    /// Each horizontal factor shifts the 1x1/1x2/1x4 group left by 3 bits. For example, 2x2 = 2
    /// &lt;&lt; 3 = 16 and 4x4 = 4 &lt;&lt; 6 = 256.
    /// </summary>
    public const UInt32 ZENLANO_BINNING_2X1 = 8;
    public const UInt32 ZENLANO_BINNING_2X2 = 16;
    public const UInt32 ZENLANO_BINNING_2X4 = 32;

    public const UInt32 ZENLANO_BINNING_4X1 = 64;
    public const UInt32 ZENLANO_BINNING_4X2 = 128;
    public const UInt32 ZENLANO_BINNING_4X4 = 256;

    /// <summary>
    /// Set the camera FID mode and green line output range. Default is ZENLANO_NOR_ROI_MODE. (The 2048x1152 mode can display 2024x1080)
    /// </summary>
    public const UInt32 ZENLANO_NOR_ROI_MODE = 0x3;
    /// <summary>
    /// Each FID mask is a single odd-position bit, placed 2 bits above the previous one: FIDn = 0x2
    /// &lt;&lt; (2*n). For example, FID3 = 0x2 &lt;&lt; 6 = 0x80.
    /// </summary>
    public const UInt32 ZENLANO_FID0_ROI_MASK = 0x2;
    public const UInt32 ZENLANO_FID1_ROI_MASK = 0x8;
    public const UInt32 ZENLANO_FID2_ROI_MASK = 0x20;
    public const UInt32 ZENLANO_FID3_ROI_MASK = 0x80;
    public const UInt32 ZENLANO_FID4_ROI_MASK = 0x200;
    public const UInt32 ZENLANO_FID5_ROI_MASK = 0x800;
    public const UInt32 ZENLANO_FID6_ROI_MASK = 0x2000;
    public const UInt32 ZENLANO_FID7_ROI_MASK = 0x8000;
    /// <summary>
    /// This is a shorthand for the string marshalling type. The imports below spell out
    /// UnmanagedType.LPWStr directly and do not use it.
    /// </summary>
    public const UnmanagedType ut = UnmanagedType.LPWStr;

    /// <summary>
    /// Every bool return and bool parameter in these imports uses the default 4-byte Win32 BOOL
    /// marshalling. A native function that uses a 1-byte C++ bool would need
    /// MarshalAs(UnmanagedType.I1).
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_DriverInit(UInt32 CAMERA_TYPE);

    /// <summary>
    /// Uninitialize the camera.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_DriverUninit();

    /// <summary>    
    /// Get image data from camera
    /// </summary>
    /// <returns>camera image  address</returns>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern IntPtr ZenlanoCom_GetFrameData();

    /// <summary>
    /// Find all camera devices 
    /// </summary>
    /// <param name="ptr">
    /// ptr is a pointer of "ZenlanoCom_Device" array.The array size should be larger than ZENLANO_MAX_CAMERA_CNT,
    /// and all elements in this array should be sets to 0 before calling "ZenlanoCom_EnumDrivers".This function
    /// will set this array by device names and IDs.</param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_EnumDrivers(IntPtr ptr);

    /// <summary>
    /// Open an camera device which is pointed by nID parameter.
    /// </summary>
    /// <param name="nID">nID is a device index or a pointer to </param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern void ZenlanoCom_OpenDriver([MarshalAs(UnmanagedType.LPWStr)] string nID);


    /// <summary>
    /// Close current camera device
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_CloseDriver();

    /// <summary>
    /// Acquire image form camera.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_DriverStart();

    /// <summary>
    /// stop image acquisition
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_DriverStop();

    /// <summary>
    /// Find all output COM ports
    /// </summary>
    /// <param name="ptr">ptr is a pointer of "ZenlanoCom_Device" array.The array size should be larger than 
    /// the count of actual ports, and the device information in the array should be sets to 0 before calling 
    /// "ZenlanoCom_EnumCOM".This function will set this array by device names and ID</param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_EnumCOM(IntPtr ptr);


    /// <summary>
    /// Open an COM port which is pointed by nID parameter.Only after this COM port has been opened successfully, 
    /// can the camera printing be work.
    /// </summary>
    /// <param name="nID">nID is a device index or a pointer to </param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern void ZenlanoCom_OpenCOM([MarshalAs(UnmanagedType.LPWStr)] string nID);

    /// <summary>
    /// Close current COM port.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_CloseCOM();


    /// <summary>
    /// Send out all exposure informations of current camera input channel through the COM port.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_COMStart();


    /// <summary>
    /// Stop sending.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_COMStop();


    /// <summary>
    /// The camera output frame rate, unit:FPS
    /// </summary>
    /// <param name="fps">fps output</param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFpsInf(ref float fps);

    /// <summary>
    /// Setters take the value directly. The matching Min/Max getters give the range to clamp
    /// against before sending.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFps(float fps);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMinFpsInf(ref float minFps);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMaxFpsInf(ref float maxFps);


    /// <summary>
    /// This function will return the exposure time of current channel in unit of microseconds
    /// </summary>
    /// <param name="expTimeUs">exposure time</param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnExposureInf(ref float expTimeUs);


    /// <summary>
    /// The value is in microseconds, the same unit that ZenlanoCom_ReturnExposureInf reports.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendExposure(float expTimeUs);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMinExposureInf(ref float minExpTimeUs);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMaxExposureInf(ref float maxExpTimeUs);


    /// <summary>
    /// This function will return the external triggertime in unit of microseconds.
    /// </summary>
    /// <param name="expTimeUs">exposure time</param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnTrgExposureInf(ref float expTimeUs);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendTrgExposure(float expTimeUs);

    /// <summary>
    /// This function will return the state of the external trigger function.
    /// </summary>
    /// <param name="InTrgEnable">false:disable, true:enable</param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnTriggerInf(ref bool InTrgEnable);

    /// <summary>
    /// Turns external triggering on or off. While it is on, the trigger exposure calls above apply.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendTrigger(bool InTrgEnable);

    /// <summary>
    /// These report the current output window, which can differ from IMG_WIDTH/IMG_HEIGHT.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnWinWidthInf(ref uint winWidth);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnWinHeightInf(ref uint winHeight);

    /// <summary>
    /// The analog gain of current channel. Unit:DN
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnGainInf(ref uint gain);

    /// <summary>
    /// The gain unit is the same as in ZenlanoCom_ReturnGainInf. Clamp the value to the range that
    /// the Min/Max gain getters report.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendGain(uint gain);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMinGainInf(ref uint minGain);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMaxGainInf(ref uint maxGain);

    /// <summary>
    /// The value uses the ZENLANO_BINNING_* encoding above.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnBinningSizeInf(ref uint binningSize);


    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendBinningSize(uint binningSize);
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnBinningHSizeInf(ref uint binningSize);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendBinningHSize(uint binningSize);

    /// <summary>
    /// Get the vertical pixel of the camera image
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnBinningVSizeInf(ref uint binningSize);

    /// <summary>
    /// Set the vertical pixel of the camera image
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendBinningVSize(uint binningSize);

    /// <summary>
    /// The parameter names differ between the getter and the setter, binningSum and binningAvg. The
    /// meaning of true should be checked against the device before relying on either name.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnBinningModeInf(ref bool binningSum);

    /// <summary>
    /// See the note on ZenlanoCom_ReturnBinningModeInf about which meaning true carries.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendBinningMode(bool binningAvg);

    /// <summary>
    /// The state of automatic gain control
    /// 
    /// When the parameter agcDn is set as false, AGC results are available.Increasing gain/exposure to reach the target 
    /// brightness when image is too dark.OR, decrease gain/exposure to reach the target brightness when image is too bright.
    /// 
    /// When the parameter agcDn is set as true,only the image data in the set regions can be responded by automatic gain 
    /// control.Everything else is as above
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnAgcInf(ref bool agcEnable);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendAgc(bool agcEnable);

    /// <summary>
    /// The AGC algorithm goal of part data mode 
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnAgcTargetInf(ref uint agcDn);

    /// <summary>
    /// The target must lie within the range returned by the Min/Max AGC target calls.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendAgcTarget(uint agcDn);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMinAgcTargetInf(ref uint minDn);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMaxAgcTargetInf(ref uint maxDn);

    /// <summary>
    /// The Maximum exposure time of automatic gain control algorithm
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMaxExpInf(ref uint maxExpUs);

    /// <summary>
    /// The AGC algorithm Set Maximum exposure
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendAgcMaxExp(uint maxExpUs);

    /// <summary>
    /// These report the allowed range for ZenlanoCom_SendAgcMaxExp, in microseconds.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMaxMaxExpInf(ref uint maxMaxExpUs);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnMinMaxExpInf(ref uint minMaxExpUs);

    /// <summary>
    /// Flip the output image horizontally 
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnHFlipInf(ref bool flipEnable);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendHFlip(bool flipEnable);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnVFlipInf(ref bool flipEnable);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendVFlip(bool flipEnable);

    /// <summary>
    /// Get Camera Temperature
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnTempInf(ref float fTemp);

    /// <summary>
    /// The camera serial number read from the camera registers
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnCamSN(ref uint SN);

    /// <summary>
    /// Get the mode of sensor. (Color / Mono)
    /// </summary>
    /// <param name="SensorMode">
    /// MonoMode = 0x0,
    /// RGGBMode = 0x2,
    /// GRBGMode = 0x3,
    /// GBRGMode = 0x4,
    /// BGGRMode = 0x5,
    /// </param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnCamSensorMode(ref uint SensorMode);

    /// <summary>
    /// The firmware software version read from the camera system registers.
    /// </summary>
    /// <param name="CamSWVer">
    /// Register address is 0x40. Format is the same as the hardware version. The upper 4 bits are used
    /// to distinguish Zenlano standard cameras and Zenlano MaxRay cameras.If the figure is 0x0, it means
    /// Normal;If the figure is 0x1, it means MaxRay:if the figure is 0x2, it means high-speed50chix2;if the
    /// figure is 0x3, it means high speed 40chx2 firmware.
    /// The lower 12 bits of the register represent the firmware version. We can calculate out the
    /// integer part of the version by reading the upper 8 bits of the lower 12 bits. The decimal part
    /// of the version can be calculated by reading the lower 4 bits of the lower 12 bits.
    /// </param>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnCamSWVer(ref uint CamSWVer);

    /// <summary>
    /// mem must point to a buffer of at least 2 KB that the caller owns and keeps alive for the
    /// duration of the call.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_Read2KBMemory(IntPtr mem);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_Write2KBMemory(IntPtr mem);

    /// <summary>
    /// The acquisition area of image in current channel, including Width, Height, Left, Top
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnRoiInf(ref uint winLeft, ref uint winTop, ref uint winWidth, ref uint winHeight);

    /// <summary>
    /// The window is given as left, top, width and height, in that order. The same order is used by
    /// ZenlanoCom_ReturnRoiInf.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendRoi(uint winLeft, uint winTop, uint winWidth, uint winHeight);

    /// <summary>
    /// These set only the horizontal or only the vertical part of the window.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendHRoi(uint winLeft, uint winWidth);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendVRoi(uint winTop, uint winHeight);

    /// <summary>
    /// This function will return the scan lines information of FID output signal.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFidRoiInf(ref uint FidRoiInf);

    /// <summary>
    /// This function will return the scan lines information of FID0/1/2/3/4/5/6/7 output signal.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid0VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    /// <summary>
    /// Each FID line window can be enabled on its own. The ZENLANO_FIDn_ROI_MASK bits correspond to
    /// these n.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid0VRoi(bool Enable, uint winTop, uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid1VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid1VRoi(bool Enable, uint winTop, uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid2VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid2VRoi(bool Enable, uint winTop, uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid3VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid3VRoi(bool Enable, uint winTop, uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid4VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid4VRoi(bool Enable, uint winTop, uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid5VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid5VRoi(bool Enable, uint winTop, uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid6VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid6VRoi(bool Enable, uint winTop, uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_ReturnFid7VRoiInf(ref bool Enable, ref uint winTop, ref uint winHeight);

    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern bool ZenlanoCom_SendFid7VRoi(bool Enable, uint winTop, uint winHeight);

    /// <summary>
    /// The return value is the raw integer that the native library reports. Its meaning is not
    /// decoded here.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_ReturnUSBType();

    /// <summary>
    /// This delegate is marshalled as a Cdecl function pointer to match the native side. Native
    /// code keeps only the function pointer, so the delegate instance passed to registration must
    /// stay referenced for as long as it is registered. If the garbage collector reclaims it, a
    /// later disconnect calls into freed memory.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void USBDisconnectCallback();

    /// <summary>
    /// The callback is raised by the native library, so it may arrive on a thread that is not the
    /// caller's.
    /// </summary>
    [DllImport(dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public static extern int ZenlanoCom_RegisterDisconnectCallback(USBDisconnectCallback callback);


    /// <summary>
    /// The offset is added through ToInt64, so it works in both 32-bit and 64-bit processes. On a
    /// 32-bit process a sum above the 32-bit range makes the IntPtr constructor throw
    /// OverflowException.
    /// </summary>
    public static IntPtr IncIntPtr(IntPtr p, int offset)
    {
        // A negative offset moves the pointer backwards. No bounds are checked here.
        return new IntPtr(p.ToInt64() + offset);
    }

    /// <summary>
    /// Reads cnt fixed-size records from p, each a 256-byte name field followed by a 256-byte id
    /// field, so one record spans 512 bytes. For example, cnt = 3 reads offsets 0, 256, 512, 768,
    /// 1024 and 1280. The buffer must have come from Marshal.AllocHGlobal, because this method
    /// frees it before returning. After the call p must not be used again.
    /// </summary>
    public static ZenlanoCom_Device[] Ptr2Device(IntPtr p, UInt32 cnt)
    {
        // The walk below advances p, so the start address is kept here. FreeHGlobal must receive
        // the address that the allocation returned, not the advanced one.
        IntPtr p1 = p;
        ZenlanoCom_Device[] x = new ZenlanoCom_Device[cnt];
        // When cnt is zero the method returns an empty array, but it still frees the buffer.
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                // Each field is read as an ANSI string up to its first zero byte. A field with no
                // zero byte inside its 256 bytes would read past the field into the next one. This
                // is why the enumeration docs ask for the array to be zeroed before the call.
                x[i].driverName = Marshal.PtrToStringAnsi(p);
                // The step is fixed at 256 bytes and does not depend on the string's length, so it
                // must match the native record layout exactly.
                p = IncIntPtr(p, 256);
                x[i].driverId = Marshal.PtrToStringAnsi(p);
                p = IncIntPtr(p, 256);
            }
        }
        // The buffer is released even though the strings were already copied into managed memory.
        // The returned array does not depend on it.
        Marshal.FreeHGlobal(p1);
        return x;
    }
}
