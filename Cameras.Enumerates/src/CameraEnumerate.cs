/*
 * Turns a set of camera brands, or a set of per-device configuration records, into Camera objects.
 * GetCameraInfos asks each chosen brand's enumerator for its devices. InitCameras pairs each
 * device info with the record whose SensorSN matches, then builds that brand's Camera subclass
 * from both. The two public GetCameras overloads differ only in where the records come from: the
 * caller supplies them, or they are built from the scan result. Devices with no matching record
 * are left out, and the class keeps no state between calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cameras.Enumerates
{
    /// <summary>
    /// 设备枚举器
    /// </summary>
    public sealed class CameraEnumerate
    {
        /// <summary>
        /// 获取相机列表
        /// </summary>
        /// <param name="infs">相机配置信息的列表</param>
        /// <returns>相机列表</returns>
        public static List<Camera> GetCameras(params BrireToInf[] infs)
        {
            // The distinct SensorType values of the records decide which brands are scanned, so
            // records naming only Hikrobot cause only a Hikrobot scan. An empty array gives an
            // empty type list, which GetCameraInfos treats as scanning every brand; no record can
            // then match, so the result is empty.
            return InitCameras(GetCameraInfos((infs.Select(i => i.SensorType)?.Distinct()?.ToList() ?? new List<EnumSensorType>()).ToArray()), infs.ToList());
        }

        /// <summary>
        /// 获取相机列表
        /// </summary>
        /// <param name="args">设备厂商的类型</param>
        /// <returns>相机列表</returns>
        public static List<Camera> GetCameras(params EnumSensorType[] args)
        {
            // Here the records are derived from the scan instead of being supplied, so one scan
            // result feeds both arguments of InitCameras.
            var cameraInfos = GetCameraInfos(args);
            // Only records added to this list can later be matched, so any device that gets no
            // record here is not returned.
            var infs = new List<BrireToInf>();
            foreach (var cameraInfo in cameraInfos)
            {
                // Only Hikrobot and Toupcam infos are converted to records. Infos of other brands
                // get none, so InitCameras drops them unless their SensorSN equals that of a
                // record built for one of these two.
                if (cameraInfo is Cameras.Hikrobot.HikrobotCameraInfo c)
                {
                    // A zero DeviceCode skips the device: it gets no record and is therefore not
                    // in the returned list.
                    if (c.DeviceCode != 0)
                    {
                        // Fields the info does not supply (description, versions, fixed
                        // wavelengths, wavelengths, pixels) are set empty or null.
                        // EnableWavelength is true only when Coefficients is non-null with at
                        // least one entry; a null array makes the lifted comparison false.
                        // SerialNumber fills both InternalSN and InstrumentSN, and Bands, Binning
                        // and PixelSize are narrowed by cast to uint, byte and float.
                        infs.Add(new BrireToInf()
                        {
                            BandNumber = c.BandNumber,
                            Bands = (uint)c.Bands,
                            Binning = (byte)c.Binning,
                            Coefficients = c.Coefficients,
                            DeviceCode = c.DeviceCode,
                            BandStart = c.BandStart,
                            EnableShutter = c.EnableShutter,
                            DisplayModel = c.ModelName,
                            EnableMotor = c.EnableMotor,
                            Description = string.Empty,
                            EnableWavelength = c.Coefficients?.Length > 0,
                            PixelSize = (float)c.PixelSize,
                            FixedWavelengths = null,
                            HardwareVersion = null,
                            IsNeutral = c.IsNeutral,
                            IsPrototype = c.IsPrototype,
                            InternalSN = c.SerialNumber, // 机器代码
                            InstrumentSN = c.SerialNumber, // 设备序列号
                            ReverseX = c.RevereseSamples,
                            ReverseY = c.RevereseBands,
                            SensorSN = c.SensorSN, // 传感器序列号
                            SensorType = c.SensorType,
                            SoftwareVersion = null,
                            Wavelengths = null,
                            Pixels = null
                        });
                    }
                }
                else if (cameraInfo is Cameras.Toupcam.ToupcamCameraInfo tc)
                {
                    // Same zero-DeviceCode rule and the same field mapping as the Hikrobot branch
                    // above.
                    if (tc.DeviceCode != 0)
                    {
                        infs.Add(new BrireToInf()
                        {
                            BandNumber = tc.BandNumber,
                            Bands = (uint)tc.Bands,
                            Binning = (byte)tc.Binning,
                            Coefficients = tc.Coefficients,
                            DeviceCode = tc.DeviceCode,
                            BandStart = tc.BandStart,
                            EnableShutter = tc.EnableShutter,
                            DisplayModel = tc.ModelName,
                            EnableMotor = tc.EnableMotor,
                            Description = string.Empty,
                            EnableWavelength = tc.Coefficients?.Length > 0,
                            PixelSize = (float)tc.PixelSize,
                            FixedWavelengths = null,
                            HardwareVersion = null,
                            IsNeutral = tc.IsNeutral,
                            IsPrototype = tc.IsPrototype,
                            InternalSN = tc.SerialNumber, // 机器代码
                            InstrumentSN = tc.SerialNumber, // 设备序列号
                            ReverseX = tc.RevereseSamples,
                            ReverseY = tc.RevereseBands,
                            SensorSN = tc.SensorSN, // 传感器序列号
                            SensorType = tc.SensorType,
                            SoftwareVersion = null,
                            Wavelengths = null,
                            Pixels = null
                        });
                    }
                }
            }
            // Each scanned info is matched against the records just built, by SensorSN.
            return InitCameras(cameraInfos, infs);
        }

        /// <summary>
        /// Returns the device infos in ascending enum order of brand. Duplicates in sensorTypes are
        /// not removed, so a brand passed twice is scanned twice and its devices appear twice.
        /// </summary>
        private static List<ICameraInfo> GetCameraInfos(params EnumSensorType[] sensorTypes)
        {
            var cameraInfos = new List<ICameraInfo>();
            var properties = sensorTypes.ToList();
            // An empty list, or one containing None, widens the scan to every enum value while
            // keeping the values already present; for example, [None] becomes None plus every
            // brand.
            if (properties.Count == 0 || properties.Contains(EnumSensorType.None))
            {
                // Only values not yet in the list are added, so the widening itself introduces no
                // duplicates.
                var values = typeof(EnumSensorType).GetEnumValues();
                foreach (EnumSensorType value in values)
                {
                    if (!properties.Contains(value))
                    {
                        properties.Add(value);
                    }
                }
            }
            // 连接每种品牌的相机
            foreach (var manufacturer in properties.OrderBy(i => i))
            {
                // The loop runs brands in ascending enum value, which fixes the order of the infos
                // and so of the returned cameras. None and any value without a case here are
                // skipped silently.
                switch (manufacturer)
                {
                    case EnumSensorType.Basler:
                        {
                            // Any exception from creating a brand's enumerator or from its
                            // GetCameras is swallowed, so that brand contributes nothing while the
                            // other brands are still scanned. AddRange runs only after GetCameras
                            // returns, so a failing brand adds no partial list.
                            try
                            {
                                // Each brand's enumerator is created fresh on every call and used
                                // through the Enumerate base type.
                                Enumerate baslerEnumerate = new Cameras.Basler.BaslerEnumerate();
                                cameraInfos.AddRange(baslerEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.Hikrobot:
                        {
                            try
                            {
                                Enumerate hikrobotEnumerate = new Cameras.Hikrobot.HikrobotEnumerate();
                                cameraInfos.AddRange(hikrobotEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.Toupcam:
                        {
                            try
                            {
                                Enumerate toupcamEnumerate = new Cameras.Toupcam.ToupcamEnumerate();
                                cameraInfos.AddRange(toupcamEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.ToupcamCameraLink:
                        {
                            try
                            {
                                Enumerate toupcamCameraLinkEnumerate = new Cameras.ToupcamCameraLink.ToupcamCameraLinkEnumerate();
                                cameraInfos.AddRange(toupcamCameraLinkEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.Hamamatsu:
                        {
                            try
                            {
                                Enumerate hamamatsuEnumerate = new Cameras.Hamamatsu.HamamatsuEnumerate();
                                cameraInfos.AddRange(hamamatsuEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.MindVision:
                        {
                            try
                            {
                                Enumerate mindVisionEnumerate = new Cameras.MindVision.MindVisionEnumerate();
                                cameraInfos.AddRange(mindVisionEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.Zenlano:
                        {
                            try
                            {
                                Enumerate zenlanoEnumerate = new Cameras.Zenlano.ZenlanoEnumerate();
                                cameraInfos.AddRange(zenlanoEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.ZenlanoCameraLink:
                        {
                            try
                            {
                                Enumerate zenlanoCameraLinkEnumerate = new Cameras.ZenlanoCameraLink.ZenlanoCameraLinkEnumerate();
                                cameraInfos.AddRange(zenlanoCameraLinkEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.Garlalin:
                        {
                            try
                            {
                                Enumerate garlalinEnumerate = new Cameras.Garlalin.GarlalinEnumerate();
                                cameraInfos.AddRange(garlalinEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    case EnumSensorType.ThermoGroup:
                        {
                            try
                            {
                                Enumerate thermoGroupEnumerate = new Cameras.ThermoGroup.ThermoGroupEnumerate();
                                cameraInfos.AddRange(thermoGroupEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                    // A new brand needs a case here and one in InitCameras; missing the first
                    // means its devices are never found, missing the second means they are found
                    // but never built.
                    case EnumSensorType.VOT:
                        {
                            try
                            {
                                Enumerate votEnumerate = new Cameras.Vot.VotEnumerate();
                                cameraInfos.AddRange(votEnumerate.GetCameras());
                            }
                            catch { /* 要32/64位 */}
                            break;
                        }
                }
            }
            // The list is empty when every scan fails or finds no device.
            return cameraInfos;
        }

        /// <summary>
        /// Builds one Camera for each info that has a matching record, keeping the order of
        /// cameraInfos.
        /// </summary>
        private static List<Camera> InitCameras(List<ICameraInfo> cameraInfos, List<BrireToInf> infs)
        {
            var cameras = new List<Camera>();
            foreach (var cameraInfo in cameraInfos)
            {
                // The first record with an equal SensorSN wins, and later records with the same
                // SensorSN are ignored. Two infos that share a SensorSN both receive that same
                // record.
                var inf = infs.FirstOrDefault(i => i.SensorSN == cameraInfo.SensorSN);
                if (inf != null)
                {
                    // The scanned info's SensorType, not the record's, chooses the Camera
                    // subclass. A type with no case here, such as None, yields no camera even when
                    // a record matched.
                    switch (cameraInfo.SensorType)
                    {
                        case EnumSensorType.Basler:
                            cameras.Add(new Cameras.Basler.BaslerCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.Hikrobot:
                            cameras.Add(new Cameras.Hikrobot.HikrobotCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.Toupcam:
                            cameras.Add(new Cameras.Toupcam.ToupcamCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.ToupcamCameraLink:
                            cameras.Add(new Cameras.ToupcamCameraLink.ToupcamCameraLinkCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.Hamamatsu:
                            cameras.Add(new Cameras.Hamamatsu.HamamatsuCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.MindVision:
                            cameras.Add(new Cameras.MindVision.MindVisionCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.Zenlano:
                            cameras.Add(new Cameras.Zenlano.ZenlanoCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.ZenlanoCameraLink:
                            cameras.Add(new Cameras.ZenlanoCameraLink.ZenlanoCameraLinkCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.Garlalin:
                            cameras.Add(new Cameras.Garlalin.GarlalinCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.ThermoGroup:
                            cameras.Add(new Cameras.ThermoGroup.ThermoGroupCamera(cameraInfo, inf));
                            break;
                        case EnumSensorType.VOT:
                            cameras.Add(new Cameras.Vot.VotCamera(cameraInfo, inf));
                            break;
                    }
                }
            }
            // Infos without a matching record or without a case above are absent, so the count can
            // be lower than cameraInfos.Count.
            return cameras;
        }
    }
}
