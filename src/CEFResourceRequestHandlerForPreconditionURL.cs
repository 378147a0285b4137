/*
 * Handles resource requests for a browser by setting only the User-Agent header from a
 * MyChromiumWebBrowser override. Every other hook returns null or false or does nothing, so CEF
 * keeps its default handling of cookies, content, redirects and responses. Unlike
 * CEFResourceRequestHandler, this class rewrites no URL and keeps no list of redirects.
 */
using System;
using CefSharp;

namespace FTM.UI.Common.CEF
{
    public class CEFResourceRequestHandlerForPreconditionURL : IResourceRequestHandler
    {
        public ICookieAccessFilter GetCookieAccessFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return null;
        }

        public IResourceHandler GetResourceHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return null;
        }

        public IResponseFilter GetResourceResponseFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }

        public CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            try
            {
                // The cast yields null for other browser types, and those requests keep their
                // headers.
                var webBrowser = chromiumWebBrowser as MyChromiumWebBrowser;
                // As in the main handler, only browsers with a non-empty override get the header,
                // and the callback is only released.
                using (callback)
                {
                    if (webBrowser != null && !string.IsNullOrEmpty(webBrowser.OverriddenUserAgent))
                    {
                        // The true argument replaces any existing User-Agent header.
                        request.SetHeaderByName("User-Agent", webBrowser.OverriddenUserAgent, true);
                    }
                }
            }
            catch
            {
                // ignored
            }

            // The request continues even when setting the header threw.
            return CefReturnValue.Continue;
        }

        public bool OnProtocolExecution(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return false;
        }

        public void OnResourceLoadComplete(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
        }

        public void OnResourceRedirect(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
        {
        }

        /// <summary>
        /// False lets the response through without restarting the request.
        /// </summary>
        public bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
			return false;
        }

        /// <summary>
        /// Disposal goes through this virtual method so a subclass can add cleanup.
        /// </summary>
        protected virtual void Dispose()
        {
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
