using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace Cameras.Tools
{
    /// <summary>串口列表，名字一律为 "COMn"</summary>
    public static class MultiPlatformSerialPort
    {
        /// <summary>Extra port names (comma separated, e.g. "COM7") added to the list; simulated devices answer on them.</summary>
        public const string ExtraPortsVariable = "SIMCAM_COM_PORTS";

        /// <summary>
        /// Windows 上即系统串口；其它系统上把 /dev/ttyUSB*、/dev/ttyACM* 依次编为 COM1、COM2 …，
        /// 再加上环境变量 SIMCAM_COM_PORTS 里的名字。
        /// </summary>
        public static string[] GetPortNames()
        {
            var names = new List<string>();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                names.AddRange(SerialPort.GetPortNames());
            }
            else if (Directory.Exists("/dev"))
            {
                var devices = Directory.GetFiles("/dev", "ttyUSB*").Concat(Directory.GetFiles("/dev", "ttyACM*")).OrderBy(d => d, StringComparer.Ordinal);
                names.AddRange(devices.Select((d, i) => "COM" + (i + 1)));
            }
            var extra = Environment.GetEnvironmentVariable(ExtraPortsVariable);
            if (!string.IsNullOrWhiteSpace(extra))
            {
                names.AddRange(extra.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim().ToUpperInvariant()));
            }
            return names.Distinct().ToArray();
        }
    }
}
