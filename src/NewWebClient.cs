/*
 * Wraps an asynchronous file download so that it is cancelled once Timeout seconds pass without
 * any progress event, rather than after a fixed total time.
 */
using System;
using System.Net;
using System.Threading;

namespace UpadateSoft
{
    /// <summary>
    /// 超时未收到数据时取消下载的WebClient
    /// </summary>
    public class NewWebClient : WebClient
    {
        /// <summary>超时时间(秒)</summary>
        public int Timeout { get; set; }

        Timer timer;

        /// <summary>
        /// 异步下载文件，Timeout秒内未收到数据则取消
        /// </summary>
        public void DownloadFileAsyncWithTimeout(Uri address, string fileName)
        {
            // The timer fires once; each progress event pushes it back, so a download that keeps
            // sending data is never cancelled.
            timer = new Timer(state => CancelAsync(), null, Timeout * 1000, System.Threading.Timeout.Infinite);
            DownloadProgressChanged += (sender, e) => timer.Change(Timeout * 1000, System.Threading.Timeout.Infinite);
            DownloadFileCompleted += (sender, e) => timer.Dispose();
            DownloadFileAsync(address, fileName);
        }
    }
}
