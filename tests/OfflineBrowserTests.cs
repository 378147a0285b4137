/*
 * Checks CEFOfflineWebBrowser and CEFCookiesCleaner against a local TestServer. ProcessURL loads a
 * page and is disposed once its task completes. Its request carries no user agent. The cookie it
 * picks up is sent on a later load until ClearCookies removes it. A cancelled token surfaces as a
 * TaskCanceledException that carries that token. The tests share the stub's single Cef.Cookies
 * container, which is why they must not run side by side.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CefSharp.OffScreen;
using FTM.UI.Common.CEF;
using Xunit;

namespace FTM.UI.Common.Tests
{
    /// <summary>
    /// These tests share CEF's one cookie store, so they run one after another.
    /// </summary>
    public class OfflineBrowserTests
    {
        /// <summary>
        /// Loads /next in a fresh plain browser and returns the Cookie header the server received,
        /// or null when none was sent. Every stub browser sends through the same Cef.Cookies, so
        /// this shows what earlier loads left behind.
        /// </summary>
        static async Task<string> CookieSentToNextLoad(TestServer server)
        {
            using (var browser = new ChromiumWebBrowser(server.Url + "next"))
            {
                await new CEFOfflineWebBrowser().LoadPageAsync(browser);
            }
            return server.Requests.Last().Headers["Cookie"];
        }

        [Fact]
        public async Task ProcessURLKeepsThePagesCookies()
        {
            using var server = new TestServer();
            var offlineBrowser = new CEFOfflineWebBrowser();

            var processing = offlineBrowser.ProcessURL(server.Url + "cookie", CancellationToken.None);
            // ProcessURL hands back its task before the load is done, so the browser is not yet
            // disposed here but must be after the await.
            Assert.False(offlineBrowser.IsDisposed);
            await processing;

            Assert.True(offlineBrowser.IsDisposed);
            Assert.Null(server.Requests[0].UserAgent);
            Assert.Equal("id=1", await CookieSentToNextLoad(server));
        }

        [Fact]
        public async Task ClearCookiesDeletesTheSitesCookies()
        {
            using var server = new TestServer();
            await new CEFOfflineWebBrowser().ProcessURL(server.Url + "cookie", CancellationToken.None);

            Assert.True(CEFCookiesCleaner.ClearCookies(server.Url));
            // After ClearCookies, the next load to the same site must send no Cookie header at
            // all.
            Assert.Null(await CookieSentToNextLoad(server));
        }

        [Fact]
        public void ClearCookiesOfAValueThatIsNotAUrlIsFalse()
        {
            Assert.False(CEFCookiesCleaner.ClearCookies("not a url"));
        }

        [Fact]
        public async Task ACancelledProcessURLCarriesItsToken()
        {
            // The token is already cancelled, so ProcessURL must throw, and the exception must
            // carry this very token rather than another.
            var token = new CancellationToken(true);

            var cancelled = await Assert.ThrowsAsync<TaskCanceledException>(() => new CEFOfflineWebBrowser().ProcessURL("about:blank", token));
            Assert.Equal(token, cancelled.CancellationToken);
        }
    }
}
