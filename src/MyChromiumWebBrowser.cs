using CefSharp.OffScreen;

namespace FTM.UI.Common.CEF
{
    /// <summary>
    /// The app's off-screen browser; the request handlers send OverriddenUserAgent when it is set.
    /// </summary>
    public class MyChromiumWebBrowser : ChromiumWebBrowser
    {
        public MyChromiumWebBrowser(string address = "") : base(address)
        {
        }

        public string OverriddenUserAgent { get; set; }
    }
}
