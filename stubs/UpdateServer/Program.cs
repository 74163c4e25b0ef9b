// Stand-in for the maker's update server: command line start of VersionServer.
using System;
using System.IO;
using System.Threading;

namespace UpdateServer
{
    internal class Program
    {
        /// <summary>
        /// UpdateServer.exe [port] [versions folder]; defaults 8765 and the versions folder beside the exe.
        /// </summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string root = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "versions");
            using (VersionServer server = new VersionServer($"http://127.0.0.1:{port}/", root))
            {
                server.Start();
                Console.WriteLine($"Update server on http://127.0.0.1:{port}/ serving {root}; Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
