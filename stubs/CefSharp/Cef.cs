// Stand-in for CefSharp (see README.md): CEF's start, one in-memory cookie store for every browser
// and request context, and a request with its handlers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace CefSharp
{
    public static class Cef
    {
        internal static readonly CookieContainer Cookies = new();
        static readonly ICookieManager CookieManager = new CookieManager();

        public static bool IsInitialized { get; internal set; }

        public static ICookieManager GetGlobalCookieManager() => IsInitialized ? CookieManager : null;
    }

    public interface ICompletionCallback
    {
        void OnComplete();
    }

    public interface ICookieManager
    {
        bool DeleteCookies(string url = null, string name = null);
        bool FlushStore(ICompletionCallback callback);
    }

    class CookieManager : ICookieManager
    {
        public bool DeleteCookies(string url = null, string name = null)
        {
            // A null or non-absolute url gives false and deletes nothing in this stub, whereas CEF
            // deletes every cookie when the url is empty.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return false;
            }
            foreach (Cookie cookie in Cef.Cookies.GetCookies(uri))
            {
                if (name == null || cookie.Name == name)
                {
                    // Deletion takes effect at once here, whereas CEF deletes cookies
                    // asynchronously.
                    cookie.Expired = true;
                }
            }
            return true;
        }

        public bool FlushStore(ICompletionCallback callback)
        {
            // The callback runs synchronously before this returns, whereas CEF calls it later,
            // once the store is flushed.
            callback.OnComplete();
            return true;
        }
    }

    public class RequestContextSettings
    {
        public string CachePath { get; set; }
    }

    public class RequestContext : IDisposable
    {
        public RequestContext(RequestContextSettings settings) => Directory.CreateDirectory(settings.CachePath);

        public void Dispose() { }
    }

    public class BrowserSettings { }

    public interface IWebBrowser
    {
        event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public bool IsLoading { get; init; }
    }

    public interface IRequest
    {
        string Url { get; set; }
        ResourceType ResourceType { get; }
        void SetHeaderByName(string name, string value, bool overwrite);
    }

    public class Request : IRequest
    {
        public string Url { get; set; }
        public ResourceType ResourceType { get; set; }
        public Dictionary<string, string> Headers { get; } = new();

        public void SetHeaderByName(string name, string value, bool overwrite)
        {
            if (overwrite || !Headers.ContainsKey(name))
            {
                Headers[name] = value;
            }
        }
    }

    public interface IRequestCallback : IDisposable { }

    public interface IResourceRequestHandler : IDisposable
    {
        CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback);
        void OnResourceRedirect(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl);
        bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response);
    }

    public interface IRequestHandler
    {
        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
    }

    public interface IBrowser { }
    public interface IFrame { }
    public interface IResponse { }
    public interface ICookieAccessFilter { }
    public interface IResourceHandler { }
    public interface IResponseFilter { }

    public enum CefReturnValue { Cancel, Continue }
    public enum ResourceType { MainFrame, SubFrame }
    public enum UrlRequestStatus { Success, Failed }
}

namespace CefSharp.Handler
{
    public class RequestHandler : IRequestHandler
    {
        IResourceRequestHandler IRequestHandler.GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            => GetResourceRequestHandler(chromiumWebBrowser, browser, frame, request, isNavigation, isDownload, requestInitiator, ref disableDefaultHandling);

        protected virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            => null;
    }
}
