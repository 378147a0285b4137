// Stand-in for CefSharp (see README.md): a request and its handlers.
using System;
using System.Collections.Generic;

namespace CefSharp
{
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
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public void SetHeaderByName(string name, string value, bool overwrite)
        {
            if (overwrite || !Headers.ContainsKey(name))
            {
                Headers[name] = value;
            }
        }
    }

    public interface IRequestCallback
    {
        void Continue(bool allow);
    }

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
        {
            return GetResourceRequestHandler(chromiumWebBrowser, browser, frame, request, isNavigation, isDownload, requestInitiator, ref disableDefaultHandling);
        }

        protected virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return null;
        }
    }
}
