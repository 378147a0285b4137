/*
 * Handles CEF resource requests for a browser by setting a User-Agent override, tagging certain
 * main-frame search URLs with an ftm=1 query parameter, and recording redirects.
 * OnBeforeResourceLoad and OnResourceResponse both run TryUpdateUrl, and a true result from the
 * response hook makes CEF restart the request with the rewritten URL. Exceptions in both hooks are
 * swallowed so the load goes on unchanged. The remaining hooks return null or false, leaving CEF's
 * default handling in place.
 */
using System;
using CefSharp;
using System.Collections.Generic;
using System.Linq;

namespace FTM.UI.Common.CEF
{
    internal class CEFResourceRequestHandler : IResourceRequestHandler
    {
        /// <summary>
        /// Gets the pre-redirect URL of each redirect in arrival order. Nothing in this class
        /// clears it.
        /// </summary>
        public readonly List<string> RedirectedList = new List<string>();

        public ICookieAccessFilter GetCookieAccessFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return null;
        }

        public CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            try
            {
                // Browsers of any other type get no header change.
                var webBrowser = chromiumWebBrowser as MyChromiumWebBrowser;
                if (webBrowser != null && !string.IsNullOrEmpty(webBrowser.OverriddenUserAgent))
                {
                    // The true argument replaces any User-Agent already on the request.
                    request.SetHeaderByName("User-Agent", webBrowser.OverriddenUserAgent, true);
                }

                // The return value continues the request, with its URL rewritten or not, so the
                // callback is only released.
                using (callback)
                {
                    TryUpdateUrl(request);
                }
            }
            catch
            {
                // ignored
            }

            return CefReturnValue.Continue;
        }

        public IResourceHandler GetResourceHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return null;
        }

        public void OnResourceRedirect(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
        {
            RedirectedList.Add(request.Url);
        }

        public bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            try
            {
                // After one rewrite the URL contains ftm=1, so the restarted request returns false
                // here and does not restart again.
                if (TryUpdateUrl(request))
                {
                    return true;
                }
            }
            catch
            {
                // ignored
            }

            return false;
        }

        private bool TryUpdateUrl(IRequest request)
        {
            // A null request yields a null resource type and is left alone, as are subframe and
            // subresource requests.
            if (request?.ResourceType != ResourceType.MainFrame)
            {
                return false;
            }

            // A URL that Uri cannot parse throws here; both callers catch it and leave the request
            // as it is.
            var url = new Uri(request.Url);

            if (!UnderstandsQueryParams(url))
            {
                return false;
            }

            // The "search" and "ftm=1" checks run on the whole URL string, so a match in the host,
            // path or query counts. For example, a matching host with path /search and no query
            // becomes /search?ftm=1, while ?q=1 becomes ?q=1&ftm=1.
            if (url.Host.Contains("ancestry.") && url.OriginalString.Contains("search") && !url.OriginalString.Contains("ftm=1"))
            {
                string separator = url.Query == string.Empty ? "?" : "&";
                request.Url += separator + "ftm=1";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rejects javascript: URLs, about: URLs and paths ending in a download-type extension, so
        /// none of these is rewritten.
        /// </summary>
        private static bool UnderstandsQueryParams(Uri uri)
        {
            // Uri.Scheme is lowercase, so the case-sensitive comparison also catches JavaScript:
            // written in other casing.
            var scheme = uri.Scheme;

            return
                !(scheme.Equals("javascript")
                || uri.ToString().StartsWith(@"about:", StringComparison.OrdinalIgnoreCase)
                || IsFileUrl(uri.AbsolutePath));
        }

        private static bool IsFileUrl(string url)
        {
            var fileExtensions = new string[] { ".exe", ".zip", ".pdf", ".doc", ".xls", ".ppt", ".ocx", ".cab" };
            // The match is on the end of the URL's path, so a query string after the file name
            // does not hide it.
            return fileExtensions.Any(ext => url.EndsWith(ext, StringComparison.OrdinalIgnoreCase));
        }

        public IResponseFilter GetResourceResponseFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }
        public void OnResourceLoadComplete(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
        }

        /// <summary>
        /// False means CEF does not hand unknown protocols to the operating system.
        /// </summary>
        public bool OnProtocolExecution(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return false;
        }

        protected virtual void Dispose()
        {
        }

        /// <summary>
        /// Routes disposal through the virtual method so a subclass can override it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
