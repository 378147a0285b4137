/*
 * Runs an HttpListener on a free loopback port, with a background loop that records each request
 * before answering it, so a test can inspect Requests once a load completes. Dispose closes the
 * listener, after which the pending GetContextAsync fails and the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace FTM.UI.Common.Tests
{
    /// <summary>
    /// A web server on 127.0.0.1 that records each request: /cookie sets a cookie, /to/x redirects
    /// to /x, and every other path answers 200.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        public readonly List<HttpListenerRequest> Requests = new List<HttpListenerRequest>();
        public readonly string Url;

        public TestServer()
        {
            // Port 0 lets the system choose a free port. The TcpListener is stopped so that
            // HttpListener can then claim that same port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await _listener.GetContextAsync();
                    var path = context.Request.Url.AbsolutePath;
                    // The request is recorded before the response is closed, so by the time the
                    // client has its reply the request is already in the list.
                    Requests.Add(context.Request);
                    if (path.StartsWith("/to/"))
                    {
                        // Example: /to/page redirects to Url + "page". The code below still runs,
                        // and Close sends the redirect.
                        context.Response.Redirect(Url + path.Substring(4));
                    }
                    if (path == "/cookie")
                    {
                        context.Response.AppendHeader("Set-Cookie", "id=1");
                    }
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
