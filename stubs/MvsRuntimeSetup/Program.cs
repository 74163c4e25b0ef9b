// Stand-in for the Hikrobot MVS SDK runtime installer: registers the runtime's uninstall entry, as its setup does.
using Microsoft.Win32;
using System;

namespace MvsRuntimeSetup
{
    internal class Program
    {
        /// <summary>
        /// Writes HKLM\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\MVS SDK Runtime x64 (x86 on a
        /// 32-bit system), the entry by which the program tells that the CamH driver is installed. Under Mono
        /// this is Mono's registry (/etc/mono/registry, or MONO_REGISTRY_PATH).
        /// </summary>
        private static int Main()
        {
            string name = "MVS SDK Runtime " + (Environment.Is64BitOperatingSystem ? "x64" : "x86");
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + name))
                {
                    key.SetValue("DisplayName", name);
                    key.SetValue("DisplayVersion", typeof(Program).Assembly.GetName().Version.ToString());
                }
                Console.WriteLine(name + " installed.");
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(name + " not installed: " + ex.Message);
                return 1;
            }
        }
    }
}
