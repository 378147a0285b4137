using CefSharp;
using CefSharp.OffScreen;
using FTM.Shared;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FTM.UI.Common.CEF
{
    public class CEFOfflineWebBrowser : ICompletionCallback, IDisposable
    {
        CEFRequestHandler _requestHandler = new CEFRequestHandler();
        public bool _isDisposed = true;
        public CEFOfflineWebBrowser()
        {
            InitializeCEF();
        }

        private void InitializeCEF()
        {
            _ = new MyChromiumWebBrowser();
        }

        /// <summary>
        /// Loads the page invisibly with a cache under the user settings folder, then flushes
        /// cookies before the request context is disposed.
        /// </summary>
        public async Task ProcessURL(string url, CancellationToken cancellationToken)
        {
            // IsDisposed reads false only while a load is in progress, and true again once it
            // ends: loaded with cookies flushed, cancelled or failed.
            _isDisposed = false;
            try
            {
                var requestContextSettings = new RequestContextSettings
                {
                    CachePath = Path.Combine(Utils.GetAppUserSettingsRootPath(), GlobalStrings.CEFCachePath)
                };

                var browserSettings = new BrowserSettings();
                using (var requestContext = new RequestContext(requestContextSettings))
                using (var browser = new ChromiumWebBrowser(url, browserSettings, requestContext))
                {
                    browser.RequestHandler = _requestHandler;
                    await LoadPageAsync(browser, cancellationToken);
                    // Flushing happens before the using blocks end, so cookies set by the page reach
                    // the store while the context is still open.
                    FlushCookie();
                }
            }
            finally
            {
                _isDisposed = true;
            }
        }
        public void FlushCookie()
        {
            // This object is passed as the completion callback, and OnComplete does nothing, so
            // the flush is not awaited.
            Cef.GetGlobalCookieManager()?.FlushStore(this);
        }
        /// <summary>
        /// The task completes when the first LoadingStateChanged reports not loading, and is
        /// cancelled if the token fires first.
        /// </summary>
        public Task LoadPageAsync(IWebBrowser browser, CancellationToken cancellationToken = default(CancellationToken))
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // Assumes that the token may be cancelled in order to interrupt the process. In that case,
            // a TaskCanceledException is generated with the specified CancellationToken.

            // Declared before assignment so the lambdas can unsubscribe it.
            EventHandler<LoadingStateChangedEventArgs> handler = null;
            var registration = cancellationToken.Register(() =>
            {
                browser.LoadingStateChanged -= handler;
                tcs.TrySetCanceled(cancellationToken);
            });

            handler = (sender, args) =>
            {
                //Wait for while page to finish loading not just the first frame
                if (!args.IsLoading)
                {
                    browser.LoadingStateChanged -= handler;
                    registration.Dispose();
                    tcs.TrySetResult(true);
                }
            };

            browser.LoadingStateChanged += handler;

            return tcs.Task;
        }
        public bool IsDisposed { get { return _isDisposed; } }
        public void OnComplete() { }

        public void Dispose()
        {
        }
    }
}
