/*
 * Asks the update server for the newest build of a platform above a given build number. It builds
 * a GET URL from ServerUrl, reads the reply as UTF-8 text and parses it as a JSON envelope of
 * code, msg and data. Failures come back as message text, not exceptions. An empty string means
 * success, and version then holds data, which can itself be null.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using WebAPI.Tables;

namespace WebAPI
{
    /// <summary>
    /// 系统接口（版本更新）
    /// </summary>
    public static class SystemApi
    {
        /// <summary>
        /// 更新服务器地址，取自程序 .config 的 appSettings "UpdateServer"
        /// </summary>
        public static string ServerUrl { get; set; } = ConfigurationManager.AppSettings["UpdateServer"] ?? "http://127.0.0.1:8765/";

        /// <summary>
        /// 请求超时（毫秒）
        /// </summary>
        public static int Timeout { get; set; } = 5000;

        /// <summary>
        /// 查询指定平台比 buildVersion 新的最新版本
        /// </summary>
        /// <param name="platformCode">平台编码</param>
        /// <param name="buildVersion">当前构建版本号</param>
        /// <param name="version">最新版本，没有更新的版本时为 null</param>
        /// <returns>空字符串表示成功，否则为错误信息</returns>
        public static string GetCheckUpdate(int platformCode, int buildVersion, out Versions version)
        {
            version = null;
            try
            {
                // TrimEnd means a ServerUrl given with or without a trailing slash yields exactly
                // one slash before api.
                string url = ServerUrl.TrimEnd('/') + $"/api/System/GetCheckUpdate?platformCode={platformCode}&buildVersion={buildVersion}";
                // A reply that is not valid JSON throws and ends in the catch below.
                ApiResult<Versions> result = JsonConvert.DeserializeObject<ApiResult<Versions>>(Get(url));
                if (result == null)
                {
                    return "更新服务器无应答";
                }
                // Any nonzero code counts as an error, and the server's msg is passed through as
                // it is, possibly null.
                if (result.code != 0)
                {
                    return result.msg;
                }
                version = result.data;
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Timeouts, error HTTP statuses (which GetResponse throws as WebException) and
                // JSON errors all end here, prefixed with the connect-failure text.
                return "连接更新服务器失败：" + ex.Message;
            }
        }

        private static string Get(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            // Timeout limits the wait for the response, and ReadWriteTimeout limits reading the
            // body; both are 5000 ms unless changed.
            request.Timeout = Timeout;
            request.ReadWriteTimeout = Timeout;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The reply envelope: code 0 means success, msg holds the server's text, and data holds
        /// the payload.
        /// </summary>
        private class ApiResult<T>
        {
            public int code { get; set; }
            public string msg { get; set; }
            public T data { get; set; }
        }
    }
}
