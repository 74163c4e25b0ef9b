/*
 * Adapts a ToupcamExtern driver handle to the program's camera settings, translating enums such as
 * trigger mode, binning, pixel format and rotation to and from driver option codes, and mostly
 * returning the driver's bool result. A ToupcamModelOption fixed at construction picks per-model
 * paths for binning (resolution-index grid or OPTION_BINNING), ROI coordinates, frame-rate and
 * bandwidth coupling, the mechanical shutter and sensor-size scaling. The handle comes from
 * OpenmCamera or from the internal handle constructor, and it must exist before any driver call.
 * Binning getters and setters keep cached factors and modes that GetSensorSize, HeightMin,
 * HeightInc and the ROI code rely on. Setters that need the stream halted take stop and start
 * callbacks, which run around the change. Flag bits in the camera info gate the trigger, bandwidth
 * and conversion-gain options, and the EEPROM stores the info block followed by the wavelength
 * block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Cameras.Enum;
using Cameras.Parms;
using Cameras.Structs;
using Cameras.Tools;

namespace Cameras.Toupcam
{
public class ToupcamCameraExtern
{
    #region å¤é¨å½æ°
    /// <summary>
    /// ææåä¾æ®ç¸æºçå½åç¶æä»¥ååç§å½æ°ä¿¡æ¯
    /// </summary>
    private ToupcamCameraInfo _inf;

    /// <summary>
    /// Resolves the model option from the info's SensorModel, and passes null into Resolve when
    /// cameraInfo is null, then defers to the internal constructor. The driver handle stays unset
    /// until OpenmCamera is called.
    /// </summary>
    public ToupcamCameraExtern(ToupcamCameraInfo cameraInfo):
        this(cameraInfo, ToupcamModelOption.Resolve(cameraInfo?.SensorModel))
    {
    }
    
    /// <summary>
    /// Cached binning factors per axis, starting at Bin1. GetSensorSize, HeightMin and HeightInc
    /// read these instead of asking the driver, so they are only current after a binning getter or
    /// setter has run.
    /// </summary>
    private EnumBinning _horizontalBinning = EnumBinning.Bin1;
    private EnumBinning _verticalBinning = EnumBinning.Bin1;
    /// <summary>
    /// Throws ArgumentNullException for a null modelOption. Both binning modes start from the
    /// model's default, so a binning setter called before any getter still has a mode to use.
    /// </summary>
    internal ToupcamCameraExtern(ToupcamCameraInfo cameraInfo, ToupcamModelOption modelOption)
    {
        this._inf = cameraInfo;
        this.modelOption = modelOption ?? throw new ArgumentNullException(nameof(modelOption));
        _horizontalBinningMode = modelOption.DefaultBinningMode;
        _verticalBinningMode = modelOption.DefaultBinningMode;
    }

    /// <summary>
    /// Wraps an already opened handle and resolves the model option with no sensor model. _inf is
    /// left null, which the members that read it through ?. treat as having no wavelength data.
    /// </summary>
    internal ToupcamCameraExtern(ToupcamExtern toupcam)
    {
        this.toupcam = toupcam;
        modelOption = ToupcamModelOption.Resolve(sensorModel: null);
        _horizontalBinningMode = modelOption.DefaultBinningMode;
        _verticalBinningMode = modelOption.DefaultBinningMode;
    }

    /// <summary>
    /// Per-model policy object that decides which of the alternative code paths the binning, ROI,
    /// frame-rate, shutter and sensor-size members take.
    /// </summary>
    private readonly ToupcamModelOption modelOption;

    internal ToupcamExtern toupcam;//å½åèªå·çç±»çå®ä¾åæ¯å¯¹è±¡
  

    /// <summary>
    /// æå¼è®¾å¤ï¼è¿ä¸æ¡å½æ°ä¼æ¿æ´»ç¸æºçå é¨å½æ°ä¿¡æ¯
    /// </summary>
    /// <returns></returns>
    public bool OpenmCamera()
    {
        // Opens the camera with the stored id followed by the suffix ";eeprom=0x1f4" (500
        // formatted as lowercase hex). A null handle means the open failed, and that is reported
        // as false.
        toupcam = ToupcamExtern.Open(_inf.Id + $";eeprom=0x{500:x}");
        return toupcam != null;
    }

    /// <summary>
    /// ç¸æºæåæç
    /// </summary>
    /// <param name="bPause"></param>
    /// <returns></returns>
    public bool Pause(bool bPause)
    {
        // The buffer flush runs only when resuming, before Pause is called. Its result is ignored,
        // so only the Pause result is returned.
        if (!bPause)
            Flush();
        return toupcam.Pause(bPause);
    }

    /// <summary>
    /// ç¸æºååºæ¸ç©º
    /// </summary>
    public bool Flush()
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_FLUSH, 3);
    }

    #region åç§è®¾ç½®

    /// <summary>
    /// è·åè¾åºå¾åå°ºå¯¸ç´¢å¼å·
    /// </summary>
    /// <param name="resolutionIndex"></param>
    /// <returns></returns>
    public bool GetSizeIndex(out uint resolutionIndex)
    {
        return toupcam.get_eSize(out resolutionIndex);
    }

    public bool SetSizeIndex(uint resolutionIndex)
    {
        return toupcam.put_eSize(resolutionIndex);
    }

    /// <summary>
    /// è®¾ç½®RGBæ°æ®æ ¼å¼
    /// </summary>
    /// <param name="pixelFormat"></param>
    /// <returns></returns>
    public bool SetRGBType(EnumPixelFormat pixelFormat, Func<bool> start, Func<bool> stop)
    {
        // The requested bit depth picks the RGB option value: 0x03 for Bpp8, and 0x04 for every
        // other format, including values outside the listed cases.
        int option = 0;
        switch (pixelFormat)
        {
            case EnumPixelFormat.Bpp8:
                option = 0x03;
                break;

            case EnumPixelFormat.Bpp10:
            case EnumPixelFormat.Bpp12:
            case EnumPixelFormat.Bpp14:
            case EnumPixelFormat.Bpp16:
            default:
                option = 0x04;
                break;
        }

        // Reads the current value first, so the stream is only stopped and restarted when the
        // value actually changes. If the read fails, res is false and the && chain below skips the
        // write.
        var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_RGB, out var new_option);
        if (option != new_option)
        {
            // Runs stop, then the write, then start, and a null callback counts as success. If
            // stop fails, neither the write nor start runs. If the write fails, the stream is not
            // restarted.
            res = res
                  && (stop?.Invoke() ?? true)
                  && toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_RGB, option)
                  && (start?.Invoke() ?? true);
            return res;
        }

        return res;
    }

    public bool GetBitdepth(out int bitdepth)
    {
        return toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BITDEPTH, out bitdepth);
    }

    public bool put_RealTime(int val)
    {
        return toupcam.put_RealTime(val);
    }

    public bool SetMode(bool skip)
    {
        return toupcam.put_Mode(skip);
    }

    public bool GetMode(out bool skip)
    {
        return toupcam.get_Mode(out skip);
    }

    public bool SetBitdepth(int bitdepth = 1)
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BITDEPTH, 1);
    }

    public bool GetBlackLevel(out int blackLevel)
    {
        return toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BLACKLEVEL, out blackLevel);
    }

    public bool SetBlackLevel(int blackLevel)
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BLACKLEVEL, blackLevel);
    }

    public bool GetPixelFormatSupportList(out List<EnumPixelFormat> pixelFormats)
    {
        pixelFormats = new List<EnumPixelFormat>();
        // The output of the index -1 query is used as the number of formats to enumerate. Each
        // index below it is then queried for its driver code, and codes with no EnumPixelFormat
        // mapping are dropped. The per-index results are ignored, so the return value reflects
        // only the count query. Example: a count of 3 with codes RAW8, RAW12 and one unmapped code
        // gives {Bpp8, Bpp12}.
        var res = toupcam.get_PixelFormatSupport(-1, out int support);
        for (int index = 0; index < support; index++)
        {
            toupcam.get_PixelFormatSupport((sbyte)index, out int val);
            var pixelFormat = CastEnumPixelFormat(val);
            if (pixelFormat != null)
                pixelFormats.Add((EnumPixelFormat)pixelFormat);
        }

        return res;
    }
    
    public bool GetPixelFormat(out EnumPixelFormat pixelFormat)
    {
        var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_PIXEL_FORMAT, out var pf);
        // An unmapped driver format falls back to Bpp8, while the bool still reports whether the
        // read itself succeeded.
        pixelFormat = CastEnumPixelFormat(pf) ?? EnumPixelFormat.Bpp8;
        return res;
    }

    /// <summary>
    /// Maps driver pixel-format codes to bit depths, and returns null when there is no mapping.
    /// Both RAW16 and HDR12HL report Bpp16, so the two 16-bit formats cannot be told apart from the
    /// result.
    /// </summary>
    private EnumPixelFormat? CastEnumPixelFormat(int format)
    {
        switch ((ToupcamExtern.ePIXELFORMAT) format)
        {
            case ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW8:
                return EnumPixelFormat.Bpp8;

            case ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW10:
                return EnumPixelFormat.Bpp10;

            case ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW12:
                return EnumPixelFormat.Bpp12;

            case ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW14:
                return EnumPixelFormat.Bpp14;

            case ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW16:
            case ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_HDR12HL:
                return EnumPixelFormat.Bpp16;
        }
        return null;
    }

    /// <summary>
    /// Inverse mapping, used when writing. For Bpp16 the model option chooses HDR12HL or RAW16 from
    /// the FPGA version in _inf, so the same request can write different codes on different
    /// cameras. An enum value outside the cases returns the raw number 8.
    /// </summary>
    private int CastEnumPixelFormat(EnumPixelFormat pixelFormat)
    {
        switch (pixelFormat)
        {
            case EnumPixelFormat.Bpp8:
                return (int) ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW8;

            case EnumPixelFormat.Bpp10:
                return (int) ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW10;

            case EnumPixelFormat.Bpp12:
                return (int) ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW12;

            case EnumPixelFormat.Bpp14:
                return (int) ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW14;

            case EnumPixelFormat.Bpp16:
                return modelOption.UseHdr12HighLowForMono16(_inf.FpgaVersion) ? (int) ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_HDR12HL : (int) ToupcamExtern.ePIXELFORMAT.PIXELFORMAT_RAW16;
        }
        return 8;
    }
    
    /// <summary>
    /// The pixel format is written before the RGB option. If that first write fails, SetRGBType is
    /// never called, so the stop and start callbacks only run after a successful format write.
    /// </summary>
    public bool SetPixelFormat(EnumPixelFormat pixelFormat, Func<bool> start, Func<bool> stop)
    {
        var option = CastEnumPixelFormat(pixelFormat);
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_PIXEL_FORMAT, option) &&
               SetRGBType(pixelFormat, start, stop);
    }

    private string GetPixelFormatName(ToupcamExtern.ePIXELFORMAT pixelFormat)
    {
        return ToupcamExtern.PixelFormatName(pixelFormat);
    }

    public bool GetTrigger(out int triggerMode)
    {
        return toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_TRIGGER, out triggerMode);
    }

    public bool SetTrigger(int trigger)
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_TRIGGER, trigger);
    }

    public bool SetTriggerSource(int value)
    {
        return toupcam.IoControl(0, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_TRIGGERSOURCE, value);
    }

    public bool GetTriggerSource(out int value)
    {        
        return toupcam.IoControl(0, ToupcamExtern.eIoControType.IOCONTROLTYPE_GET_TRIGGERSOURCE, 1, out value);
    }

    /// <summary>
    /// è·åè§¦åæ¨¡å¼
    /// </summary>
    /// <param name="triggerModes"></param>
    /// <param name="triggerMode"></param>
    /// <returns></returns>
    public bool GetTriggerMode(out List<EnumTriggerMode> triggerModes, out EnumTriggerMode triggerMode)
    {
        // Driver trigger value 0 maps to On and 1 maps to Manual. Any other value needs the
        // trigger source to choose between Software (source 0) and Hardware (any other source),
        // and in that case res is replaced by the result of the source read.
        var res = GetTrigger(out int value);
        switch (value)
        {
            case 0:
                triggerMode = EnumTriggerMode.On;
                break;
            case 1:
                triggerMode = EnumTriggerMode.Manual;
                break;
            default:
                res = GetTriggerSource(out var source);
                switch (source)
                {
                    case 0:
                        triggerMode = EnumTriggerMode.Software;
                        break;
                    default:
                        triggerMode = EnumTriggerMode.Hardware;
                        break;
                }

                break;
        }

        // On, Software and Hardware are always offered. Manual is added only when bit 0x80000 of
        // the camera flag is set, whatever the current mode.
        triggerModes = new List<EnumTriggerMode>
        {
            EnumTriggerMode.On,
            EnumTriggerMode.Software,
            EnumTriggerMode.Hardware
        };
        if ((_inf.CameraFlag & 0x80000UL) == 0x80000UL)
        {
            triggerModes.Add(EnumTriggerMode.Manual);
        }

        return res;
    }

    public bool SetTriggerMode(EnumTriggerMode triggerMode)
    {
        // Writes the trigger value and then, where needed, the source, in pairs that
        // GetTriggerMode maps back: On → 0, Manual → 1 with source 5, Software → 3 with source 0,
        // Hardware → 3 with source 1. A mode outside these cases writes nothing and returns true.
        var res = true;
        switch (triggerMode)
        {
            case EnumTriggerMode.On:
                res = res && SetTrigger(0);
                break;
            case EnumTriggerMode.Manual:
                // å³æºæ¨¡å¼
                res = res && SetTrigger(1);
                // æºå¤è§¦ååè§¦åæ¨¡å¼
                res = res && SetTriggerSource(5);
                break;
            case EnumTriggerMode.Software:
                res = SetTrigger(3);
                res = res && SetTriggerSource(0);
                break;
            case EnumTriggerMode.Hardware:
                res = SetTrigger(3);
                res = res && SetTriggerSource(1);
                GetGPIO(2, out var gpioValue);
                if (gpioValue != 0)
                {
                    SetGPIO(2, 0);
                }

                break;
        }

        return res;
    }

    public bool SetGPIO(uint line, int value)
    {
        return toupcam.IoControl(line, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_GPIODIR, value);
    }

    public bool GetGPIO(uint line, out int value)
    {
        return toupcam.IoControl(line, ToupcamExtern.eIoControType.IOCONTROLTYPE_GET_GPIODIR, 1, out value);
    }

    public bool SoftwareTrigger()
    {
        return toupcam.Trigger(1);
    }

    /// <summary>
    /// è®¾å®è§¦åä¿¡å·æ¿æ´»æ¨¡å¼
    /// </summary>
    /// <param name="triggerActivation"></param>
    /// <returns></returns>
    public bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
    {
        // The edge and level choices map to 0 through 3. Anything else falls back to 0, the same
        // value as PositiveEdgeTrigger.
        int value;
        switch (triggerActivation)
        {
            case EnumTriggerActivation.PositiveEdgeTrigger:
                value = 0;
                break;

            case EnumTriggerActivation.NegativeEdgeTrigger:
                value = 1;
                break;

            case EnumTriggerActivation.LevelHighTrigger:
                value = 2;
                break;

            case EnumTriggerActivation.LevelLowTrigger:
                value = 3;
                break;

            default:
                value = 0;
                break;
        }

        // The activation is applied to the input line of the currently configured trigger source,
        // so the source should be set first. If reading the source fails, nothing is written.
        var res = GetTriggerSource(out var triggerSource);

        return res && SetInputActivation(triggerSource, value);
    }

    public bool GetTriggerActivation(out List<EnumTriggerActivation> triggerActivations,
        out EnumTriggerActivation triggerActivation)
    {
        // The source read only decides which line is queried. The returned result comes from the
        // activation read.
        var res = GetTriggerSource(out var triggerSource);
        res = GetInputActivation(triggerSource, out var value);
        // Driver values 0 through 3 map back to the same four activations that
        // SetTriggerActivation writes. Unknown values read as PositiveEdgeTrigger.
        switch (value)
        {
            case 0:
                triggerActivation = EnumTriggerActivation.PositiveEdgeTrigger;
                break;

            case 1:
                triggerActivation = EnumTriggerActivation.NegativeEdgeTrigger;
                break;

            case 2:
                triggerActivation = EnumTriggerActivation.LevelHighTrigger;
                break;

            case 3:
                triggerActivation = EnumTriggerActivation.LevelLowTrigger;
                break;

            default:
                triggerActivation = EnumTriggerActivation.PositiveEdgeTrigger;
                break;
        }

        // Only the two edge activations are offered to callers, although the setter also accepts
        // the two level modes.
        triggerActivations = new List<EnumTriggerActivation> {EnumTriggerActivation.PositiveEdgeTrigger, EnumTriggerActivation.NegativeEdgeTrigger};
        return res;
    }

    public bool SetInputActivation(int triggerSource, int value)
    {
        uint line = 0;
        if (triggerSource == 0)
        {
            line = 0;
        }
        else if (triggerSource == 1)
        {
            line = 2;
        }

        return toupcam.IoControl(line, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_INPUTACTIVATION, value);
    }

    public bool GetInputActivation(int triggerSource, out int value)
    {
        uint line = 0;
        if (triggerSource == 0)
        {
            line = 0;
        }
        else if (triggerSource == 1)
        {
            line = 2;
        }

        return toupcam.IoControl(line, ToupcamExtern.eIoControType.IOCONTROLTYPE_GET_INPUTACTIVATION, 1, out value);
    }

    /// <summary>
    /// è®¾ç½®å»æé¡¿æ¶é´ï¼åä½me
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public bool SetDebouncerTime(int time)
    {
        return toupcam.IoControl(0, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_DEBOUNCERTIME, time);
    }

    /// <summary>
    /// è·åå»æé¡¿æ¶é´ï¼åä½me
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public bool GetDebouncerTime(out int time)
    {
        return toupcam.IoControl(0, ToupcamExtern.eIoControType.IOCONTROLTYPE_GET_DEBOUNCERTIME, 1, out time);
    }

    public bool GetTriggerDelay(out int delay)
    {
        return toupcam.IoControl(0, ToupcamExtern.eIoControType.IOCONTROLTYPE_GET_TRIGGERDELAY, 1, out delay);
    }

    public bool SetTriggerDelay(int delay)
    {
        return toupcam.IoControl(0, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_TRIGGERDELAY, delay);
    }

    public bool GetShutterEffect(out int value)
    {
        return toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_ANTI_SHUTTER_EFFECT, out value);
    }

    public bool SetShutterEffect(int value)
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_ANTI_SHUTTER_EFFECT, value);
    }

    internal bool GetMechanicalShutter(out EnumMechanicalShutter mechanicalShutter, out List<EnumMechanicalShutter> mechanicalShutters)
    {
        bool res;
        // When the sensor shutter is not enabled in the info, no driver call is made: the result
        // is true, the state is On, and On is the only choice offered.
        if (_inf.EnableSensorShutter)
        {
            if (modelOption.MechanicalShutterPolicy == ToupcamMechanicalShutterPolicy.CameraOption)
            {
                res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_MECHANICALSHUTTER, out var value);
                mechanicalShutter = value == 0 ? EnumMechanicalShutter.On : EnumMechanicalShutter.Off;
            }
            else
            {
                res = toupcam.IoControl(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_GET_USERVALUE, 0, out var value);
                mechanicalShutter = value == 1 ? EnumMechanicalShutter.On : EnumMechanicalShutter.Off;
            }
            mechanicalShutters = new List<EnumMechanicalShutter> { EnumMechanicalShutter.On, EnumMechanicalShutter.Off };
        }
        else
        {
            res = true; 
            mechanicalShutter = EnumMechanicalShutter.On;
            mechanicalShutters = new List<EnumMechanicalShutter> { EnumMechanicalShutter.On };
        }

        return res;
    }

    public bool SetShutterMode(int mode)
    {
        return toupcam.put_Int("ShutterTrigger", mode);
    }

    public bool SetMechanicalOutputMode(int mode = 3)
    {
        return toupcam.IoControl(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_OUTPUTINVERTER, 0) && toupcam.IoControl(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_OUTPUTMODE, mode);
    }

    public bool SetMechanicalShutter(EnumMechanicalShutter? mechanicalShutter)
    {
        bool res;
        // A null argument re-applies the last state that was written successfully, which starts as
        // On.
        mechanicalShutter = mechanicalShutter ?? _mechanicalShutter;
        if (modelOption.MechanicalShutterPolicy == ToupcamMechanicalShutterPolicy.CameraOption)
        {
            var val = mechanicalShutter == EnumMechanicalShutter.On ? 0 : 1;
            res = toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_MECHANICALSHUTTER, val);
        }
        else
        {
            res = toupcam.IoControl(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_OUTPUTINVERTER, 0);
            res = res && toupcam.IoControl(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_OUTPUTMODE, 3);
            var val = mechanicalShutter == EnumMechanicalShutter.On ? 1 : 0;
            res = res && toupcam.IoControl(1, ToupcamExtern.eIoControType.IOCONTROLTYPE_SET_USERVALUE, val);
        }

        // The remembered state changes only on success, so a failed write leaves the previous
        // state in place for the next null call.
        if (res)
        {
            _mechanicalShutter = mechanicalShutter.Value;
        }
        return res;
    }

    /// <summary>
    /// This field is static, so the remembered shutter state is shared by every instance of this
    /// class rather than kept per camera.
    /// </summary>
    private static EnumMechanicalShutter _mechanicalShutter = EnumMechanicalShutter.On;

    /// <summary>
    /// è·åèªå¨æå
    /// </summary>
    /// <param name="exposureAuto"></param>
    /// <returns></returns>
    public bool GetAutoExpoEnable(out EnumExposureMode exposureAuto)
    {
        // Driver values 0, 1 and 2 map to Off, Continuous and Once. Any other value reads as Off.
        var res = toupcam.get_AutoExpoEnable(out var expoAuto);
        switch (expoAuto)
        {
            case 0:
                exposureAuto = EnumExposureMode.ExposureMode_Off;
                break;
            case 1:
                exposureAuto = EnumExposureMode.ExposureMode_Continous;
                break;
            case 2:
                exposureAuto = EnumExposureMode.ExposureMode_Once;
                break;
            default:
                exposureAuto = EnumExposureMode.ExposureMode_Off;
                break;
        }
        return res;
    }

    /// <summary>
    /// è®¾ç½®èªå¨æå
    /// </summary>
    /// <param name="exposureAuto"></param>
    /// <returns></returns>
    public bool SetAutoExpoEnable(EnumExposureMode exposureAuto)
    {
        // An enum value outside the three cases writes 0, the same value as Off.
        var val = 0;
        switch (exposureAuto)
        {
            case EnumExposureMode.ExposureMode_Off:
                val = 0;
                break;
            case EnumExposureMode.ExposureMode_Continous:
                val = 1;
                break;
            case EnumExposureMode.ExposureMode_Once:
                val = 2;
                break;
        }
        return toupcam.put_AutoExpoEnable(val);
    }

    public bool SetBandWidth(int value = 100)
    {
        // The bandwidth is written only when bit 0x4000000000 of the camera flag is set. Otherwise
        // nothing is sent and true is returned.
        if ((this._inf.CameraFlag & 0x4000000000UL) == 0x4000000000UL)
            return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BANDWIDTH, value);//æ¯å¦ç½ç»ç¸æº
        return true;
    }

    /// <summary>
    /// è¿éè¦ç¡®ä¿å½å¹æ°ä¸å·®å¼ä¸è½å¤ªå¤§ å¦åä¼è§¦åæ¸²æäº¤éä¼é«
    /// </summary>
    /// <returns></returns>
    private List<EnumBinning> GetSupportedBinnings()
    {
        // Bin1 is always supported. Each larger factor is added when the model's maximum binning,
        // compared by its integer value, reaches 2, 4 or 8. Example: a maximum whose integer value
        // is 4 gives {Bin1, Bin2, Bin4}. A new list is built on each call.
        List<EnumBinning> binnings = new List<EnumBinning> { EnumBinning.Bin1 };
        if ((int)modelOption.MaximumBinning >= 2)
        {
            binnings.Add(EnumBinning.Bin2);
        }
        if ((int)modelOption.MaximumBinning >= 4)
        {
            binnings.Add(EnumBinning.Bin4);
        }
        if ((int)modelOption.MaximumBinning >= 8)
        {
            binnings.Add(EnumBinning.Bin8);
        }
        return binnings;
    }

    /// <param name="binning">å½åå¹æ°</param>
    /// <param name="binnings">æ¯æçå¹æ°</param>
    public bool GetHorizontalBinning(out EnumBinning binning, out List<EnumBinning> binnings, out EnumBinningMode mode, out List<EnumBinningMode> modes)
    {
        // The mode starts as the cached mode, so the default branches, which set only the factor,
        // keep the last known mode.
        mode = _horizontalBinningMode;
        var res = false;
        // Under the grid policy the resolution index 0 to 8 encodes both axes as a 3×3 grid. The
        // column, index % 3, gives the horizontal factor: 0 → Bin1, 1 → Bin2, 2 → Bin4. Example:
        // index 5 is Bin4 horizontally. Indexes outside 0 to 8 read as Bin1. The mode is always
        // On, and On is the only mode offered.
        if (modelOption.BinningControlPolicy == ToupcamBinningControlPolicy.ResolutionIndexGrid)
        {
            var eSizeRes = toupcam.get_eSize(out var resolutionIndex);
            switch (resolutionIndex)
            {
                case 0:
                case 3:
                case 6:
                    binning = EnumBinning.Bin1;
                    break;
                case 1:
                case 4:
                case 7:
                    binning = EnumBinning.Bin2;
                    break;
                case 2:
                case 5:
                case 8:
                    binning = EnumBinning.Bin4;
                    break;
                default:
                    binning = EnumBinning.Bin1;
                    break;
            }
            res = eSizeRes;
            mode = EnumBinningMode.On;
            modes = new List<EnumBinningMode> { EnumBinningMode.On };
            binnings = GetSupportedBinnings();
        }
        else if (modelOption.MaximumBinning < EnumBinning.Bin8)
        {
            // The low nibble of OPTION_BINNING holds the factor. 0x80 marks mode Off, while plain
            // values and values with 0x40 mark On. Examples: 0x84 → Bin4 Off, and 0x42 → Bin2 On.
            // This branch does not recognise factor-8 codes, so they fall through to Bin1.
            res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BINNING, out var value);
            switch (value)
            {
                case 0x4:
                case 0x44:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.On;
                    break;
                case 0x84:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.Off;
                    break;
                case 0x2:
                case 0x42:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.On;
                    break;
                case 0x82:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.Off;
                    break;
                default:
                    binning = EnumBinning.Bin1;
                    break;
            }

            modes = new List<EnumBinningMode> { EnumBinningMode.On, EnumBinningMode.Off };
            binnings = GetSupportedBinnings();
        }
        else
        {
            // Same decoding as the branch above, but the factor-8 codes 0x8, 0x48 and 0x88 are
            // also recognised, for models whose maximum binning is Bin8 or larger.
            res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BINNING, out var value);
            switch (value)
            {
                case 0x8:
                case 0x48:
                    binning = EnumBinning.Bin8;
                    mode = EnumBinningMode.On;
                    break;
                case 0x88:
                    binning = EnumBinning.Bin8;
                    mode = EnumBinningMode.Off;
                    break;
                case 0x4:
                case 0x44:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.On;
                    break;
                case 0x84:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.Off;
                    break;
                case 0x2:
                case 0x42:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.On;
                    break;
                case 0x82:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.Off;
                    break;
                default:
                    binning = EnumBinning.Bin1;
                    break;
            }

            modes = new List<EnumBinningMode> { EnumBinningMode.On, EnumBinningMode.Off };
            binnings = GetSupportedBinnings();
        }

        // The decoded factor and mode are cached even when the driver read failed, and later size
        // and ROI calculations use them.
        _horizontalBinning = binning;
        _horizontalBinningMode = mode;
        return res;
    }
    
    public bool GetVerticalBinning(out EnumBinning binning, out List<EnumBinning> binnings, out EnumBinningMode mode, out List<EnumBinningMode> modes)
    {
        mode = _verticalBinningMode;
        var res = false;
        // Under the grid policy the row, index / 3, gives the vertical factor. Example: index 5 is
        // row 1, so Bin2 vertically. The column (horizontal factor) is ignored here.
        if (modelOption.BinningControlPolicy == ToupcamBinningControlPolicy.ResolutionIndexGrid)
        {
            var eSizeRes = toupcam.get_eSize(out var resolutionIndex);
            switch (resolutionIndex)
            {
                case 0:
                case 1:
                case 2:
                    binning = EnumBinning.Bin1;
                    break;
                case 3:
                case 4:
                case 5:
                    binning = EnumBinning.Bin2;
                    break;
                case 6:
                case 7:
                case 8:
                    binning = EnumBinning.Bin4;
                    break;
                default:
                    binning = EnumBinning.Bin1;
                    break;
            }
            res = eSizeRes;
            mode = EnumBinningMode.On;
            modes = new List<EnumBinningMode> { EnumBinningMode.On };
            binnings = GetSupportedBinnings();
        }
        else if (modelOption.MaximumBinning < EnumBinning.Bin8)
        {
            // This branch reads the same OPTION_BINNING value as the horizontal getter, so outside
            // the grid policy both axes report the same factor.
            res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BINNING, out var value);
            switch (value)
            {
                case 0x4:
                case 0x44:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.On;
                    break;
                case 0x84:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.Off;
                    break;
                case 0x2:
                case 0x42:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.On;
                    break;
                case 0x82:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.Off;
                    break;
                default:
                    binning = EnumBinning.Bin1;
                    break;
            }

            modes = new List<EnumBinningMode> { EnumBinningMode.On, EnumBinningMode.Off };
            binnings = GetSupportedBinnings();
        }
        else
        {
            res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BINNING, out var value);
            switch (value)
            {
                case 0x8:
                case 0x48:
                    binning = EnumBinning.Bin8;
                    mode = EnumBinningMode.On;
                    break;
                case 0x88:
                    binning = EnumBinning.Bin8;
                    mode = EnumBinningMode.Off;
                    break;
                case 0x4:
                case 0x44:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.On;
                    break;
                case 0x84:
                    binning = EnumBinning.Bin4;
                    mode = EnumBinningMode.Off;
                    break;
                case 0x2:
                case 0x42:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.On;
                    break;
                case 0x82:
                    binning = EnumBinning.Bin2;
                    mode = EnumBinningMode.Off;
                    break;
                default:
                    binning = EnumBinning.Bin1;
                    break;
            }

            modes = new List<EnumBinningMode> { EnumBinningMode.On, EnumBinningMode.Off };
            binnings = GetSupportedBinnings();
        }

        _verticalBinning = binning;
        _verticalBinningMode = mode;
        return res;
    }

    /// <summary>
    /// Binning mode per axis. Each is set from the model default at construction and then
    /// overwritten by the binning getters and setters.
    /// </summary>
    private EnumBinningMode _horizontalBinningMode;
    private EnumBinningMode _verticalBinningMode;

    public bool SetHorizontalBinning(EnumBinning bin, Func<bool> start, Func<bool> stop, EnumBinningMode? binningMode = null)
    {
        // An explicit binningMode overrides the cached mode. It is only used outside the grid
        // policy, because grid changes always record On.
        var mode = binningMode ?? _horizontalBinningMode;
        var res = false;
        if (modelOption.BinningControlPolicy == ToupcamBinningControlPolicy.ResolutionIndexGrid)
        {
            var getRes = toupcam.get_eSize(out var index);
            // Keeps the current row (the vertical factor) and replaces the column with the
            // requested horizontal factor. Example: index 4 (Bin2 × Bin2) with Bin4 becomes 5.
            // Bin1, Bin8 and any other factor pick column 0. An index outside 0 to 8 is left
            // unchanged and written back as it is.
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                    switch (bin)
                    {
                        case EnumBinning.Bin2:
                            index = 1;
                            break;
                        case EnumBinning.Bin4:
                            index = 2;
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                case 3:
                case 4:
                case 5:
                    switch (bin)
                    {
                        case EnumBinning.Bin2:
                            index = 4;
                            break;
                        case EnumBinning.Bin4:
                            index = 5;
                            break;
                        default:
                            index = 3;
                            break;
                    }
                    break;
                case 6:
                case 7:
                case 8:
                    switch (bin)
                    {
                        case EnumBinning.Bin2:
                            index = 7;
                            break;
                        case EnumBinning.Bin4:
                            index = 8;
                            break;
                        default:
                            index = 6;
                            break;
                    }
                    break;
            }

            // The stream is stopped before the resolution index changes and restarted afterwards.
            // The cache is updated as soon as the write succeeds, before start runs, so it
            // reflects the written index even if the restart fails.
            res = getRes && (stop?.Invoke() ?? true) && toupcam.put_eSize(index);
            if (res)
            {
                _horizontalBinning = bin;
                _horizontalBinningMode = EnumBinningMode.On;
            }
            res = res && (start?.Invoke() ?? true);
        }
        else
        {
            int value;
            // In mode On the factor is written as it is (0x1, 0x2, 0x4, 0x8), and mode Off adds
            // 0x80 (0x82, 0x84, 0x88). Bin1 is 0x1 in both modes, and unknown factors fall back to
            // 0x1. These are codes the getters decode.
            if (mode == EnumBinningMode.On)
            {
                switch (bin)
                {
                    case EnumBinning.Bin1:
                        value = 0x1;
                        break;
                    case EnumBinning.Bin2:
                        value = 0x2;
                        break;
                    case EnumBinning.Bin4:
                        value = 0x4;
                        break;
                    case EnumBinning.Bin8:
                        value = 0x8;
                        break;
                    default:
                        value = 0x1;
                        break;
                }
            }
            else
            {
                switch (bin)
                {
                    case EnumBinning.Bin1:
                        value = 0x1;
                        break;
                    case EnumBinning.Bin2:
                        value = 0x82;
                        break;
                    case EnumBinning.Bin4:
                        value = 0x84;
                        break;
                    case EnumBinning.Bin8:
                        value = 0x88;
                        break;
                    default:
                        value = 0x1;
                        break;
                }
            }

            // This path uses no stop or start callbacks; the option is written directly while the
            // stream runs.
            res = toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BINNING, value);
            if (res)
            {
                _horizontalBinning = bin;
                _horizontalBinningMode = mode;
            }
        }

        return res;
    }

    public bool SetVerticalBinning(EnumBinning bin, Func<bool> start, Func<bool> stop)
    {
        // Uses the cached vertical mode, because this setter has no mode parameter.
        var mode = _verticalBinningMode;
        var success = false;
        if (modelOption.BinningControlPolicy == ToupcamBinningControlPolicy.ResolutionIndexGrid)
        {
            success = toupcam.get_eSize(out uint index);
            // Keeps the current column (the horizontal factor) and replaces the row: Bin2 adds 3
            // to the column and Bin4 adds 6. Example: index 2 (Bin4 horizontal, Bin1 vertical)
            // with Bin2 becomes 5.
            switch (index)
            {
                case 0:
                case 3:
                case 6:
                    switch (bin)
                    {
                        case EnumBinning.Bin2:
                            index = 3;
                            break;
                        case EnumBinning.Bin4:
                            index = 6;
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                case 1:
                case 4:
                case 7:
                    switch (bin)
                    {
                        case EnumBinning.Bin2:
                            index = 4;
                            break;
                        case EnumBinning.Bin4:
                            index = 7;
                            break;
                        default:
                            index = 1;
                            break;
                    }
                    break;
                case 2:
                case 5:
                case 8:
                    switch (bin)
                    {
                        case EnumBinning.Bin2:
                            index = 5;
                            break;
                        case EnumBinning.Bin4:
                            index = 8;
                            break;
                        default:
                            index = 2;
                            break;
                    }
                    break;
            }

            // Same order as the horizontal grid setter: stop, write, update the cache, then start.
            success = success
                      && (stop?.Invoke() ?? true)
                      && toupcam.put_eSize(index);
            if (success)
            {
                _verticalBinning = bin;
                _verticalBinningMode = EnumBinningMode.On;
            }
            success = success && (start?.Invoke() ?? true);
        }
        else
        {
            int value;
            if (mode == EnumBinningMode.On)
            {
                switch (bin)
                {
                    case EnumBinning.Bin1:
                        value = 0x1;
                        break;
                    case EnumBinning.Bin2:
                        value = 0x2;
                        break;
                    case EnumBinning.Bin4:
                        value = 0x4;
                        break;
                    case EnumBinning.Bin8:
                        value = 0x8;
                        break;
                    default:
                        value = 0x1;
                        break;
                }
            }
            else
            {
                switch (bin)
                {
                    case EnumBinning.Bin1:
                        value = 0x1;
                        break;
                    case EnumBinning.Bin2:
                        value = 0x82;
                        break;
                    case EnumBinning.Bin4:
                        value = 0x84;
                        break;
                    case EnumBinning.Bin8:
                        value = 0x88;
                        break;
                    default:
                        value = 0x1;
                        break;
                }
            }

            success = toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BINNING, value);
            if (success)
            {
                _verticalBinning = bin;
                _horizontalBinningMode = mode;
            }

            // After the write, the full area is re-read using the new cached vertical binning. It
            // is applied as the ROI at the x and y that GetSensorSize returns, and SetROI is only
            // called when the binning write succeeded.
            this.GetSensorSize(out var x, out var widthMax, out var hb, out var y, out var heightMax, out var heightSensor, out var vb);
            success = success && SetROI((uint) hb, (uint) vb, (uint) x, (uint) y, (uint) widthMax, (uint) heightMax, (uint) heightSensor);
        }

        return success;
    }

    /// <summary>
    /// With scaling enabled, the base minimum and step are divided by the integer value of the
    /// vertical binning using integer division. Example: base 16 with a binning value of 4 gives 4,
    /// and base 6 with 4 gives 1. Otherwise the base values are returned unchanged.
    /// </summary>
    public int HeightMin => modelOption.ScaleHeightLimitsByVerticalBinning ? modelOption.HeightMinBase / (int) _verticalBinning : modelOption.HeightMinBase;

    public int HeightInc => modelOption.ScaleHeightLimitsByVerticalBinning ? modelOption.HeightIncBase / (int) _verticalBinning : modelOption.HeightIncBase;

    /// <summary>
    /// x/y TDI é¶æ®µè¯»åºçå­æçèµ·å§ä½ç½®ï¼ ROI åºåçåæ 
    /// åºååº¦/é«åº¦ TDI é¶æ®µè¯»åºçå­æçå¤§å°ï¼ ROI åºååº¦/é«åº¦
    /// heightSensor ROI ç covering é«åº¦ï¼ è¿é¨åå°åºç°å¨è¯¥é¶æ®µçè¾åºæ°æ®ä¸­ï¼ å¯ä»¥ç¨äºæ ¡åï¼ å¨æ ¡åè¯¥é¶æ®µçèµ·å§åæ ï¼
    /// </summary>
    /// <param name="x"></param>
    /// <param name="widthMax"></param>
    /// <param name="horizontalBinning"></param>
    /// <param name="y"></param>
    /// <param name="heightMax"></param>
    /// <param name="heightSensor"></param>
    /// <param name="verticalBinning"></param>
    /// <returns></returns>
    public bool GetSensorSize(out int x, out int widthMax, out int horizontalBinning, out int y, out int heightMax, out int heightSensor, out int verticalBinning)
    {
        // x and y start at 0, and the binning outputs come from the cached fields rather than from
        // the driver.
        x = 0;
        y = 0;
        horizontalBinning = (int) _horizontalBinning;
        verticalBinning = (int) _verticalBinning;
        var res = toupcam.get_Size(out widthMax, out heightMax);
        // heightSensor keeps the unscaled driver height, and callers pass it to SetROI for the
        // inverted-coordinate policies.
        heightSensor = heightMax;
        // A null _inf makes each lifted comparison false, leaving only the plain scaling branch.
        // If a fixed wavelength count exists, the height becomes that count. Otherwise, if band 1
        // has a count, y and the height come from the band start and count for the current
        // vertical binning. In each branch the width is divided by the horizontal binning only
        // when the model scales by binning, e.g. 4096 / 2 = 2048.
        if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
        {
            if (modelOption.ScaleSensorDimensionsByBinning)
            {
                widthMax = widthMax / horizontalBinning;
            }
            heightMax = _inf.ToCameraWaveLengthByFixedCount();
        }
        else if (_inf?.ToCameraWaveLengthByBandNumber(1) > 0)
        {
            if (modelOption.ScaleSensorDimensionsByBinning)
            {
                widthMax = widthMax / horizontalBinning;
            }

            y = _inf.ToCameraWaveLengthByBandStart(verticalBinning);
            heightMax = _inf.ToCameraWaveLengthByBandNumber(verticalBinning);
        }
        else if (modelOption.ScaleSensorDimensionsByBinning)
        {
            widthMax = widthMax / horizontalBinning;
            heightMax = heightMax / verticalBinning;
        }

        return res;
    }

    public bool GetAutoExpoRange(out uint upperLimit)
    {
        // Only the maximum auto-exposure time is returned; the other three limits are read and
        // discarded.
        return toupcam.get_AutoExpoRange(out upperLimit, out var minTime, out var maxGain, out var minGain);
    }

    public bool SetAutoExpoRange(uint upperLimit)
    {
        // Read-modify-write: the current minimum time and the gain limits are kept, and only the
        // upper time limit is replaced. The result of the read is not checked.
        toupcam.get_AutoExpoRange(out _, out var minTime, out var maxGain, out var minGain);
        return toupcam.put_AutoExpoRange(upperLimit, minTime, maxGain, minGain);
    }

    public bool GetMaxAutoExpoTimeAGain(out uint maxTime, out uint minTime)
    {
        // The gain outputs of both reads are discarded, and the method returns true whatever the
        // driver reports.
        toupcam.get_MaxAutoExpoTimeAGain(out maxTime, out var minGain);
        toupcam.get_MinAutoExpoTimeAGain(out minTime, out minGain);
        return true;
    }

    /// <summary>
    /// å¾å½¢æè½¬
    /// </summary>
    /// <param name="rotate"></param>
    /// <returns></returns>
    public bool GetRotate(out EnumRotate rotate)
    {
        bool res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_ROTATE, out int value);
        // The driver's rotation value is in degrees. Values other than 0, 90, 180 and 270 read as
        // None.
        switch (value)
        {
            case 0:
                rotate = EnumRotate.None;
                break;
            case 90:
                rotate = EnumRotate.Rotate90;
                break;
            case 180:
                rotate = EnumRotate.Rotate180;
                break;
            case 270:
                rotate = EnumRotate.Rotate270;
                break;
            default:
                rotate = EnumRotate.None;
                break;
        }
        return res;
    }

    /// <summary>
    /// è®¾ç½®å¾å½¢æè½¬
    /// 0 æ éæè½¬ï¼ é»è®¤å¼ï¼ 90 é¡ºæ¶é90åº¦æè½¬ 180 é¡ºæ¶é180åº¦æè½¬ 270 é¡ºæ¶é270åº¦æè½¬
    /// </summary>
    /// <param name="rotate"></param>
    /// <returns></returns>
    public bool SetRotate(EnumRotate rotate)
    {
        int value;
        switch (rotate)
        {
            case EnumRotate.None:
                value = 0;
                break;
            case EnumRotate.Rotate90:
                value = 90;
                break;
            case EnumRotate.Rotate180:
                value = 180;
                break;
            case EnumRotate.Rotate270:
                value = 270;
                break;
            default:
                value = 0;
                break;
        }
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_ROTATE, value);
    }

    /// <summary>
    /// è·åè¾åºå®é åå¾ååè¾¨çæå¤§å¤§å°
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public bool GetSize(out int width, out int height)
    {
        // Reads get_FinalSize rather than the get_Size that GetSensorSize starts from.
        return toupcam.get_FinalSize(out width, out height);
    }

    /// <summary>
    /// è·åä¼ æçä¼ åå¨çRAWå¾ååç§ï¼ä»¥ååç´ ä½æ°ãå¸¸ç¨äºåå§RAWå¾åçè¯»åä¿å­
    /// </summary>
    public bool GetRawFormat(out uint nFourCC, out uint bitdepth)
    {
        return toupcam.get_RawFormat(out nFourCC, out bitdepth);
    }

    #region å¸§çè®¾ç½®

    public bool GetFrameRateSpeed(int triggerMode, float exposureTime, out float frameRateMax)
    {
        var res = true;

        // For trigger values 2 and 3, the ceiling comes from the exposure alone. Treating the
        // exposure as microseconds, it is 1,000,000 / exposureTime truncated to an integer, so
        // 20,000 µs gives 50. Other modes return the driver's speed level.
        if (triggerMode == 2 || triggerMode == 3)
        {
            frameRateMax = (int) ((1000000 / exposureTime));
        }
        else
        {
            res = toupcam.get_Speed(out var speed);
            frameRateMax = speed;
        }

        return res;
    }

    public bool SetFrameRateSpeed(float frameRate)
    {
        // The float is truncated to a ushort speed level, so 12.7 becomes 12.
        return toupcam.put_Speed((ushort) frameRate);
    }

    public bool GetFrameRateSpeedMax(int _triggerMode, float exposureTime, out float frameRateMax)
    {
        // Uses the same exposure-based ceiling as GetFrameRateSpeed for trigger values 2 and 3,
        // and the driver's MaxSpeed otherwise. This method always returns true.
        if (_triggerMode == 2 || _triggerMode == 3)
        {
            frameRateMax = (int) ((1000000 / exposureTime));
        }
        else
        {
            frameRateMax = toupcam.MaxSpeed;
        }

        return true;
    }

    public bool GetFrameRateMin(out float frameRateMin)
    {
        // A model override skips the driver entirely.
        if (modelOption.MinimumFrameRateOverride.HasValue)
        {
            frameRateMin = modelOption.MinimumFrameRateOverride.Value;
            return true;
        }

        // The code treats the precise frame-rate options as tenths of a frame per second. The
        // driver value is divided by 10 and floored at 0.1: 5 gives 0.5, and 0 gives 0.1.
        var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_MIN_PRECISE_FRAMERATE, out var min);
        frameRateMin = Math.Max(0.1f, (float) min / 10);
        return res;
    }

    /// <summary>
    /// è®¾ç½®å¸§ç
    /// </summary>
    /// <param name="frameRate"></param>
    /// <returns></returns>
    public bool GetFrameRate(float frameRateMax, out float frameRate)
    {
        // Divides by 10, floors at 0.1 and caps at the caller's maximum. Example: 305 with a
        // frameRateMax of 25 gives 30.5, which is capped to 25.
        var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_PRECISE_FRAMERATE, out var frame);
        frameRate = Math.Min(Math.Max((float) frame / 10, 0.1f), frameRateMax);
        return res;
    }

    /// <summary>
    /// è®¾ç½®å¸§ç
    /// </summary>
    /// <param name="frameRate"></param>
    /// <returns></returns>
    public bool SetFrameRate(float frameRate)
    {
        if (modelOption.FrameRatePolicy == ToupcamFrameRatePolicy.BandwidthCoupled)
        {
            toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_MAX_PRECISE_FRAMERATE, out var maxPreciseFrameRate);
            var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_TRIGGER, out var triggerMode);
            // For trigger values 2 and 3 the bandwidth is set to 100 and the requested rate is
            // written in tenths. Otherwise the bandwidth is scaled to the rate using framespeed =
            // (max + min precise rate) / (2 × bandwidth). Example: max 600, min 10 and bandwidth
            // 50 give a framespeed of 6.1. A 30 fps request then gives 300 / 6.1 ≈ 49.2, so
            // bandwidth 49 and precise rate 300 are written.
            if (triggerMode == 2 || triggerMode == 3)
            {
                toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BANDWIDTH, 100);
                toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_PRECISE_FRAMERATE, (int) (frameRate * 10));
            }
            else
            {
                toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BANDWIDTH, out var bandWidth);
                toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_MIN_PRECISE_FRAMERATE, out var minPreciseFrameRate);
                var framespeed = (float) (maxPreciseFrameRate + minPreciseFrameRate) / (2 * bandWidth);
                var num = frameRate * 10 / framespeed;
                // Bandwidth is clamped to 1..100 percent. A zero bandwidth from the driver makes
                // framespeed infinite, and the bandwidth is then set to 1 percent.
                num = Math.Max(Math.Min(num, 100.0f), 1.0f);
                toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BANDWIDTH, (int) num);
                toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_PRECISE_FRAMERATE, (int) (frameRate * 10));
            }

            // Only the result of the trigger read is returned; none of the option writes in this
            // branch are checked.
            return res;
        }

        var res2 = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_TRIGGER, out var triggerMode2);
        // Outside the bandwidth policy, trigger values 2 and 3 ignore the requested rate and write
        // the driver's maximum precise rate. Other modes write the rate in tenths, truncated, so
        // 12.34 becomes 123.
        if (triggerMode2 == 2 || triggerMode2 == 3)
        {
            toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_MAX_PRECISE_FRAMERATE, out var maxPreciseFrameRate);
            toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_PRECISE_FRAMERATE, maxPreciseFrameRate);
        }
        else
        {
            toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_PRECISE_FRAMERATE, (int) (frameRate * 10));
        }

        return res2;
    }

    public bool GetFrameRateMax(uint exposureTime, out float frameRateMax)
    {
        if (modelOption.FrameRatePolicy == ToupcamFrameRatePolicy.BandwidthCoupled)
        {
            toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_MAX_PRECISE_FRAMERATE, out var maxPreciseFrameRate);
            var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BANDWIDTH, out var bandWidth);
            // A failed bandwidth read, a zero exposure, or a non-positive maximum or bandwidth
            // reports 0.3 fps and false. This also keeps the divisions below finite.
            if (!res || exposureTime == 0 || maxPreciseFrameRate <= 0 || bandWidth <= 0)
            {
                frameRateMax = 0.3f;
                return false;
            }

            // Example: a max precise rate of 600 with bandwidth 100 gives 60. With a 10,000 µs
            // exposure the exposure limit is 98, so the result is 60. The result is never below
            // 0.3.
            frameRateMax = maxPreciseFrameRate * 10f / bandWidth;
            frameRateMax = Math.Max(Math.Min(1000000.0f / exposureTime - 2, frameRateMax), 0.3f);
            return res;
        }

        toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_MAX_PRECISE_FRAMERATE, out var mpframerate);
        // Same early exit as the bandwidth branch, without the bandwidth check.
        if (exposureTime == 0 || mpframerate <= 0)
        {
            frameRateMax = 0.3f;
            return false;
        }

        // Example: a max precise rate of 300 gives 30 fps. For trigger values 2 and 3, a trigger
        // period of 1,000,000 / 30 ≈ 33,333 µs is added to the exposure, so 10,000 µs gives
        // 1,000,000 / 43,333 − 2 ≈ 21.1. Other modes give 1,000,000 / 10,000 − 2 = 98, which is
        // capped at 30.
        float framespeed = (float) mpframerate / 10;
        var res1 = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_TRIGGER, out var triggerMode);
        if (triggerMode == 2 || triggerMode == 3)
        {
            var triggerPeriod = 1000000f / framespeed;
            frameRateMax = 1000000f / (exposureTime + triggerPeriod) - 2;
        }
        else
        {
            frameRateMax = 1000000f / exposureTime - 2;
        }

        frameRateMax = Math.Max(Math.Min(frameRateMax, framespeed), 0.3f);
        return res1;
    }

    public bool GetReadout_Mode(out int mode)
    {
        return toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_READOUT_MODE, out mode);
    }

    #endregion

    /// <summary>
    /// è·åç¸æºæåæ¶é´ï¼åä½ï¼å¾®ç§/usï¼
    /// </summary>
    /// <param name="exposureTime"></param>
    /// <returns></returns>
    public bool GetExpoTime(out uint exposureTime)
    {
        return toupcam.get_ExpoTime(out exposureTime);
    }

    /// <summary>
    /// è®¾ç½®ç¸æºæåæ¶é´ï¼åä½ï¼å¾®ç§/usï¼
    /// </summary>
    /// <param name="exposureTime"></param>
    /// <returns></returns>
    public bool SetExpoTime(uint exposureTime)
    {
        return toupcam.put_ExpoTime(exposureTime);
    }


    /// <summary>
    /// æ¾ç¤ºæåæ¶é´åå¼èå´
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="def"></param>
    /// <returns></returns>
    public bool GetExpTimeRange(out uint min, out uint max, out uint def)
    {
        return toupcam.get_ExpTimeRange(out min, out max, out def);
    }

    #region è®¾ç½®ROI
    //æ¿æ¢ä¸ºè®¾ç½®æ°ç»å½¢å¼ ç»Åä»è¿éè°ç¨

    public bool SetROIN(uint hb, uint vb, uint[] x, uint[] y, uint[] w, uint[] h, uint hSensor)
    {
        // A single ROI goes through SetROI, which also applies the fixed-wavelength height
        // override; multiple ROIs do not get that override. All four arrays are indexed up to the
        // length of x.
        if (x.Length == 1)
        {
            return SetROI(hb, vb, x[0], y[0], w[0], h[0], hSensor);
        }
        else
        {
            var roiPolicy = modelOption.MultiRoiCoordinatePolicy;
            switch (roiPolicy)
            {
                case ToupcamRoiCoordinatePolicy.NativeRoiN:
                    return toupcam.put_RoiN(x, y, w, h);
                case ToupcamRoiCoordinatePolicy.InvertedScaledRoiN:
                    // Scales to sensor pixels and measures y from the bottom. The arrays passed in
                    // are modified in place, so callers see the scaled values. Example: hSensor
                    // 2048, vb 2, y 100 and h 200 give h = 400 and y = 2048 − 400 − 200 = 1448.
                    for (var index = 0; index < x.Length; index++)
                    {
                        x[index] *= hb;
                        w[index] *= hb;
                        h[index] *= vb;
                        y[index] = hSensor - h[index] - y[index] * vb;
                    }
                    return toupcam.put_RoiN(x, y, w, h);
                default:
                    // Scales the coordinates to sensor pixels without flipping, again in place.
                    for (var index = 0; index < x.Length; index++)
                    {
                        x[index] *= hb;
                        w[index] *= hb;
                        y[index] *= vb;
                        h[index] *= vb;
                    }
                    return toupcam.put_RoiN(x, y, w, h);
            }
        }
    }

    public bool SetROI(uint hb, uint vb, uint x, uint y, uint w, uint h, uint hSensor)
    {
        // With a fixed wavelength count, the requested height is replaced by the sensor height. It
        // is divided by vb unless the policy is NativeRoiN, so the later scaling by vb restores
        // it. Example: hSensor 2048 with vb 2 gives h = 1024, and h × vb = 2048.
        if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
        {
            h = modelOption.SingleRoiCoordinatePolicy == ToupcamRoiCoordinatePolicy.NativeRoiN ? hSensor : hSensor / vb;
        }
        var roiPolicy = modelOption.SingleRoiCoordinatePolicy;
        switch (roiPolicy)
        {
            // NativeRoiN passes the coordinates unscaled. The inverted policies measure y from the
            // bottom, as y' = hSensor − (h + y) × vb, so hSensor 2048, vb 2, y 100 and h 200 give
            // 1448. InvertedScaledRoi uses the single-ROI put_Roi call, and the default scales by
            // hb and vb without flipping.
            case ToupcamRoiCoordinatePolicy.NativeRoiN:
                return toupcam.put_RoiN(new uint[] { x }, new uint[] { y }, new uint[] { w }, new uint[] { h });
            case ToupcamRoiCoordinatePolicy.InvertedScaledRoiN:
                return toupcam.put_RoiN(new uint[] { x * hb }, new uint[] { hSensor - h * vb - y * vb }, new uint[] { w * hb }, new uint[] { h * vb });
            case ToupcamRoiCoordinatePolicy.InvertedScaledRoi:
                return toupcam.put_Roi(x * hb, hSensor - (h + y) * vb, w * hb, h * vb);
            default:
                return toupcam.put_RoiN(new uint[] { x * hb }, new uint[] { y * vb }, new uint[] { w * hb }, new uint[] { h * vb });
        }
    }
    #endregion

    /// <summary>
    /// ååç´ç¿»è½¬
    /// </summary>
    /// <param name="open"></param>
    /// <returns></returns>
    public bool SetVFlip(bool open)
    {
        return toupcam.put_VFlip(open);
    }

    /// <summary>
    /// æ°´å¹³ç¿»è½¬
    /// </summary>
    /// <param name="open"></param>
    /// <returns></returns>
    public bool SetHFlip(bool open)
    {
        return toupcam.put_HFlip(open);
    }


    public bool GetHFlip(out bool hFlip)
    {
        return toupcam.get_HFlip(out hFlip);
    }

    public bool GetVFlip(out bool vFlip)
    {
        return toupcam.get_VFlip(out vFlip);
    }

    public bool GetUpsideDown(out bool upsideDown)
    {
        var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_UPSIDE_DOWN,out var val);
        // Driver value 1 means upside down; any other value reads as false.
        upsideDown = val == 1;
        return res;
    }

    public bool SetUpsideDown(bool upsideDown)
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_UPSIDE_DOWN, upsideDown?1:0);
    }

    public bool GetExpoGainRange(out float gainMin, out float gainMax)
    {
        // Driver gains are in hundredths, so 150 reads as 1.5. The default gain is read and
        // discarded.
        var res = toupcam.get_ExpoAGainRange(out var min, out var max, out var def);
        gainMin = min / 100f;
        gainMax = max / 100f;
        return res;
    }

    public bool GetExpoGain(out float gain)
    {
        var res = toupcam.get_ExpoAGain(out var value);
        gain = value / 100f;
        return res;
    }
    
    public bool SetExpoGain(float gain)
    {
        // A fixed range, where min equals max, returns true without writing. Otherwise the gain is
        // clamped, multiplied by 100 and truncated to ushort, so 2.345 becomes 234. A failed range
        // read returns false.
        if (GetExpoGainRange(out var gainMin, out var gainMax))
        {
            if (gainMin == gainMax)
                return true;
            gain = Math.Min(gainMax, Math.Max(gain, gainMin));
            gain = gain * 100;
            return toupcam.put_ExpoAGain((ushort)gain);
        }

        return false;
    }

    public bool GetConversionGainRange(out float gainMin, out float gainMax, out bool conversion)
    {
        // The flag bits are checked in order. Bit 0x800000000 gives three levels (0 to 2).
        // Otherwise bit 0x4000000 gives three levels when bit 0x100000000000000 is also set, and
        // two levels (0 to 1) when it is not. With neither, the range is 0 to 0 and conversion is
        // false. The result is always true.
        if ((_inf.CameraFlag & 0x800000000UL) == 0x800000000UL)
        {
            gainMin = 0;
            gainMax = 2;
            conversion = true;
            return true;
        }

        if ((_inf.CameraFlag & 0x4000000UL) == 0x4000000UL)
        {
            if ((_inf.CameraFlag & 0x100000000000000UL) == 0x100000000000000UL)
            {
                gainMin = 0;
                gainMax = 2;
                conversion = true;
                return true;
            }
            else
            {
                gainMin = 0;
                gainMax = 1;
                conversion = true;
                return true;
            }
        }

        gainMin = 0;
        gainMax = 0;
        conversion = false;
        return true;
    }

    public bool GetConversionGain(out float gain)
    {
        // Checks the flags in the same order as the range. With bit 0x800000000, driver values 1
        // and 2 are swapped (1 → 2, 2 → 1), and other values pass through.
        if ((_inf.CameraFlag & 0x800000000UL) == 0x800000000UL)
        {
            var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_CG, out var val);
            switch (val)
            {
                case 0:
                    gain = 0;
                    break;
                case 1:
                    gain = 2;
                    break;
                case 2:
                    gain = 1;
                    break;
                default:
                    gain = val;
                    break;
            }
            return res;
        }

        if ((_inf.CameraFlag & 0x4000000UL) == 0x4000000UL)
        {
            var res = toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_CG, out var val);
            switch (val)
            {
                case 0:
                    gain = 0;
                    break;
                // On two-level cameras, driver values 1 and 2 are both shown as 1. With the extra
                // bit there are three levels, and driver 1 is the user's 2, as SetConversionGain
                // writes it.
                case 1:
                    gain = (_inf.CameraFlag & 0x100000000000000UL) == 0x100000000000000UL ? 2 : 1;
                    break;
                case 2:
                    gain = 1;
                    break;
                default:
                    gain = val;
                    break;
            }
            return res;
        }

        // Without a conversion-gain flag, no driver call is made and 0 is reported.
        gain = 0;
        return true;
    }

    public bool SetConversionGain(float gain)
    {
        if (GetConversionGainRange(out var gainMin, out var gainMax, out _))
        {
            // The requested gain is clamped to the range first. A fractional value such as 0.5
            // matches no case below, and the int cast truncates it to 0.
            gain = Math.Min(gainMax, Math.Max(gain, gainMin));
            if ((_inf.CameraFlag & 0x800000000UL) == 0x800000000UL)
            {
                // Mirrors the getter: user levels 1 and 2 are written as driver values 2 and 1, so
                // a level written here reads back unchanged.
                switch (gain)
                {
                    // é«
                    case 0:
                        gain = 0;
                        break;
                    // ä½
                    case 1:
                        gain = 2;
                        break;
                    case 2:
                        gain = 1;
                        break;
                }

                return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_CG, (int) gain);
            }

            // The three-level swap is chosen by bit 0x100000000000000 alone, after the 0x800000000
            // case has been handled.
            if ((_inf.CameraFlag & 0x100000000000000UL) == 0x100000000000000UL)
            {
                switch (gain)
                {
                    // é«
                    case 0:
                        gain = 0;
                        break;
                    // ä½
                    case 1:
                        gain = 2;
                        break;
                    // é«
                    case 2:
                        gain = 1;
                        break;
                }

                return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_CG, (int) gain);
            }

            // With only bit 0x4000000, the clamped value (0 or 1) is written unchanged. Without
            // that bit, nothing is written and true is returned.
            return (_inf.CameraFlag & 0x4000000UL) != 0x4000000UL || toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_CG, (int) gain);
        }

        return false;
    }

    public bool GetOverclockMax(out int value)
    {
        // The getter reads OPTION_OVERCLOCK_MAX, the upper limit, while the setter writes
        // OPTION_OVERCLOCK itself.
        return toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_OVERCLOCK_MAX, out value);
    }

    public bool SetOverclockMax(int value)
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_OVERCLOCK, value);
    }


    public unsafe bool WriteMemoryByCameraInfo(StructCameraInfo deviceInfo)
    {
        // The EEPROM holds the camera-info struct at address 0, followed immediately by the
        // wavelength struct at Marshal.SizeOf<StructCameraInfo>(). A write counts as successful
        // only when every byte was written.
        byte[] bytes = StructHelper.ToBytes(deviceInfo);
        fixed (byte* p = bytes)
        {
            int address = 0;
            return toupcam.write_EEPROM((uint) address, bytes) == bytes.Length;
        }
    }

    public unsafe bool WriteMemoryByWaveLength(StructCameraWaveLength waveLength)
    {
        byte[] bytes = StructHelper.ToBytes(waveLength);
        fixed (byte* p = bytes)
        {
            int address =Marshal.SizeOf<StructCameraInfo>();
            return toupcam.write_EEPROM((uint) address, bytes) == bytes.Length;
        }
    }
    
    public unsafe StructCameraInfo ReadMemoryByDeviceInfo()
    {
        byte[] bytes = new byte[Marshal.SizeOf<StructCameraInfo>()];
        fixed (byte* p = bytes)
        {
            int address = 0;
            // A short or failed read returns a default StructCameraInfo rather than signalling an
            // error.
            if (toupcam.read_EEPROM((uint) address, bytes) == bytes.Length)
            {
                return StructHelper.ToStruct<StructCameraInfo>(bytes);
            }
        }
        return new StructCameraInfo();
    }
    
    public unsafe StructCameraWaveLength ReadMemoryByWaveLength()
    {
        byte[] bytes = new byte[Marshal.SizeOf<StructCameraWaveLength>()];
        fixed (byte* p = bytes)
        {
            int address = Marshal.SizeOf<StructCameraInfo>();
            // Same fallback for the wavelength block, which is read from just after the info
            // block.
            if (toupcam.read_EEPROM((uint) address, bytes) == bytes.Length)
            {
                return StructHelper.ToStruct<StructCameraWaveLength>(bytes);
            }
        }
        return new StructCameraWaveLength();
    }
    
    public bool SetBackendDequeLength(int value)
    {
        return toupcam.put_Option(ToupcamExtern.eOPTION.OPTION_BACKEND_DEQUE_LENGTH, value);
    }

    public bool GetBackendDequeLength(out int value)
    {
        return toupcam.get_Option(ToupcamExtern.eOPTION.OPTION_BACKEND_DEQUE_LENGTH, out value);
    }

    public UserSet GetUserSetSelector()
    {
        // Only the Default user set exists. The selector accepts it alone, and load and save
        // report false without any driver call.
        return new UserSet(new List<EnumUserSet>
        {
            EnumUserSet.Default
        }, EnumUserSet.Default);
    }

    public bool SetUserSetSelector(EnumUserSet userSet)
    {
        return userSet == EnumUserSet.Default;
    }

    public bool GetUsetSetLoad()
    {
        return false;
    }

    public bool SetUsetSetSave()
    {
        return false;
    }

    #endregion

    #endregion
}
}
