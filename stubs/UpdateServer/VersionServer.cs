// Stand-in for the maker's update server: answers the version check and serves the files to download.
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    /// <summary>
    /// Serves, from root/&lt;platformCode&gt;/&lt;build&gt;/version.json + files:
    /// GET api/System/GetCheckUpdate?platformCode=&amp;buildVersion= → {code, msg, data}, data = the newest
    /// build above buildVersion (null when there is none); GET files/&lt;platformCode&gt;/&lt;build&gt;/&lt;file&gt;.
    /// </summary>
    public class VersionServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;
        private Thread _thread;

        public VersionServer(string prefix, string root)
        {
            _root = root;
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true };
            _thread.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string[] segments = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                if (segments.Length == 3 && segments[0] == "api" && segments[2] == "GetCheckUpdate")
                {
                    CheckUpdate(context);
                }
                else if (segments.Length == 4 && segments[0] == "files")
                {
                    SendFile(context, segments[1], segments[2], segments[3]);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void CheckUpdate(HttpListenerContext context)
        {
            JObject result = new JObject { ["code"] = 0, ["msg"] = "", ["data"] = null };
            if (!int.TryParse(context.Request.QueryString["platformCode"], out int platformCode)
                || !int.TryParse(context.Request.QueryString["buildVersion"], out int buildVersion))
            {
                result["code"] = 1;
                result["msg"] = "参数错误";
            }
            else
            {
                string platformDir = Path.Combine(_root, platformCode.ToString());
                int[] builds = Directory.Exists(platformDir)
                    ? Directory.GetDirectories(platformDir).Select(d => int.TryParse(Path.GetFileName(d), out int b) ? b : -1).Where(b => b >= 0).ToArray()
                    : new int[0];
                if (builds.Length == 0)
                {
                    result["code"] = 1;
                    result["msg"] = $"没有平台 {platformCode} 的版本";
                }
                else if (builds.Max() > buildVersion)
                {
                    int build = builds.Max();
                    JObject version = JObject.Parse(File.ReadAllText(Path.Combine(platformDir, build.ToString(), "version.json"), Encoding.UTF8));
                    version["platform_code"] = platformCode;
                    version["build_version"] = build;
                    version["download_url"] = $"http://{context.Request.Url.Authority}/files/{platformCode}/{build}/{Uri.EscapeDataString((string)version["file"])}";
                    result["data"] = version;
                }
            }
            byte[] body = Encoding.UTF8.GetBytes(result.ToString());
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private void SendFile(HttpListenerContext context, string platformCode, string build, string file)
        {
            string path = Path.Combine(_root, Path.GetFileName(platformCode), Path.GetFileName(build), Path.GetFileName(file));
            if (!File.Exists(path) || Path.GetFileName(file) == "version.json")
            {
                context.Response.StatusCode = 404;
                return;
            }
            using (FileStream stream = File.OpenRead(path))
            {
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = stream.Length;
                stream.CopyTo(context.Response.OutputStream);
            }
        }
    }
}
