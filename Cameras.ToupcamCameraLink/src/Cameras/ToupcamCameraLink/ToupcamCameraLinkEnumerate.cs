/*
 * Finds at most one camera. It walks the serial ports, opens each at 115200 baud and asks for a
 * serial number. For the first port that answers with a non-empty one, it looks for a CameraLink
 * Full Mono grabber resource. The camera is listed only if such a resource exists, and the search
 * ends after that port either way.
 */
using Cameras.Tools;
using System.Collections.Generic;
using System.Linq;
using Cameras.ToupcamCameraLink.Entitys;
using Cameras.ToupcamCameraLink.Expands;

namespace Cameras.ToupcamCameraLink
{
    public class ToupcamCameraLinkEnumerate : Enumerate
    {
        public override List<ICameraInfo> GetCameras()
        {
            List<ICameraInfo> list = new List<ICameraInfo>();
            string[] dev = MultiPlatformSerialPort.GetPortNames();
            foreach (var item in dev)
            {
                // Leading C, O and M characters are stripped, so COM3 gives 3; a name whose
                // remainder is not a number makes Convert throw.
                int port = System.Convert.ToInt32(item.TrimStart(new char[] { 'C', 'O', 'M' }));
                var camera = ToupcamCameraCmd.Init(port, 115200);
                if (camera == null)
                    continue;
                //读取SN
                if (!camera.GetSN(out string SerialNumber))
                {
                    camera.Dispose();
                    continue;
                }

                if (string.IsNullOrEmpty(SerialNumber))
                {
                    camera.Dispose();
                    continue;
                }

                var res = ToupcamCameraLinkExtern.GetServers();
                var cameraLinkInfo = new ToupcamCameraLinkInfo() { SensorSN = SerialNumber, SensorType = EnumSensorType.Swir, PortNum = port, Resource = new AcqResource(), ConnectionMethod = EnumConnectionMethod.CameraLink };
                foreach (var server in res)
                {
                    // The first server with a matching resource wins, and its first such resource
                    // is kept.
                    var re = server.Resources.Where(x => x.ResourceName.Contains("CameraLink Full Mono")).ToList();
                    if (re.Count > 0)
                    {
                        cameraLinkInfo.Resource = re[0];
                        list.Add(cameraLinkInfo);
                        break;
                    }
                }

                camera.Dispose();
                // Reached after the first port that returned a serial number, whether or not a
                // resource matched.
                break;
            }

            return list;
        }
    }
}
