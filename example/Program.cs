using System;
using System.Threading;
using FTM.UI.Common.CEF;

// Loads the page given on the command line invisibly, keeping its cookies, then clears that site's cookies.
var url = args[0];
using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
await new CEFOfflineWebBrowser().ProcessURL(url, timeout.Token);
Console.WriteLine($"Loaded {url}");
Console.WriteLine($"Cookies cleared: {CEFCookiesCleaner.ClearCookies(url)}");
