// Stand-in for CefSharp (see README.md): CEF's start, and one in-memory cookie store for every
// browser and request context.
using System;
using System.IO;
using System.Net;

namespace CefSharp
{
    public static class Cef
    {
        internal static readonly CookieContainer Cookies = new CookieContainer();
        static readonly ICookieManager CookieManager = new CookieManager();

        public static bool IsInitialized { get; internal set; }

        public static ICookieManager GetGlobalCookieManager()
        {
            return IsInitialized ? CookieManager : null;
        }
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
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return false;
            }
            foreach (Cookie cookie in Cef.Cookies.GetCookies(uri))
            {
                if (name == null || cookie.Name == name)
                {
                    cookie.Expired = true;
                }
            }
            return true;
        }

        public bool FlushStore(ICompletionCallback callback)
        {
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
        public RequestContext(RequestContextSettings settings)
        {
            Directory.CreateDirectory(settings.CachePath);
        }

        public void Dispose()
        {
        }
    }

    public class BrowserSettings
    {
    }
}
