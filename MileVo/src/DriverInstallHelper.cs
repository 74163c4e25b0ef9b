/*
 * Maps a driver type string to one fixed configuration entry and decides whether that driver is
 * installed by probing uninstall keys under HKEY_LOCAL_MACHINE. An install counts as present as
 * soon as any one of the entry's listed keys can be opened.
 */
using Microsoft.Win32;

using System.Collections.Generic;
using System.Linq;

namespace MileVo
{
    /// <summary>
    /// 驱动安装帮助类
    /// </summary>
    public class DriverInstallHelper
    {
        /// <summary>
        /// 所有平台驱动的配置选项
        /// </summary>
        public static List<DriverOption> driverOptions = new List<DriverOption> {
                new DriverOption {
                    // DriverType is the lookup key for GetDriverOption, matched by exact,
                    // case-sensitive string equality; if two entries shared a type only the first
                    // in the list would ever be found. LocalFileName is not set in any of the
                    // three entries.
                    DriverType = "CamB",
                    RegisteredAddress = new string[] {   //注册表中的地址
                            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{317b839f-3842-413b-aefc-f80c0cfca8b7}"
                            ,@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{21d22337-4002-415a-8b00-493eae9bf44e}"
                    },
                    PlatformCode = 89,
                    BuildVersion = 0
                },new DriverOption {
                    DriverType = "CamH",
                    RegisteredAddress = new string[] {   //注册表中的地址
                            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\MVS SDK Runtime x64"
                            ,@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\MVS SDK Runtime x86"
                    },
                    PlatformCode = 90,
                    BuildVersion = 0
                
                },new DriverOption {
                    DriverType = "CamTCL",
                    RegisteredAddress = new string[] {   //注册表中的地址
                            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{03A1E44A-4B8B-4FEC-8368-B30F8FFDA0B6}"
                    },
                    PlatformCode = 91,
                    BuildVersion = 0
                }
            };

        /// <summary>
        /// 获取指定平台的驱动配置
        /// </summary>
        /// <param name="driverType"></param>
        /// <returns></returns>
        public static DriverOption GetDriverOption(string driverType)
        {
            // FirstOrDefault returns null when no entry matches, and CheckDriverInstallation
            // treats that null as a separate case.
            return driverOptions.FirstOrDefault(i => i.DriverType == driverType);
        }

        /// <summary>
        /// 检查驱动程序是否已经安装
        /// </summary>
        /// <param name="driverType">驱动类型</param>
        /// <returns>注册表中是否存在某条安装记录</returns>
        public static bool CheckDriverInstallation(string driverType)
        {
            DriverOption driverOption = GetDriverOption(driverType);
            if (driverOption == null)
            {
                // An unknown driver type reports true, the same result as a found registry key, so
                // a caller cannot tell the two apart from the return value alone.
                return true;
            }
            //检查注册表中是否存在某条安装记录
            foreach (string address in driverOption.RegisteredAddress)
            {
                // OpenSubKey returns null when the key does not exist and opens it read-only
                // otherwise; the using block disposes each opened key, including the one found
                // just before returning.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(address))
                {
                    if (key != null)
                    {
                        return true;
                    }
                }
            }
            // Reached only when none of the listed paths could be opened, which also covers an
            // empty RegisteredAddress array.
            return false;
        }
    }
    /// <summary>
    /// Only DriverType and RegisteredAddress take part in the lookup and the install check above.
    /// </summary>
    public class DriverOption
    {
        //驱动类型标识
        public string DriverType { get; set; }
        //注册表中的地址
        public string[] RegisteredAddress { get; set; }
        //编码
        public int PlatformCode { get; set; }
        //构建的最低版本
        public int BuildVersion { get; set; }
        //相对路径的驱动程序的文件名
        public string LocalFileName { get; set; }
    }
}
