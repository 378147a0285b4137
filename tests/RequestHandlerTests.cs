/*
 * Checks the request handlers. The app browser's user agent goes on every hop of a redirect.
 * CEFResourceRequestHandler adds ftm=1 only to main-frame ancestry.com search pages, returns true
 * only when it rewrote, and records each URL that redirected. The precondition handler sets only
 * the user agent. Neither handler hands an external protocol to the system.
 */
using System.Threading.Tasks;
using CefSharp;
using FTM.UI.Common.CEF;
using Xunit;

namespace FTM.UI.Common.Tests
{
    public class RequestHandlerTests
    {
        [Fact]
        public async Task AppBrowserSendsItsUserAgentThroughRedirects()
        {
            using var server = new TestServer();
            // The /to/page path makes the server redirect to /page, so two requests are expected,
            // and both must carry FTM/1 through the handlers CEFRequestHandler supplies.
            using (var browser = new MyChromiumWebBrowser(server.Url + "to/page") { OverriddenUserAgent = "FTM/1", RequestHandler = new CEFRequestHandler() })
            {
                await new CEFOfflineWebBrowser().LoadPageAsync(browser);
            }

            Assert.Equal(2, server.Requests.Count);
            Assert.All(server.Requests, request => Assert.Equal("FTM/1", request.UserAgent));
        }

        [Theory]
        [InlineData("https://ancestry.com/search", ResourceType.MainFrame, "https://ancestry.com/search?ftm=1")]
        [InlineData("https://ancestry.com/search?q=x", ResourceType.MainFrame, "https://ancestry.com/search?q=x&ftm=1")]
        [InlineData("https://ancestry.com/search?ftm=1", ResourceType.MainFrame, null)]
        [InlineData("https://ancestry.com/search", ResourceType.SubFrame, null)]
        [InlineData("https://example.com/search", ResourceType.MainFrame, null)]
        [InlineData("javascript://ancestry.com/search", ResourceType.MainFrame, null)]
        [InlineData("about://ancestry.com/search", ResourceType.MainFrame, null)]
        [InlineData("https://ancestry.com/search/a.pdf", ResourceType.MainFrame, null)]
        [InlineData("https://ancestry.com/search/a.pdf?id=1", ResourceType.MainFrame, null)]
        public void FtmIsAddedOnlyToMainFrameAncestrySearchPages(string url, ResourceType resourceType, string rewritten)
        {
            var request = new Request { Url = url, ResourceType = resourceType };

            // True from OnResourceResponse means the URL was rewritten, and the stub browser then
            // requests it again, so the return value must match whether a rewrite is expected.
            Assert.Equal(rewritten != null, new CEFResourceRequestHandler().OnResourceResponse(null, null, null, request, null));
            Assert.Equal(rewritten ?? url, request.Url);
        }

        [Fact]
        public void RedirectedListHoldsEachUrlBeforeItsRedirectInOrder()
        {
            var handler = new CEFResourceRequestHandler();
            foreach (var url in new[] { "https://a.com/", "https://b.com/" })
            {
                var newUrl = url + "next";
                handler.OnResourceRedirect(null, null, null, new Request { Url = url }, null, ref newUrl);
            }

            // Each entry is the URL redirected away from, not its target, and entries keep the
            // order of the calls.
            Assert.Equal(new[] { "https://a.com/", "https://b.com/" }, handler.RedirectedList);
        }

        [Fact]
        public void PreconditionHandlerSetsOnlyTheUserAgent()
        {
            using var browser = new MyChromiumWebBrowser { OverriddenUserAgent = "FTM/1" };
            var request = new Request { Url = "https://ancestry.com/search", ResourceType = ResourceType.MainFrame };
            var handler = new CEFResourceRequestHandlerForPreconditionURL();

            // OnBeforeResourceLoad copies the browser's OverriddenUserAgent into the User-Agent
            // header. OnResourceResponse, even for an ancestry search URL, must then return false
            // and leave the URL unchanged.
            handler.OnBeforeResourceLoad(browser, null, null, request, null);

            Assert.False(handler.OnResourceResponse(browser, null, null, request, null));
            Assert.Equal("FTM/1", request.Headers["User-Agent"]);
            Assert.Equal("https://ancestry.com/search", request.Url);
        }

        [Fact]
        public void ExternalProtocolsAreNotHandedToTheSystem()
        {
            var request = new Request { Url = "mailto:a@example.com" };

            Assert.False(new CEFResourceRequestHandler().OnProtocolExecution(null, null, null, request));
            Assert.False(new CEFResourceRequestHandlerForPreconditionURL().OnProtocolExecution(null, null, null, request));
        }
    }
}
