using CefSharp;
using CefSharp.Handler;

namespace FTM.UI.Common.CEF
{
    /// <summary>
    /// Hands each request of the app's browsers to a new CEFResourceRequestHandler.
    /// </summary>
    public class CEFRequestHandler : RequestHandler
    {
        protected override IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return new CEFResourceRequestHandler();
        }
    }
}
