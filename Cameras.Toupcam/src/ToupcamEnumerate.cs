/*
 * Lists the attached cameras. It enables GigE discovery, enumerates devices, and opens each one
 * briefly to read its serial number, FPGA version and an EEPROM block. It derives the connection
 * method from model flag bits and the model name from the text before '('. The result is a
 * `ToupcamCameraInfo` per device, and each device is closed again.
 */
using Cameras.Parms;
using Cameras.Structs;
using Cameras.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Cameras.Toupcam
{
    public class ToupcamEnumerate : Enumerate
    {
        /// <summary>
        /// 获取所有相机
        /// </summary>
        public unsafe override List<ICameraInfo> GetCameras()
        {
            var list = new List<ICameraInfo>();

            ToupcamExtern.GigeEnable(null);
            foreach (var c in ToupcamExtern.EnumV2())
            {
                var it = c;
                var camera = ToupcamExtern.Open(it.id);
                // `TrimStart` removes any leading run of 'T' and 'P' characters, and the result is
                // capped at 29 characters.
                string sensorSn = camera.SerialNumber.TrimStart('T', 'P');
                if (!string.IsNullOrEmpty(sensorSn))
                {
                    sensorSn = sensorSn.Substring(0, Math.Min(29, sensorSn.Length));
                }

                var cameraConnect = EnumConnectionMethod.Usb;

                // Flag bits pick the connection method; devices matching none of the tested bits
                // stay `Usb`.
                if ((it.model.flag & 0x40UL) == 0x40UL ||
                    (it.model.flag & 0x400000000000000UL) == 0x400000000000000UL)
                {
                    if ((it.model.flag & 0x100UL) == 0x100UL)
                    {
                        cameraConnect = EnumConnectionMethod.CoaxPress;
                    }
                    else
                    {
                        cameraConnect = EnumConnectionMethod.Usb;
                    }
                }
                else if ((it.model.flag & 0x200000000000UL) == 0x200000000000UL)
                {
                    cameraConnect = EnumConnectionMethod.UsbS;
                }

                // Keeps the model name only up to the first '('; a name without one is kept whole.
                var name = it.model.name.Split('(')[0];

                StructCameraInfo cameraInfo = new StructCameraInfo();
                StructCameraWaveLength cameraWaveLength = new StructCameraWaveLength();
                var cameraInfoSize = Marshal.SizeOf(cameraInfo);
                var cameraWaveLengthSize = Marshal.SizeOf(cameraWaveLength);
                var buffer = new byte[cameraInfoSize + cameraWaveLengthSize];
                // Reads both structs back to back from address 0. They are parsed only when the
                // full length is returned; otherwise their default values are applied.
                if (camera.read_EEPROM(0, buffer) == buffer.Length)
                {
                    fixed (byte* p = buffer)
                    {
                        cameraInfo = buffer.Take(cameraInfoSize).ToArray().ToStruct<StructCameraInfo>();
                        cameraWaveLength = buffer.Skip(cameraInfoSize).Take(cameraWaveLengthSize).ToArray().ToStruct<StructCameraWaveLength>();
                    }

                }

                var info = new ToupcamCameraInfo
                {
                    SensorSN = sensorSn,
                    Id = it.id,
                    SensorType = EnumSensorType.CMOS,
                    CameraFlag = it.model.flag,
                    SensorModel = name,
                    ConnectionMethod = cameraConnect,
                    FpgaVersion = camera.FpgaVersion,
                };
                info.ApplyStructCameraInfo(cameraInfo, cameraWaveLength);
                list.Add(info);

                camera.Close();
            }

            return list;
        }
    }
}
