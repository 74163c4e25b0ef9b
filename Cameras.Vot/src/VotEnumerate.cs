/*
 * Finds cameras through the SDK and wraps the SDK calls that VotCamera relies on. VotEnumerate
 * turns each DeviceInformation into a VotCameraInfo. VotCameraExtern holds one device handle, set
 * by OpenDevice and reset by CloseCamera, and most of its getters and setters check that handle,
 * call the SDK and convert SDK int codes to the library enums. CameraCommands builds serial-port
 * frames in two shared static byte arrays that are overwritten in place, so a built frame must be
 * sent before the next build call. Each VotCameraExtern instance calls VotIr_Init in its
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cameras.Vot.Expands;
using Cameras.Vot.Entitys;
using Cameras.Tools;

namespace Cameras.Vot
{
    public class VotEnumerate : Enumerate
    {
        /// <summary>
        /// The enumerator has its own wrapper, separate from the ones inside each VotCamera, and
        /// never opens a device with it.
        /// </summary>
        private VotCameraExtern camera = new VotCameraExtern();
        public override List<ICameraInfo> GetCameras()
        {
            List<ICameraInfo> cameraInfos = new List<ICameraInfo>();
            try
            {
                Logger.WriteLog("开始获取相机列表");
                // A failed query or a count of zero both leave the list empty, so the caller gets
                // an empty list rather than an exception.
                if (camera.GetEnumDevices(out var devices) && devices.Length > 0)
                {
                    Logger.WriteLog("devices=" + devices.Length);
                    foreach (var item in devices)
                    {
                        // ConnectionMethod is fixed to Network because enumeration asks only for
                        // GigE Vision devices.
                        cameraInfos.Add
                            (
                                new VotCameraInfo()
                                {
                                    ConnectionMethod = EnumConnectionMethod.Network,
                                    SensorName = item.name,
                                    SensorSN = item.serial_num,
                                    SensorType = EnumSensorType.BrireToVot,
                                    SensorUrl = item.url,
                                    Information = item,
                                }
                            );
                    }
                }
                return cameraInfos;
            }
            catch (Exception ex)
            {

                Logger.WriteLog("Exception=" + ex.Message);
                // The exception is logged and then rethrown to the caller.
                throw ex;
            }

            
        }
    }
}

namespace Cameras.Vot.Expands
{
    /// <summary>
    /// Each build method writes into one shared static array, so concurrent or interleaved builds
    /// overwrite each other.
    /// </summary>
    internal static class CameraCommands
    {
        public static readonly byte[] CMD_ACK = new byte[32];

        // model1: camera_inner
        public static readonly byte[] CMD_MODEL1 = new byte[]
           {
              //#header
              0x55,0xAA,0x10, // header
              
              //#cmdtype
              0x09,
              
              //#status
              0x00, // STATUS
              
              //#R/W 01 for write，00 for read
              0x00,
              
              // config length
              0x04,0x00,
              
              //#cmd
              0x90,0x07,  //command
              
              //#data
              0x00,0x00,0x00,0x00,
              
              //#crcl
              //#crch
              0x00,0x00
           };

        //model2: camera_inner_ip
        public static readonly byte[] CMD_MODEL2 = new byte[]
        {
          //#header
          0x55,0xAA,0x10, // header 
          
          //#cmdtype
          0x0D,
          
          //#status
          0x00,       // STATUS
          
          //#R/W 01 for write，00 for read
          0x01,
          
          // config length
          0x08,0x00,  
          
          //#cmd
          0x4E,0x07, //command
          
          
          //#data
          0xC0,0xA8,0x00,0xEA,
          0xFF,0xFF,0xFF,0x00,
          
          //#crcl
          //#crch
          0xBA,0x05
        };

        /// <summary>
        /// Fills CMD_MODEL1 in place: r_w goes into byte 5, inputcmd into bytes 8–9 little-endian
        /// and data into bytes 10–13 little-endian. The checksum is the sum of bytes 3–13, stored
        /// low byte then high byte in bytes 14–15. For the call in OpenDevice (0x0711, 1, 0) the
        /// sum is 0x09+1+4+0x11+0x07 = 0x26, giving bytes 14–15 of 0x26, 0x00.
        /// </summary>
        public static void INNER1_protocol(ushort inputcmd, byte r_w, uint data)
        {

            // Eleven bytes add up to at most 2805, so the ushort sum never wraps here.
            ushort check = 0;

            CMD_MODEL1[5] = r_w;//[5] R/W bit
            CMD_MODEL1[8] = (byte)(inputcmd & 0xff );
            CMD_MODEL1[9] = (byte)((inputcmd >> 8) & 0xff);

            CMD_MODEL1[10] = (byte)(data & 0xff);
            CMD_MODEL1[11] = (byte)((data >> 8) & 0xff);
            CMD_MODEL1[12] = (byte)((data >> 16) & 0xff);
            CMD_MODEL1[13] = (byte)((data >> 24) & 0xff);

            for (int i = 3; i <= 13; i++)
            {
                check += CMD_MODEL1[i];
            }

            CMD_MODEL1[14] = (byte)(check & 0xff);
            CMD_MODEL1[15] = (byte)((check >> 8) & 0xff);
        }


        /// <summary>
        /// Fills CMD_MODEL2 in place: bytes 3–4 receive len+5, byte 5 receives r_w, bytes 6–7
        /// receive len, bytes 8–9 receive inputcmd (all little-endian), and len data bytes start at
        /// byte 10. The array has 20 bytes, so len can be at most 8, and data needs at least len
        /// elements. Otherwise an IndexOutOfRangeException is thrown.
        /// </summary>
        public static void INNER2_protocol(ushort inputcmd, byte r_w, uint len, byte[] data)
        {
            ushort check = 0;
            uint alllen = len + 5;

            CMD_MODEL2[3] = (byte)(alllen & 0xff);
            CMD_MODEL2[4] = (byte)((alllen >> 8) & 0xff);

            CMD_MODEL2[5] = r_w;//[5] R/W bit

            CMD_MODEL2[6] = (byte)(len & 0xff);
            CMD_MODEL2[7] = (byte)((len >> 8) & 0xff);

            CMD_MODEL2[8] = (byte)(inputcmd & 0xff);
            CMD_MODEL2[9] = (byte)((inputcmd >> 8) & 0xff);

            for (uint i = 0; i < len; i++)
            {
                CMD_MODEL2[10 + i] = data[i];
            }

            // nAll is len+10, the index just after the data. With len 8, nAll is 18: bytes 3–17
            // are summed and the checksum lands in bytes 18–19.
            uint nAll = alllen + 5;

            for (uint i = 3; i < nAll; i++)
            {
                check += CMD_MODEL2[i];
            }

            CMD_MODEL2[nAll] = (byte)(check & 0xff);
            CMD_MODEL2[nAll + 1] = (byte)((check >> 8) & 0xff);
        }

    }

    public class VotCameraExtern
    {
        /// <summary>
        /// Keeps its default value until OpenDevice runs, and CloseCamera sets it back to a zero
        /// handle.
        /// </summary>
        private VotCameraSdk.DevHandle _device;
        /// <summary>
        /// The delegate and its GCHandle are kept in fields so the callback stays reachable while
        /// native code can still call it.
        /// </summary>
        private VotCameraSdk.CallbackFunc _callback;
        private GCHandle _callbackHandle;
        /// <summary>
        /// Cached frame size, refreshed only by GetImageBuffer when a new array is available.
        /// </summary>
        private int _width;
        private int _height;

        public VotCameraExtern()
        {

            // Every instance, whether enumerator or camera, calls VotIr_Init once when it is
            // constructed.
            Init();
        }

        public void Init()
        {
            VotCameraSdk.VotIr_Init();
        }

        internal bool GetEnumDevices( out VotCameraSdk.DeviceInformation[] devices)
        {
            var devicesCount = 0U;
            // First pass: a null array asks only for the GigE Vision device count. A return value
            // of 0 is taken as success.
            var queryResult = VotCameraSdk.VotIr_EnumerateDevices(null, ref devicesCount, VotCameraSdk.EnumerationFlag.EF_GigEVision);
            bool result = queryResult == 0;
            if (devicesCount > 0)
            {
                devices = new VotCameraSdk.DeviceInformation[devicesCount];
                // Second pass: fills the array from the results cached by the first pass, and its
                // status replaces the first one.
                queryResult = VotCameraSdk.VotIr_EnumerateDevices(devices, ref devicesCount, VotCameraSdk.EnumerationFlag.EF_UseCached);
                result = queryResult == 0;
            }
            else
            {
                // With a count of zero this is an empty array, so devices is never null for the
                // caller.
                devices = new VotCameraSdk.DeviceInformation[devicesCount];
            }

            return result;
        }

        internal bool OpenDevice(VotCameraSdk.DeviceInformation information)
        {
            try
            {
                // The device is opened by the url stored during enumeration, and a zero handle is
                // passed in.
                _device = VotCameraSdk.VotIr_OpenDevice(new VotCameraSdk.DevHandle { Handle = IntPtr.Zero }, information.url);

                // Right after opening, a write frame (r_w 1) for command 0x0711 with data 0 is
                // built and sent over the serial command channel. The send result is not checked.
                CameraCommands.INNER1_protocol(0x0711, 0x01, 0x00000000);
                VotCameraSdk.VotIr_SendSeriaPortCmd(_device, CameraCommands.CMD_MODEL1, CameraCommands.CMD_MODEL1.Length);

                // Success is decided by the handle and by IsOpen, not by the serial command.
                return _device.IsValid && VotCameraSdk.VotIr_IsOpen(_device);
            }
            catch
            {
                // Any SDK exception is turned into false, and VotCamera then reports
                // OpenCameraFailed.
                return false;
            }
        }

        internal bool CloseCamera()
        {
            var result = false;
            // Closing a device that is not open returns false and leaves the handle unchanged.
            if (_device.IsValid && VotCameraSdk.VotIr_IsOpen(_device))
            {
                result = VotCameraSdk.VotIr_Close(_device);
                _device = new VotCameraSdk.DevHandle { Handle = IntPtr.Zero };
            }
            return result;
        }

        internal bool StartGrab(VotCameraSdk.CallbackFunc callback)
        {
            if (!_device.IsValid || !IsOpen()) return false;

            _callback = callback;

            // The GCHandle's IntPtr is also handed to the SDK as the callback's user-data
            // argument.
            _callbackHandle = GCHandle.Alloc(_callback);

            return VotCameraSdk.VotIr_SetCallBackFun
                (_device, _callback, GCHandle.ToIntPtr(_callbackHandle));
        }

        public void StopGrab()
        {
            if (!_device.IsValid || !IsOpen()) return;
            // Registering a null callback is how grabbing stops here.
            VotCameraSdk.VotIr_SetCallBackFun(_device, null, IntPtr.Zero);
        }

        public bool IsOpen()
        {
            // Unlike most other calls, this does not check IsValid first.
            return VotCameraSdk.VotIr_IsOpen(_device);
        }

        /// <summary>
        /// Polling read of one frame: it returns false with the cached size and a null buffer when
        /// the device is closed or no new array is ready. Otherwise it refreshes the size and fills
        /// a new width×height ushort buffer.
        /// </summary>
        public bool GetImageBuffer(out int width, out int height, out ushort[] ushortBuffer)
        {
            width = _width;
            height = _height;
            ushortBuffer = null;

            if (!_device.IsValid || !IsOpen()) return false;

            if (VotCameraSdk.VotIr_GetNewArray(_device))
            {
                var correction = 1;
                if (!GetSize(out _width, out _height)) return false;
                width = _width;
                height = _height;
                ushortBuffer = new ushort[width * height];
                return VotCameraSdk.VotIr_GetDigitArray(_device, ushortBuffer, ref correction);
            }
            return false;
        }

        public bool GetAcquisitionFrameRate(out float frameRateMax, out float frameRateMin, out float frameRate)
        {
            frameRateMax = 0;
            frameRateMin = 0;
            frameRate = 0;
            if (!_device.IsValid) return false;

            var freqREG = new VotCameraSdk.FltReg();
            // On an SDK failure, all three outputs stay 0 and the method returns false.
            if (!VotCameraSdk.VotIr_GetFrameFreq(_device, ref freqREG)) return false;
 
            frameRateMax = freqREG.Max;
            frameRateMin = freqREG.Min;
            // The current rate is clamped into [Min, Max]: with Min 1, Max 50 and Value 60, the
            // reported rate is 50.
            frameRate = Math.Min(Math.Max(freqREG.Min, freqREG.Value), freqREG.Max);
            return true;
        }

        internal bool SetAcquisitionFrameRate(float frameRate)
        {
            if (!_device.IsValid) return false;
            if (!VotCameraSdk.VotIr_SetFrameFreq(_device, frameRate)) return false;
            return true;
        }

        internal bool GetExposureTime(out float exposureTimeMax, out float exposureTimeMin, out float exposureTime)
        {
            exposureTime = 0;
            exposureTimeMax = 0;
            exposureTimeMin = 0;
            if (!_device.IsValid) return false;

            // The SDK register holds ints, and they are widened to float for the caller.
            var exposureTimeData = new VotCameraSdk.IntReg();

            if (!VotCameraSdk.VotIr_GetExposureTime(_device, ref exposureTimeData)) return false;
            exposureTime = exposureTimeData.Value;
            exposureTimeMin = exposureTimeData.Min;
            exposureTimeMax = exposureTimeData.Max;
            return true;
        }

        internal bool SetExposureTime(float exposureTime)
        {
            // The fractional part is cut off, so 1500.7 is sent as 1500.
            if (!VotCameraSdk.VotIr_SetExposureTime(_device, (int)exposureTime)) return false;
            return true;
        }

        internal bool GetGain(out float gainMax, out float gainMin, out float gain)
        {
            gain = 0;
            gainMax = 0;
            gainMin = 0;
            if (!_device.IsValid) return false;

            var values = new int[8];
            // 32 is the buffer size in bytes (8 ints × 4), passed in as the capacity.
            var numBytesFilled = 32;
            if (!VotCameraSdk.VotIr_GetGain(_device, values, ref numBytesFilled)) return false;

            // values[0] is taken as the current gain, and min and max are taken over all eight
            // slots. If the SDK fills only values[0] with 5, the untouched slots are 0, giving min
            // 0 and max 5.
            gain = values[0];
            gainMin = values.Min();
            gainMax = values.Max();
            return true;
        }

        internal bool SetGain(float gain)
        {
            if (!_device.IsValid) return false;
            return VotCameraSdk.VotIr_SetGain(_device, (int)gain);
        }

        internal bool GetExposureMode(out EnumExposureMode exposureMode, out List<EnumExposureMode> exposureModes)
        {
            exposureMode = EnumExposureMode.Timed;   
            exposureModes = new List<EnumExposureMode>();
            if (!_device.IsValid) return false;
            var values = new int[8];
            var numBytesFilled = 32;
            if (!VotCameraSdk.VotIr_GetExposureMode(_device, values, ref numBytesFilled) || numBytesFilled == 0) return false;

            // The loop reads every fourth int starting at index 4, up to numBytesFilled/4: with 32
            // bytes, only values[4] is read.
            for (int i = 4; i < (numBytesFilled / 4); i += 4)
            {
                exposureModes.Add(CastExposureMode(values[i]));
            }

            exposureMode = CastExposureMode(values[0]);

            return true;
        }
        /// <summary>
        /// Every SDK code maps to Timed.
        /// </summary>
        private EnumExposureMode CastExposureMode(int exposureMode)
        {
            return EnumExposureMode.Timed;
        }
        /// <summary>
        /// Every mode maps to 0.
        /// </summary>
        private int CastExposureMode(EnumExposureMode exposureMode)
        {
            return 0;
        }
        internal bool SetExposureMode(EnumExposureMode exposureMode)
        {
            if (!_device.IsValid) return false;
            // Only Timed is accepted, and nothing is sent to the device.
            return exposureMode == EnumExposureMode.Timed;
        }

        internal bool GetFlipDir(out EnumDirection widthDirection, out EnumDirection heightDirection)
        {
            heightDirection = EnumDirection.Normal;
            widthDirection = EnumDirection.Normal;
            if (!_device.IsValid) return false;
            var values = new int[8];
            var numBytesFilled = 32;
            if (!VotCameraSdk.VotIr_GetFlipDir(_device, values, ref numBytesFilled)) return false;

            // One SDK code encodes both flips: 1 reverses height, 2 reverses width, 3 reverses
            // both, and 0 or any unknown value reports both as Normal.
            switch (values[0])
            {
                case 0:
                    heightDirection = EnumDirection.Normal;
                    widthDirection = EnumDirection.Normal;
                    break;
                case 1:
                    heightDirection = EnumDirection.Reverse;
                    widthDirection = EnumDirection.Normal;
                    break;
                case 2:
                    heightDirection = EnumDirection.Normal;
                    widthDirection = EnumDirection.Reverse;
                    break;
                case 3:
                    heightDirection = EnumDirection.Reverse;
                    widthDirection = EnumDirection.Reverse;
                    break;
                default:
                    heightDirection = EnumDirection.Normal;
                    widthDirection = EnumDirection.Normal;
                    break;
            }

            return true;
        }
        internal bool SetBandDirection(EnumDirection bandDirection)
        {
            if (!_device.IsValid) return false;
            // The current width flip is read so that only the band flip changes. If the read
            // fails, it defaults to Normal.
            GetFlipDir(out var sampleDirection, out _);
            EnumDirection heightDirection = bandDirection;
            var direction = 0;
            //Reverse(3) = all, Normal(0) = none, == Horizontal(2), != Vertical(1)
            //widthDirection,heightDirection
            if (heightDirection == EnumDirection.Reverse && sampleDirection == EnumDirection.Reverse)
            {
                // Example: a current width flip of Reverse with a requested band of Normal falls
                // through to code 2.
                direction = 3;
            }
            else if (sampleDirection == EnumDirection.Reverse)
            {
                direction = 2;
            }
            else if (heightDirection == EnumDirection.Reverse)
            {
                direction = 1;
            }
            else
            {
                direction = 0;
            }
            return VotCameraSdk.VotIr_SetFlipDir(_device, direction);
        }

        internal bool SetSampleDirection(EnumDirection sampleDirection)
        {
            if (!_device.IsValid) return false;
            // The current height flip is read so that only the width flip changes. If the read
            // fails, it defaults to Normal.
            GetFlipDir(out var _, out var heightDirection);
            EnumDirection widthDirection = sampleDirection;
            var direction = 0;
            //Reverse(3) = all, Normal(0) = none, == Horizontal(2), != Vertical(1)
            //widthDirection,heightDirection
            if (heightDirection == EnumDirection.Reverse && widthDirection == EnumDirection.Reverse)
            {
                direction = 3;
            }
            else if (widthDirection == EnumDirection.Reverse)
            {
                direction = 2;
            }
            else if (heightDirection == EnumDirection.Reverse)
            {
                direction = 1;
            }
            else
            {
                direction = 0;
            }
            return VotCameraSdk.VotIr_SetFlipDir(_device, direction);
        }

        internal bool GetPixelFormat(out EnumPixelFormat pixelFormat, out List<EnumPixelFormat> pixelFormats)
        {
            pixelFormat = EnumPixelFormat.RAW8;
            pixelFormats = new List<EnumPixelFormat> {  };
            if (!_device.IsValid) return false;
            var values = new int[8];
            var numBytesFilled = 32;
            if (!VotCameraSdk.VotIr_GetPixelFormat(_device, values, ref numBytesFilled)) return false;

            // values[0] is the current format, and the following ints list the supported ones: 12
            // filled bytes give values[1] and values[2].
            pixelFormat = CastPixelFormat(values[0]);
            for (var i = 1; i < (numBytesFilled / 4); i++)
            {
                pixelFormats.Add(CastPixelFormat(values[i]));
            }
            return true;
        }
        internal bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            if (!_device.IsValid) return false;
            var pFormat = CastPixelFormat(pixelFormat);
            return  VotCameraSdk.VotIr_SetPixelFormat(_device, pFormat);
        }

        /// <summary>
        /// SDK code 0 is RAW16 and any other code is RAW8.
        /// </summary>
        private EnumPixelFormat CastPixelFormat(int pixelFormat)
        {
            switch (pixelFormat)
            {
                case 0:
                    return EnumPixelFormat.RAW16;
                default:
                    return EnumPixelFormat.RAW8;
            }
           
        }
        /// <summary>
        /// RAW8 maps to 1, and RAW16 or any other format maps to 0, which is the inverse of the
        /// method above.
        /// </summary>
        private int CastPixelFormat(EnumPixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case EnumPixelFormat.RAW8:
                    return 1;
                case EnumPixelFormat.RAW16:
                    return 0;
                default:
                    return 0;
            }

        }

        internal bool GetTriggerMode(out EnumTriggerMode triggerMode, out List<EnumTriggerMode> triggerModes)
        {
            // The defaults and the fixed three-entry list are set before the handle check, so
            // callers get them even when this returns false.
            triggerMode = EnumTriggerMode.Software;   
            triggerModes = new List<EnumTriggerMode>
            {
                EnumTriggerMode.Software,
                EnumTriggerMode.Hardware1,
                EnumTriggerMode.Hardware2
            };
            if (!_device.IsValid) return false;
            var values = new int[8];
            // The byte count starts at 32, the size of the 8-int buffer, like the other getters.
            var numBytesFilled = 32;
            var ret = VotCameraSdk.VotIr_GetTriggerMode(_device, values, ref numBytesFilled);
            // values[0] is read even when the SDK call failed, and then it is still 0, so Software
            // is reported with a false result.
            if (values[0] == 0)
            {
                triggerMode = EnumTriggerMode.Software;
            }
            else
            {
                var sources = new int[8];
                // The byte count passed here is whatever the previous call left in numBytesFilled.
                ret = ret && VotCameraSdk.VotIr_GetTriggerSource(_device, sources, ref numBytesFilled);

                // Source 0 maps to Hardware1, and any other source maps to Hardware2.
                triggerMode = sources[0] == 0 ? EnumTriggerMode.Hardware1 : EnumTriggerMode.Hardware2;

            }
            return ret;
        }

        internal bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            if (!_device.IsValid) return false;
            var result = false;
            // Software is mode 0, and the hardware modes are mode 1 with source 0 or 1. Any other
            // enum value returns false without touching the device.
            if (triggerMode == EnumTriggerMode.Software)
            {
                result = VotCameraSdk.VotIr_SetTriggerMode(_device, 0);
            }
            else if (triggerMode == EnumTriggerMode.Hardware1)
            {
                result = VotCameraSdk.VotIr_SetTriggerMode(_device, 1);
                result = result && VotCameraSdk.VotIr_SetTriggerSource(_device, 0);
            }
            else if (triggerMode == EnumTriggerMode.Hardware2)
            {
                result = VotCameraSdk.VotIr_SetTriggerMode(_device, 1);
                result = result && VotCameraSdk.VotIr_SetTriggerSource(_device, 1);
            }
            return result;
        }
        internal bool SoftwareTrigger()
        {
            if (!_device.IsValid) return false;
            return VotCameraSdk.VotIr_SetSoftTrigger(_device);
        }

        internal bool GetSize(out int width, out int height)
        {
            var w = 0;
            var h = 0;
            // There is no IsValid check here, and w and h stay 0 if the SDK does not write them.
            var ret = VotCameraSdk.VotIr_GetDigitArrayPara(_device, ref w, ref h);

            width = w;
            height = h;
            return ret;
        }
        public bool GetImageBuffer(ushort[] pRawShortData, int _type)
        {

            // _type is a by-value parameter, so anything the SDK writes back through ref is not
            // seen by the caller.
            return VotCameraSdk.VotIr_GetDigitArray(_device, pRawShortData,ref _type);
        }
    }
}
