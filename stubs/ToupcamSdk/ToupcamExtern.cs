// Stand-in for the Toupcam camera SDK (toupcam.cs over toupcam.dll): the calls the Toupcam driver
// makes, answered by simulated USB cameras (SimToupcamDevice).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Cameras.Toupcam
{
    public sealed partial class ToupcamExtern : IDisposable
    {
        private SimToupcamDevice device;
        private bool ownsStream;

        private ToupcamExtern(SimToupcamDevice device)
        {
            this.device = device;
        }

        /// <summary>Turns on GigE discovery; the simulated cameras are USB, so there is nothing to do.</summary>
        public static int GigeEnable(DelegateEventCallback callback) => 0;

        public static DeviceV2[] EnumV2()
        {
            // Lists only the simulated devices, each with the same fixed model name, flags, speed
            // 3 and 5.5 pixel size, whereas the SDK reports what each attached camera declares.
            return SimToupcamDevice.Connected.Select(d => new DeviceV2
            {
                displayname = SimToupcamDevice.ModelName,
                id = d.Id,
                model = new ModelV2 { name = SimToupcamDevice.ModelName, flag = SimToupcamDevice.Flags, maxspeed = 3, xpixsz = 5.5f, ypixsz = 5.5f },
            }).ToArray();
        }

        /// <summary>Opens a camera by id (text after ';' holds open options); null when it is not plugged in.</summary>
        public static ToupcamExtern Open(string camId)
        {
            // A null or empty id matches only a device whose Id is null or empty, whereas the SDK
            // opens the first camera found for such an id.
            var id = camId?.Split(';')[0];
            var sim = SimToupcamDevice.Connected.FirstOrDefault(d => d.Id == id);
            return sim == null ? null : new ToupcamExtern(sim);
        }

        public static string PixelFormatName(ePIXELFORMAT pixelFormat) => pixelFormat.ToString().Replace("PIXELFORMAT_", string.Empty);

        private bool Alive => device != null && device.IsConnected;

        public string SerialNumber => device?.SerialNumber;

        /// <summary>
        /// A fixed version string for every simulated camera, unlike the SDK, which reads the
        /// version from the opened camera.
        /// </summary>
        public string FpgaVersion => device == null ? null : "1.3";

        /// <summary>
        /// Fixed at 3 whether or not a camera is open, instead of the opened camera's own maximum.
        /// </summary>
        public uint MaxSpeed => 3;

        public int read_EEPROM(uint addr, byte[] pBuffer)
        {
            if (!Alive || addr + pBuffer.Length > SimToupcamDevice.EepromSize) return -1;
            lock (device.Sync) Array.Copy(device.Eeprom, addr, pBuffer, 0, pBuffer.Length);
            return pBuffer.Length;
        }

        public int write_EEPROM(uint addr, byte[] pBuffer)
        {
            if (!Alive || addr + pBuffer.Length > SimToupcamDevice.EepromSize) return -1;
            lock (device.Sync) Array.Copy(pBuffer, 0, device.Eeprom, addr, pBuffer.Length);
            return pBuffer.Length;
        }

        public bool StartPullModeWithCallback(DelegateEventCallback edelegate)
        {
            if (!Alive || device.Streaming) return false;
            device.StartStream(edelegate);
            ownsStream = true;
            return true;
        }

        public bool Pause(bool bPause)
        {
            if (!Alive || !ownsStream) return false;
            lock (device.Sync) device.Paused = bPause;
            return true;
        }

        public bool Stop()
        {
            if (device == null) return false;
            if (ownsStream) device.StopStream();
            ownsStream = false;
            return true;
        }

        public void Close()
        {
            if (device == null) return;
            Stop();
            device = null;
        }

        public void Dispose() => Close();

        /// <summary>Waits up to nWaitMS for a frame and copies it (native pixel format) to pImageData.</summary>
        public bool WaitImage(uint nWaitMS, IntPtr pImageData, int bStill, int bits, int rowPitch, out FrameInfoV4 pInfo)
        {
            pInfo = default;
            if (!Alive) return false;
            var until = DateTime.UtcNow.AddMilliseconds(nWaitMS);
            byte[] data;
            lock (device.Sync)
            {
                while (device.Ready.Count == 0)
                {
                    var wait = until - DateTime.UtcNow;
                    if (wait <= TimeSpan.Zero || !device.Streaming) return false;
                    Monitor.Wait(device.Sync, wait);
                }
                (data, pInfo) = device.Ready.Dequeue();
            }
            // bStill, bits and rowPitch are ignored, so the frame is copied packed in its native
            // format, whereas the SDK converts to the requested bit depth, honours the row pitch
            // and waits for a still image when bStill is set.
            Marshal.Copy(data, 0, pImageData, data.Length);
            return true;
        }

        public bool Trigger(ushort nNumber) => Alive && device.Trigger(nNumber);

        public bool put_Option(eOPTION iOption, int iValue)
        {
            if (!Alive) return false;
            lock (device.Sync)
            {
                switch (iOption)
                {
                    case eOPTION.OPTION_MAX_PRECISE_FRAMERATE:
                    case eOPTION.OPTION_MIN_PRECISE_FRAMERATE:
                    case eOPTION.OPTION_OVERCLOCK_MAX:
                        return false;
                    // Any iValue clears every queued frame, whereas in the SDK the value chooses
                    // between hard flush, soft flush or both.
                    case eOPTION.OPTION_FLUSH:
                        device.Ready.Clear();
                        return true;
                    case eOPTION.OPTION_PIXEL_FORMAT:
                        if (!SimToupcamDevice.SupportedFormats.Contains(iValue)) return false;
                        break;
                    case eOPTION.OPTION_BINNING:
                        if (!new[] { 1, 2, 4, 8 }.Contains(iValue & 0x0F) || (iValue & ~0xCF) != 0) return false;
                        break;
                    case eOPTION.OPTION_PRECISE_FRAMERATE:
                        if (iValue < device.Option(eOPTION.OPTION_MIN_PRECISE_FRAMERATE) || iValue > device.Option(eOPTION.OPTION_MAX_PRECISE_FRAMERATE)) return false;
                        break;
                    case eOPTION.OPTION_BANDWIDTH:
                        if (iValue < 1 || iValue > 100) return false;
                        break;
                    case eOPTION.OPTION_TRIGGER:
                        if (iValue < 0 || iValue > 3) return false;
                        break;
                }
                // Options without a case above are stored with any value and no range check, where
                // the SDK rejects values outside each option's range.
                device.Options[iOption] = iValue;
                return true;
            }
        }

        public bool get_Option(eOPTION iOption, out int iValue)
        {
            iValue = 0;
            if (!Alive) return false;
            lock (device.Sync) iValue = device.Option(iOption);
            return true;
        }

        public bool get_eSize(out uint pnResolutionIndex)
        {
            pnResolutionIndex = 0;
            if (!Alive) return false;
            pnResolutionIndex = device.SizeIndex;
            return true;
        }

        /// <summary>The simulated sensor has one resolution (index 0).</summary>
        public bool put_eSize(uint nResolutionIndex)
        {
            if (!Alive || nResolutionIndex != 0) return false;
            device.SizeIndex = nResolutionIndex;
            return true;
        }

        /// <summary>
        /// Ignores val and stores nothing, whereas the SDK switches real-time mode with it.
        /// </summary>
        public bool put_RealTime(int val) => Alive;

        public bool put_Mode(bool bSkip)
        {
            if (!Alive) return false;
            device.SkipMode = bSkip;
            return true;
        }

        public bool get_Mode(out bool bSkip)
        {
            bSkip = device?.SkipMode ?? false;
            return Alive;
        }

        /// <summary>Index -1 gives the number of supported pixel formats, index i the i-th format.</summary>
        public bool get_PixelFormatSupport(sbyte cooling, out int pFormat)
        {
            pFormat = 0;
            if (!Alive) return false;
            if (cooling < 0) pFormat = SimToupcamDevice.SupportedFormats.Length;
            else if (cooling < SimToupcamDevice.SupportedFormats.Length) pFormat = SimToupcamDevice.SupportedFormats[cooling];
            else return false;
            return true;
        }

        public bool IoControl(uint ioLineNumber, eIoControType eType, int outVal)
        {
            if (!Alive || ((uint)eType & 1) != 0) return false;
            lock (device.Sync) device.IoValues[SimToupcamDevice.IoKey(ioLineNumber, eType)] = outVal;
            return true;
        }

        public bool IoControl(uint ioLineNumber, eIoControType eType, int inVal, out int outVal)
        {
            outVal = 0;
            if (!Alive) return false;
            lock (device.Sync)
            {
                var key = SimToupcamDevice.IoKey(ioLineNumber, eType);
                if (((uint)eType & 1) == 0)
                {
                    device.IoValues[key] = inVal;
                    outVal = inVal;
                }
                else
                {
                    device.IoValues.TryGetValue(key, out outVal);
                }
            }
            return true;
        }

        public bool put_Int(string name, int val)
        {
            if (!Alive) return false;
            lock (device.Sync) device.Ints[name] = val;
            return true;
        }

        public bool get_AutoExpoEnable(out int bAutoExposure)
        {
            bAutoExposure = device?.AutoExpo ?? 0;
            return Alive;
        }

        public bool put_AutoExpoEnable(int bAutoExposure)
        {
            if (!Alive || bAutoExposure < 0 || bAutoExposure > 2) return false;
            device.AutoExpo = bAutoExposure;
            return true;
        }

        public bool get_AutoExpoRange(out uint maxTime, out uint minTime, out ushort maxGain, out ushort minGain)
        {
            maxTime = device?.AutoExpoMaxTime ?? 0;
            minTime = device?.AutoExpoMinTime ?? 0;
            maxGain = device?.AutoExpoMaxGain ?? 0;
            minGain = device?.AutoExpoMinGain ?? 0;
            return Alive;
        }

        public bool put_AutoExpoRange(uint maxTime, uint minTime, ushort maxGain, ushort minGain)
        {
            get_ExpTimeRange(out var tMin, out var tMax, out _);
            if (!Alive || minTime > maxTime || minTime < tMin || maxTime > tMax || minGain > maxGain) return false;
            device.AutoExpoMaxTime = maxTime;
            device.AutoExpoMinTime = minTime;
            device.AutoExpoMaxGain = maxGain;
            device.AutoExpoMinGain = minGain;
            return true;
        }

        public bool get_MaxAutoExpoTimeAGain(out uint maxTime, out ushort maxGain)
        {
            maxTime = device?.AutoExpoMaxTime ?? 0;
            maxGain = device?.AutoExpoMaxGain ?? 0;
            return Alive;
        }

        public bool get_MinAutoExpoTimeAGain(out uint minTime, out ushort minGain)
        {
            minTime = device?.AutoExpoMinTime ?? 0;
            minGain = device?.AutoExpoMinGain ?? 0;
            return Alive;
        }

        public bool get_Size(out int pWidth, out int pHeight)
        {
            pWidth = SimToupcamDevice.SensorWidth;
            pHeight = SimToupcamDevice.SensorHeight;
            return Alive;
        }

        public bool get_FinalSize(out int pWidth, out int pHeight)
        {
            pWidth = pHeight = 0;
            if (!Alive) return false;
            lock (device.Sync)
            {
                pWidth = device.FinalWidth;
                pHeight = device.FinalHeight;
            }
            return true;
        }

        public bool get_RawFormat(out uint nFourCC, out uint bitsperpixel)
        {
            nFourCC = 0x59455247; // "GREY"
            bitsperpixel = 0;
            if (!Alive) return false;
            switch ((ePIXELFORMAT)device.PixelFormat)
            {
                case ePIXELFORMAT.PIXELFORMAT_RAW8: bitsperpixel = 8; break;
                case ePIXELFORMAT.PIXELFORMAT_RAW12: bitsperpixel = 12; break;
                default: bitsperpixel = 16; break;
            }
            return true;
        }

        public bool get_Speed(out ushort pSpeed)
        {
            pSpeed = device?.Speed ?? 0;
            return Alive;
        }

        public bool put_Speed(ushort nSpeed)
        {
            if (!Alive || nSpeed > MaxSpeed) return false;
            device.Speed = nSpeed;
            return true;
        }

        public bool get_ExpoTime(out uint Time)
        {
            Time = device?.ExpoTime ?? 0;
            return Alive;
        }

        public bool put_ExpoTime(uint Time)
        {
            get_ExpTimeRange(out var min, out var max, out _);
            if (!Alive || Time < min || Time > max) return false;
            lock (device.Sync) device.ExpoTime = Time;
            return true;
        }

        public bool get_ExpTimeRange(out uint nMin, out uint nMax, out uint nDef)
        {
            // A fixed range and default for every camera, filled in even when no camera is open,
            // whereas the SDK reports the opened camera's own limits.
            nMin = 10;
            nMax = 2000000;
            nDef = 10000;
            return Alive;
        }

        /// <summary>Sets the region(s) in sensor pixels; all regions share x and width, their rows are stacked.</summary>
        public bool put_RoiN(uint[] xOffset, uint[] yOffset, uint[] xWidth, uint[] yHeight)
        {
            if (!Alive || xOffset.Length == 0 || xOffset.Length != yOffset.Length || xOffset.Length != xWidth.Length || xOffset.Length != yHeight.Length) return false;
            for (int i = 0; i < xOffset.Length; i++)
            {
                if (xWidth[i] == 0 || yHeight[i] == 0 || xOffset[i] != xOffset[0] || xWidth[i] != xWidth[0]) return false;
                if (xOffset[i] + xWidth[i] > SimToupcamDevice.SensorWidth || yOffset[i] + yHeight[i] > SimToupcamDevice.SensorHeight) return false;
            }
            lock (device.Sync)
            {
                device.RoiX = xOffset.ToArray();
                device.RoiY = yOffset.ToArray();
                device.RoiW = xWidth.ToArray();
                device.RoiH = yHeight.ToArray();
            }
            return true;
        }

        /// <summary>One region; a zero width or height restores the full sensor.</summary>
        public bool put_Roi(uint xOffset, uint yOffset, uint xWidth, uint yHeight)
        {
            if (xWidth == 0 || yHeight == 0)
                return put_RoiN(new uint[] { 0 }, new uint[] { 0 }, new uint[] { SimToupcamDevice.SensorWidth }, new uint[] { SimToupcamDevice.SensorHeight });
            return put_RoiN(new[] { xOffset }, new[] { yOffset }, new[] { xWidth }, new[] { yHeight });
        }

        public bool put_VFlip(bool bVFlip)
        {
            if (!Alive) return false;
            lock (device.Sync) device.VFlip = bVFlip;
            return true;
        }

        public bool get_VFlip(out bool bVFlip)
        {
            bVFlip = device?.VFlip ?? false;
            return Alive;
        }

        public bool put_HFlip(bool bHFlip)
        {
            if (!Alive) return false;
            lock (device.Sync) device.HFlip = bHFlip;
            return true;
        }

        public bool get_HFlip(out bool bHFlip)
        {
            bHFlip = device?.HFlip ?? false;
            return Alive;
        }

        /// <summary>Analog gain in percent (100 = 1x).</summary>
        public bool get_ExpoAGainRange(out ushort nMin, out ushort nMax, out ushort nDef)
        {
            // A fixed gain range for every camera, filled in even when no camera is open, unlike
            // the SDK's per-camera values.
            nMin = 100;
            nMax = 1000;
            nDef = 100;
            return Alive;
        }

        public bool get_ExpoAGain(out ushort AGain)
        {
            AGain = device?.ExpoAGain ?? 0;
            return Alive;
        }

        public bool put_ExpoAGain(ushort AGain)
        {
            get_ExpoAGainRange(out var min, out var max, out _);
            if (!Alive || AGain < min || AGain > max) return false;
            lock (device.Sync) device.ExpoAGain = AGain;
            return true;
        }
    }
}
