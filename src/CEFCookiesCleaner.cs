/*
 * Deletes a host's cookies through CEF's global cookie manager, returning false when no manager
 * exists.
 */
using CefSharp;

namespace FTM.UI.Common.CEF
{
    public class CEFCookiesCleaner
    {
        public static bool ClearCookies(string host)
        {
            if (!Cef.IsInitialized)
            {
                _ = new MyChromiumWebBrowser();
            }
            return Cef.GetGlobalCookieManager()?.DeleteCookies(host) ?? false;
        }
    }
}
