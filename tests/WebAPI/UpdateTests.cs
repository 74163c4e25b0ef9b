/*
 * Tests the update check and the driver download against a local VersionServer that serves a
 * temporary tree of platform code and build folders, each holding a file and a version.json. xUnit
 * builds a new instance for each test, so the constructor writes two versions, starts the server
 * on a free loopback port and points the static SystemApi.ServerUrl at it, and Dispose stops the
 * server and deletes the tree. Tests share that static state, so a test that changes it must set
 * it back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UpdateServer;
using WebAPI;
using WebAPI.Tables;
using Xunit;

namespace Tests.WebAPI
{
    public class UpdateTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "updatetests_" + Guid.NewGuid().ToString("N"));
        private readonly VersionServer _server;
        private readonly byte[] _driver = new byte[300000];

        public UpdateTests()
        {
            WriteVersion(57, 28, "BrireToCam2_28.txt", new byte[] { 1, 2, 3 });
            // Seed 1 gives the same 300000 bytes each run, and they must be filled before the next
            // line writes them, as the download is later compared byte for byte.
            new Random(1).NextBytes(_driver);
            WriteVersion(89, 1, "CamB_driver.zip", _driver);
            int port = FreePort();
            _server = new VersionServer($"http://127.0.0.1:{port}/", _root);
            _server.Start();
            // ServerUrl is static and the unreachable-server test overwrites it, so each
            // constructor sets it again.
            SystemApi.ServerUrl = $"http://127.0.0.1:{port}/";
        }

        public void Dispose()
        {
            _server.Dispose();
            Directory.Delete(_root, true);
        }

        [Theory]
        [InlineData(27, true)]
        [InlineData(28, false)]
        public void CheckUpdate_FindsOnlyNewerBuild(int buildVersion, bool found)
        {
            // Platform 57 has only build 28: asking from build 27 finds it, and asking from 28
            // finds nothing newer, so version stays null. An empty response means no error in both
            // cases.
            string response = SystemApi.GetCheckUpdate(57, buildVersion, out Versions version);

            Assert.Equal("", response);
            Assert.Equal(found, version != null);
            if (found)
            {
                Assert.Equal(28, version.build_version);
                // The name comes from the version.json written by WriteVersion as "2.0." plus the
                // build number.
                Assert.Equal("2.0.28", version.version_name);
            }
        }

        [Fact]
        public void DriverDownload_ReportsProgressAndWritesFile()
        {
            Assert.Equal("", SystemApi.GetCheckUpdate(89, 0, out Versions version));
            string driverPath = Path.Combine(_root, "driver");
            Directory.CreateDirectory(driverPath);
            // The local file takes the last segment of the download URL as its name.
            string localFileName = Path.Combine(driverPath, Path.GetFileName(version.download_url));
            int lastPercent = -1;
            AsyncCompletedEventArgs completedArgs = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                new HttpTool().Download(version.download_url, localFileName,
                    (s, e) => lastPercent = e.ProgressPercentage,
                    (s, e) => { completedArgs = e; done.Set(); });
                Assert.True(done.Wait(10000));
            }

            Assert.Null(completedArgs.Error);
            // With no UI thread the progress events run on the pool and may come after the end.
            SpinWait.SpinUntil(() => lastPercent == 100, 5000);
            Assert.Equal(100, lastPercent);
            Assert.Equal(_driver, File.ReadAllBytes(localFileName));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UnreachableServer_GivesErrorText(bool silentListener)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // When silentListener is false the port is closed, so the connect is refused at once.
            // When it is true the connect succeeds but no reply ever comes, so only the 1000 ms
            // timeout can end the request.
            if (!silentListener)
            {
                listener.Stop();
            }
            int timeout = SystemApi.Timeout;
            SystemApi.Timeout = 1000;
            SystemApi.ServerUrl = $"http://127.0.0.1:{port}/";
            try
            {
                Stopwatch watch = Stopwatch.StartNew();
                string response = SystemApi.GetCheckUpdate(57, 27, out Versions version);

                Assert.NotEqual("", response);
                Assert.Null(version);
                // The 5000 ms bound shows that the shortened Timeout ended the request.
                Assert.True(watch.ElapsedMilliseconds < 5000);
            }
            finally
            {
                SystemApi.Timeout = timeout;
                listener.Stop();
            }
        }

        private void WriteVersion(int platformCode, int build, string file, byte[] content)
        {
            // The layout _root/platformCode/build must match the path the server reads.
            string dir = Path.Combine(_root, platformCode.ToString(), build.ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, file), content);
            File.WriteAllText(Path.Combine(dir, "version.json"),
                $"{{\"version_name\":\"2.0.{build}\",\"description\":\"notes\",\"release_date\":\"2025-01-15\",\"file\":\"{file}\"}}");
        }

        internal static int FreePort()
        {
            // Port 0 lets the OS choose a free loopback port, which is read and then released for
            // the server to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
