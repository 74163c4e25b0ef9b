using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using Log;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace MileVo
{
    /// <summary>
    /// 功能：Win32API函数
    /// 时间：2019-12-16 10:47:54
    /// 描述：
    /// 2. InternetGetConnectedState网络是否连通
    /// 3. PingIpOrDomainName Ping指定Ip或域名的网络连通性
    /// </summary>
    public class CSharp_Win32Api
    {
        #region 获取网络连接状态
        ///<summary>
        ///获取网络连接状态   
        ///</summary>   
        ///<param name= "conState "></param>   
        ///<param name= "reder "></param>
        ///<returns></returns> 
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int conState, int reder);
        /// <summary>
        /// 更改窗体状态（常规、最大化、隐藏等）
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="cmdShow">
        /// 0: 隐藏窗口, 并且激活其他窗口
        /// 1: 激活并显示窗口. 如果窗口被最小化或最大化, 系统会将其恢复到原来的尺寸和位置
        /// 2: 激活窗口并将其最小化
        /// 3: 激活窗口并将其最大化
        /// 4: 以窗口最近一次的大小和状态显示窗口. 激活窗口仍然维持激活状态
        /// 5: 以窗口当前的大小和位置显示窗口. 激活窗口仍然维持激活状态
        /// 6: 最小化指定的窗口并且激活在Z序中的下一个顶层窗口
        /// 7: 窗口以最近一次的大小和状态显示, 激活窗口仍然维持激活状态
        /// 8: 以窗口当前的状态显示窗口. 激活窗口仍然维持激活状态
        /// 9: 激活并显示窗口. 如果窗口最小化或最大化, 则系统将窗口恢复到原始尺寸和位置. 在恢复最小化窗口时, 应用程序更应该指定这个标志
        /// </param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        /// <summary>
        /// 激活窗口至前台
        /// </summary>
        /// <param name="hWnd"></param>
        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// 获取网络连接状态
        /// </summary>
        /// <returns></returns>   
        public static bool GetInternetConnectedState()
        {
            // The connection flags written to i are discarded; only the boolean result of
            // InternetGetConnectedState is returned. A true result reports a configured
            // connection, not that any particular host can be reached.
            int i;
            return InternetGetConnectedState(out i, 0);
        }
        /// <summary>
        /// 检测是否可以 Ping 通指定的Ip地址或域名
        /// </summary>
        /// <param name="strIpOrDName">Ip地址或域名</param>
        /// <returns><c>true</c> if this instance [can ping] the specified string ip or d name; otherwise, <c>false</c>.</returns>
        public static bool PingIpOrDomainName(string strIpOrDName)
        {
            try
            {
                // A false connection state skips the ping entirely, so no Ping object is created
                // and no request is sent when the machine reports no connection at all.
                if (InternetGetConnectedState(out int i, 0) == false)
                {
                    //如果没有网络状态
                    return false;
                }
                else
                {
                    // 使用 Ping 命令来检查网络连通性
                    string strTarget = Uri.TryCreate(strIpOrDName, UriKind.Absolute, out Uri objUri) ? objUri.Authority : strIpOrDName;
                    Ping myPing = new Ping();
                    PingOptions options = new PingOptions();
                    options.DontFragment = true;
                    string data = "";
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(data);
                    // With a 120 ms limit, a reachable host whose round trip exceeds it is
                    // reported as unreachable.
                    int timeout = 120; // Timeout 时间，单位：毫秒
                    PingReply reply = myPing.Send(strTarget, timeout, buffer, options);
                    return (reply.Status == IPStatus.Success);
                }
            }
            catch
            {
                // Every exception, whether from URI parsing, name resolution or the ping itself,
                // is reported as false rather than propagated to the caller.
                return false;
            }
        }
        /// <summary>
        /// 激活并显示窗口
        /// </summary>
        public static void SetForegroundWindow()
        {
            // MainWindowHandle is IntPtr.Zero when the process has no visible main window, in
            // which case the native call has no window to activate.
            IntPtr FORM1_HANDLE = Process.GetCurrentProcess().MainWindowHandle;
            SetForegroundWindow(FORM1_HANDLE);
        }
        /// <summary>
        /// 激活窗口并将其最大化.
        /// </summary>
        public static void ShowWindowAsync(int cmdShow = 1)
        {
            // The cmdShow argument is ignored; the window is always maximized with command 3.
            IntPtr FORM1_HANDLE = Process.GetCurrentProcess().MainWindowHandle;
            ShowWindowAsync(FORM1_HANDLE, 3);
        }
        /// <summary>
        /// 获取当前进程的应用程序正在运行的实例
        /// </summary>
        /// <param name="currentProcess"></param>
        /// <returns></returns>
        public static Process GetCurrentRunningInstance(Process currentProcess)
        {
            // The caller's Process is used both for the name lookup and as the instance to exclude
            // by Id.
            Process currentRunningInstance = currentProcess;
            //利用方法的参数值获取正在运行的进程列表
            Process[] allProcesses = Process.GetProcessesByName(currentRunningInstance.ProcessName);

            //检查正在运行的实例
            try
            {
                foreach (Process p in allProcesses)
                {
                    // Matching on executable path as well as Id excludes unrelated processes that
                    // happen to share the process name; only a copy started from the same file
                    // counts as another instance.
                    if ((p.Id != currentRunningInstance.Id) && (p.MainModule.FileName == currentRunningInstance.MainModule.FileName))
                    {
                        // Only the first matching instance is returned, even if several copies are
                        // running.
                        return p;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on any process stops the loop, so a later process that would match is
                // never checked.
                LogTool.WriteLog("软件开启过程出现异常：" + ex.Message);
                return null;
            }
            return null;
        }
        /// <summary>
        /// 获取计算机COM和LPT(打印口)端口列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetComList()
        {
            List<string> comList = new List<string>();
            RegistryKey RootKey = Registry.LocalMachine;
            // Under SerialComm, each value name is a device path and each value is a port name
            // such as "COM3", so only port names are collected.
            RegistryKey MyComm = RootKey.OpenSubKey(@"Hardware\DeviceMap\SerialComm");
            // When the key is absent, for example on a machine with no serial devices, an empty
            // list is returned instead of null.
            if (MyComm != null)
            {
                string[] sSubKeys = MyComm.GetValueNames();  //可以从SerialComm 中读出 COMx 值
                foreach (string sName in sSubKeys)
                {
                    // The value is cast to string; a value that is not a string would make the
                    // cast throw.
                    string sValue = (string)MyComm.GetValue(sName);
                    comList.Add(sValue);
                }
            }
            return comList;
        }
        #endregion

        #region 挂载WMI硬件名枚举
        /// <summary>
        /// 挂载WMI硬件名枚举
        /// </summary>
        public enum HardwareEnum
        {
            /// <summary>
            /// 处理器
            /// </summary>
            Win32_Processor,
            /// <summary>
            /// 物理内存条
            /// </summary>
            Win32_PhysicalMemory,
            /// <summary>
            /// 键盘
            /// </summary>
            Win32_Keyboard,
            /// <summary>
            /// 点输入设备，包括鼠标。
            /// </summary>
            Win32_PointingDevice,
            /// <summary>
            /// 软盘驱动器
            /// </summary>
            Win32_FloppyDrive,
            /// <summary>
            /// 硬盘驱动器
            /// </summary>
            Win32_DiskDrive,
            /// <summary>
            /// 光盘驱动器
            /// </summary>
            Win32_CDROMDrive,
            /// <summary>
            /// 主板
            /// </summary>
            Win32_BaseBoard,
            /// <summary>
            /// BIOS 芯片
            /// </summary>
            Win32_BIOS,
            /// <summary>
            /// 并行端口
            /// </summary>
            Win32_ParallelPort,
            /// <summary>
            /// 串行端口
            /// </summary>
            Win32_SerialPort,
            /// <summary>
            /// 串行端口配置
            /// </summary>
            Win32_SerialPortConfiguration,
            /// <summary>
            /// 声音设备
            /// </summary>
            Win32_SoundDevice,
            /// <summary>
            /// 主板插槽 (ISA & PCI & AGP)
            /// </summary>
            Win32_SystemSlot,
            /// <summary>
            /// USB 控制器
            /// </summary>
            Win32_USBController,
            /// <summary>
            /// 网络适配器
            /// </summary>
            Win32_NetworkAdapter,
            /// <summary>
            /// 网络适配器配置
            /// </summary>
            Win32_NetworkAdapterConfiguration,
            /// <summary>
            /// 打印机
            /// </summary>
            Win32_Printer,
            /// <summary>
            /// 打印机配置
            /// </summary>		
            Win32_PrinterConfiguration,
            /// <summary>
            /// 打印机任务
            /// </summary>
            Win32_PrintJob,
            /// <summary>
            /// 打印机端口
            /// </summary>
            Win32_TCPIPPrinterPort,
            /// <summary>
            /// Modem
            /// </summary>
            Win32_POTSModem,
            /// <summary>
            /// Modem 端口
            /// </summary>
            Win32_POTSModemToSerialPort,
            /// <summary>
            /// 显示器
            /// </summary>
            Win32_DesktopMonitor,
            /// <summary>
            /// 显卡(网卡?)－>要显卡的具体内存容量，请看 Win32_VideoController
            /// </summary>
            Win32_DisplayConfiguration,
            /// <summary>
            /// 显卡细节。
            /// 声卡、显卡、网卡驱动器完整的内存容量应该是 AdapterRAM 属性值加上 VideoMemoryType 属性值。
            /// 下面判断错误的是：
            /// if(Win32_VideoController.VideoMemoryType == 2) 
            /// return AdapterRAM + 256;//(M)
            /// 这个 256 我的显卡只有 64M，但 AdapterRAM 属性正确返回了 67108864（64M）。而我 128M 显卡的笔记本，AdapterRAM 属性错误地返回了 268435456（256M）；
            /// </summary>
            Win32_DisplayControllerConfiguration,
            /// <summary>
            /// 视频控制器
            /// </summary>
            Win32_VideoController,
            /// <summary>
            /// 视频设置
            /// </summary>
            Win32_VideoSettings,
            /// <summary>
            /// 时区
            /// </summary>
            Win32_TimeZone,
            /// <summary>
            /// 驱动程序
            /// </summary>
            Win32_SystemDriver,
            /// <summary>
            /// 磁盘分区
            /// </summary>
            Win32_DiskPartition,
            /// <summary>
            /// 逻辑磁盘
            /// </summary>
            Win32_LogicalDisk,
            /// <summary>
            /// 逻辑磁盘所在分区及始末位置
            /// </summary>
            Win32_LogicalDiskToPartition,
            /// <summary>
            /// 逻辑内存配置
            /// </summary>
            Win32_LogicalMemoryConfiguration,
            /// <summary>
            /// 系统页文件信息
            /// </summary>
            Win32_PageFile,
            /// <summary>
            /// 页文件设置
            /// </summary>
            Win32_PageFileSetting,
            /// <summary>
            /// 系统启动配置
            /// </summary>
            Win32_BootConfiguration,
            /// <summary>
            /// 计算机信息简要
            /// </summary>
            Win32_ComputerSystem,
            /// <summary>
            /// 操作系统信息（部分 Win9X 不支持）
            /// </summary>
            Win32_OperatingSystem,
            /// <summary>
            /// 操作系统自动启动程序
            /// </summary>
            Win32_StartupCommand,
            /// <summary>
            /// 系统安装的服务
            /// </summary>
            Win32_Service,
            /// <summary>
            /// 系统管理组
            /// </summary>
            Win32_Group,//系统管理组
            /// <summary>
            /// 系统组帐号
            /// </summary>
            Win32_GroupUser,//系统组帐号
            /// <summary>
            /// 用户帐户
            /// </summary>
            Win32_UserAccount,//用户帐户
            /// <summary>
            /// 系统进程
            /// </summary>
            Win32_Process,//系统进程
            /// <summary>
            /// 系统线程
            /// </summary>
            Win32_Thread,//系统线程
            /// <summary>
            /// 系统共享
            /// </summary>
            Win32_Share,//系统共享
            /// <summary>
            /// 远程已网络连接的帐户(?)
            /// </summary>
            Win32_NetworkClient,//远程已网络连接的帐户(?)
            /// <summary>
            /// 网络协议(绑定nic卡的协议)
            /// </summary>
            Win32_NetworkProtocol,//系统安装的网络协议(不知道是不是指绑定nic卡的协议)
            /// <summary>
            /// 即插即用设备
            /// </summary>
            Win32_PnPEntity//所有即插即用设备
        }
        #endregion
    }
}
