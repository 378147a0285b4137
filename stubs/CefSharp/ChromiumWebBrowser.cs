// Stand-in for CefSharp's off-screen browser (see README.md): no renderer; a load is an HTTP GET
// through the request handlers.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CefSharp.OffScreen
{
    public class ChromiumWebBrowser : IWebBrowser, IDisposable
    {
        const int MaxHops = 20;
        static readonly HttpClient Http = new(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = Cef.Cookies });
        readonly CancellationTokenSource _disposed = new();

        /// <summary>
        /// As in CEF, the load starts a moment after this returns.
        /// </summary>
        public ChromiumWebBrowser(string address = "", BrowserSettings browserSettings = null, RequestContext requestContext = null)
        {
            Cef.IsInitialized = true;
            if (!string.IsNullOrEmpty(address))
            {
                Task.Delay(100, _disposed.Token).ContinueWith(_ => Load(address), TaskContinuationOptions.OnlyOnRanToCompletion);
            }
        }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public IRequestHandler RequestHandler { get; set; }

        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new();

        async Task Load(string address)
        {
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs { IsLoading = true });
            var request = new Request { Url = address, ResourceType = ResourceType.MainFrame };
            var disableDefaultHandling = false;
            // Only the main-frame request is made, and handlers receive null for browser, frame
            // and response, where CefSharp passes live objects.
            var handler = RequestHandler?.GetResourceRequestHandler(this, null, null, request, true, false, null, ref disableDefaultHandling);
            try
            {
                for (var hop = 0; hop < MaxHops; hop++)
                {
                    if (handler?.OnBeforeResourceLoad(this, null, null, request, new RequestCallback()) == CefReturnValue.Cancel)
                    {
                        break;
                    }
                    var message = new HttpRequestMessage(HttpMethod.Get, request.Url);
                    foreach (var header in request.Headers)
                    {
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (var response = await Http.SendAsync(message, _disposed.Token))
                    {
                        var location = response.Headers.Location;
                        if ((int)response.StatusCode / 100 == 3 && location != null)
                        {
                            var newUrl = new Uri(new Uri(request.Url), location).ToString();
                            handler?.OnResourceRedirect(this, null, null, request, null, ref newUrl);
                            request.Url = newUrl;
                        }
                        else if (handler?.OnResourceResponse(this, null, null, request, null) != true)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failed connection, or Dispose, ends the load.
            }
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs { IsLoading = false });
        }

        public void Dispose() => _disposed.Cancel();

        class RequestCallback : IRequestCallback
        {
            public void Dispose() { }
        }
    }
}
