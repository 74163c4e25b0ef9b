using Cameras;
using Cameras.Enumerates;
using Globalization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FS2XCameras
{
    /// <summary>
    /// 查找相机（经 CameraEnumerate）并为找到的相机建立 FS2XCamera。
    /// </summary>
    public static class FS2XEnumerate
    {
        /// <summary>
        /// 所有品牌中带仪器标定记录的相机（标定记录取自设备）
        /// </summary>
        public static List<FS2XCameraInfo> GetCameraInfos()
        {
            var infos = new List<FS2XCameraInfo>();
            // An empty sensor type array is passed here. Each camera is disposed right after its
            // CameraInfo and Inf references are taken, so the returned list holds no open device.
            foreach (var camera in CameraEnumerate.GetCameras(new EnumSensorType[0]))
            {
                infos.Add(new FS2XCameraInfo(camera.CameraInfo, camera.Inf));
                camera.Dispose();
            }
            return infos;
        }

        /// <summary>
        /// 重新查找该相机并建立 FS2XCamera（尚未打开）
        /// </summary>
        public static FS2XCamera InitCamera(FS2XCameraInfo cameraInfo)
        {
            Camera found = null;
            foreach (var camera in CameraEnumerate.GetCameras(cameraInfo.Inf))
            {
                // Only the first camera whose SensorSN matches is kept. Every other enumerated
                // camera, including later ones with the same SensorSN, is disposed.
                if (found == null && camera.CameraInfo?.SensorSN == cameraInfo.SensorSN)
                    found = camera;
                else
                    camera.Dispose();
            }
            if (found == null)
                throw new Exception("未找到相机".ToMultiLanguage() + ": " + cameraInfo.SerialNumber);
            // The kept Camera is handed to FS2XCamera undisposed, so it now owns it.
            return new FS2XCamera(found, cameraInfo);
        }
    }
}
