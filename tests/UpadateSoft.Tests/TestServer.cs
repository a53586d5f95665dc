using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

// The tests share the program folder (this test's output folder), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace UpadateSoft.Tests
{
    static class TestServer
    {
        /// <summary>
        /// Serves one request for a file on 127.0.0.1 and returns its url; a stalled answer sends the
        /// Content-Length and the first byte, then nothing more.
        /// </summary>
        public static string Serve(string name, byte[] body, bool stall = false)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(result =>
            {
                HttpListenerResponse response = listener.EndGetContext(result).Response;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, stall ? 1 : body.Length);
                if (!stall)
                {
                    response.Close();
                }
            }, null);
            return "http://127.0.0.1:" + port + "/" + name;
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }
    }
}
