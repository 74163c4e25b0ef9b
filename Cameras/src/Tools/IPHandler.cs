using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Cameras.Tools
{
    /// <summary>本机一块网卡的 IPv4 配置</summary>
    public class SysIPInfo
    {
        public List<string> IPAddress { get; set; } = new List<string>();

        public List<string> IPv4Mask { get; set; } = new List<string>();

        public List<string> GatewayAddresses { get; set; } = new List<string>();
    }

    /// <summary>本机网卡与 IP 地址换算</summary>
    public class IPHandler
    {
        /// <summary>某类型、已启用网卡的 IPv4 地址、掩码与网关</summary>
        public List<SysIPInfo> GetSysIPInfo(NetworkInterfaceType type)
        {
            var list = new List<SysIPInfo>();
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType != type || ni.OperationalStatus != OperationalStatus.Up) continue;
                var props = ni.GetIPProperties();
                var info = new SysIPInfo();
                foreach (var address in props.UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork))
                {
                    info.IPAddress.Add(address.Address.ToString());
                    // Falls back to a /24 mask when none is reported. Masks stay index-aligned
                    // with IPAddress.
                    info.IPv4Mask.Add(address.IPv4Mask?.ToString() ?? "255.255.255.0");
                }
                foreach (var gateway in props.GatewayAddresses.Where(g => g.Address.AddressFamily == AddressFamily.InterNetwork))
                {
                    info.GatewayAddresses.Add(gateway.Address.ToString());
                }
                // Adapters without an IPv4 address are left out.
                if (info.IPAddress.Count > 0) list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// 相机地址是否与本机地址在同一网段（且不是本机地址）。调用方传参顺序有 (本机IP, 掩码, 相机IP) 与
        /// (本机IP, 相机IP, 掩码) 两种，掩码按其连续的高位 1 认出。不在同一网段时 selectIP 给出网段内可用的地址。
        /// </summary>
        public bool IsInSameSubnet(string sysIp, string second, string third, out string selectIP)
        {
            string mask, ip;
            // When both or neither look like a mask, third is taken as the mask.
            if (IsMask(second) && !IsMask(third)) { mask = second; ip = third; }
            else { mask = third; ip = second; }

            uint host = ToHostUInt(sysIp);
            uint maskValue = ToHostUInt(mask);
            uint camera = ToHostUInt(ip);
            bool same = (host & maskValue) == (camera & maskValue) && host != camera;

            // The neighbour of the host address inside the subnet: host+1, or host-1 at the top.
            uint hostPart = host & ~maskValue;
            uint candidate = hostPart + 1 < (~maskValue) ? host + 1 : host - 1;
            selectIP = same ? ip : ToText(candidate);
            return same;
        }

        /// <summary>"a.b.c.d" → 网络字节序的 uint（与 in_addr 的内存一致）</summary>
        public uint HostToNetworkOrder(string ip)
        {
            return BitConverter.ToUInt32(System.Net.IPAddress.Parse(ip).GetAddressBytes(), 0);
        }

        /// <summary>网络字节序的 uint → "a.b.c.d"</summary>
        public string NetworkToHostOrder(uint ip)
        {
            // Reads the value in the same byte order, so this reverses HostToNetworkOrder.
            return new System.Net.IPAddress(ip).ToString();
        }

        private static bool IsMask(string text)
        {
            if (!System.Net.IPAddress.TryParse(text ?? string.Empty, out _)) return false;
            uint value = ToHostUInt(text);
            // A mask is a run of leading ones followed only by zeros.
            uint inverted = ~value;
            return value != 0 && (inverted & (inverted + 1)) == 0;
        }

        private static uint ToHostUInt(string ip)
        {
            var bytes = System.Net.IPAddress.Parse(ip).GetAddressBytes();
            // Built big-endian, so masks compare bitwise as written. Throws FormatException for
            // text that is not an address.
            return (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
        }

        private static string ToText(uint value)
        {
            return $"{value >> 24 & 0xFF}.{value >> 16 & 0xFF}.{value >> 8 & 0xFF}.{value & 0xFF}";
        }
    }
}
