// Test helper: an HttpListener on 127.0.0.1 at a free port that answers each request with Reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    sealed class WebServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        public readonly string Root;
        /// <summary>Request paths (with query) in the order they came.</summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>The body of the last request.</summary>
        public string LastBody = "";

        public WebServer(Action<HttpListenerContext> Reply)
        {
            Root = "http://127.0.0.1:" + FreePort() + "/";
            m_Listener.Prefixes.Add(Root);
            m_Listener.Start();
            new Thread(() =>
            {
                while (m_Listener.IsListening)
                {
                    HttpListenerContext Context;
                    try { Context = m_Listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        string Body = new StreamReader(Context.Request.InputStream).ReadToEnd();
                        lock (Requests) { Requests.Add(Context.Request.Url.PathAndQuery); LastBody = Body; }
                        try { Reply(Context); } catch (Exception) { }
                    });
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on just now.</summary>
        public static int FreePort()
        {
            var Probe = new TcpListener(IPAddress.Loopback, 0);
            Probe.Start();
            int Port = ((IPEndPoint)Probe.LocalEndpoint).Port;
            Probe.Stop();
            return Port;
        }

        public static void Send(HttpListenerContext Context, string Text, string ContentType = "text/html")
        {
            byte[] Bytes = Encoding.UTF8.GetBytes(Text);
            Context.Response.ContentType = ContentType;
            Context.Response.ContentLength64 = Bytes.Length;
            Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
            Context.Response.Close();
        }

        public void Dispose()
        {
            try { m_Listener.Stop(); m_Listener.Close(); } catch (Exception) { }
        }
    }
}
