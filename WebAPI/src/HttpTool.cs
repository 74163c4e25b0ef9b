/*
 * Starts an asynchronous WebClient file download that reports to the caller's progress and
 * completion handlers, and disposes the client once it completes; Download returns before any data
 * arrives.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace WebAPI
{
    /// <summary>
    /// HTTP 文件下载
    /// </summary>
    public class HttpTool
    {
        /// <summary>
        /// 异步下载文件到本地路径，进度与完成通过事件通知
        /// </summary>
        public void Download(string url, string localPath, DownloadProgressChangedEventHandler progressChanged, AsyncCompletedEventHandler completed)
        {
            WebClient client = new WebClient();
            client.DownloadProgressChanged += progressChanged;
            client.DownloadFileCompleted += completed;
            // Handlers run in the order they were added, so disposal happens after the caller's
            // completion handler returns.
            client.DownloadFileCompleted += (sender, e) => client.Dispose();
            client.DownloadFileAsync(new Uri(url), localPath);
        }
    }
}
