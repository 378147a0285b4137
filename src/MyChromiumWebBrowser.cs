using CefSharp;
using CefSharp.OffScreen;

namespace FTM.UI.Common.CEF
{
    /// <summary>
    /// The app's off-screen browser: bound objects keep their C# names in script, and the request
    /// handlers send OverriddenUserAgent when it is set.
    /// </summary>
    public class MyChromiumWebBrowser : ChromiumWebBrowser
    {
        public MyChromiumWebBrowser(string address = "") : base(address)
        {
            JavascriptObjectRepository.NameConverter = new CEFJSNameConverter();
        }

        public string OverriddenUserAgent { get; set; }

        /// <summary>
        /// A bound method that throws gives script null.
        /// </summary>
        public void RegisterJsObject(string name, object objectToBind)
        {
            JavascriptObjectRepository.Register(name, objectToBind, true, new BindingOptions { MethodInterceptor = new JavaScriptMethodInterceptor() });
        }
    }
}
