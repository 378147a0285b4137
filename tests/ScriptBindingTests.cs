/*
 * Binds a Bound object as app through MyChromiumWebBrowser.RegisterJsObject and calls it as page
 * script would. The checks are that method and returned property names stay as in C#, and that a
 * method which throws gives null instead of an exception.
 */
using System;
using System.Collections.Generic;
using FTM.UI.Common.CEF;
using Xunit;

namespace FTM.UI.Common.Tests
{
    public class ScriptBindingTests
    {
        public class Bound
        {
            public object GetPerson(string fullName) => new { FullName = fullName };

            public string Fail() => throw new InvalidOperationException();
        }

        readonly MyChromiumWebBrowser _browser = new MyChromiumWebBrowser();

        public ScriptBindingTests()
        {
            _browser.RegisterJsObject("app", new Bound());
        }

        [Fact]
        public void BoundObjectsKeepTheirCSharpNames()
        {
            var person = (IDictionary<string, object>)_browser.JavascriptObjectRepository.CallFromScript("app", "GetPerson", "Ann Lee");

            Assert.Equal("Ann Lee", person["FullName"]);
            // The camelCase name the stub would use without a converter must not be found, which
            // shows the app's converter keeps C# names.
            Assert.Throws<MissingMethodException>(() => _browser.JavascriptObjectRepository.CallFromScript("app", "getPerson", "Ann Lee"));
        }

        [Fact]
        public void ABoundMethodThatThrowsGivesNull()
        {
            Assert.Null(_browser.JavascriptObjectRepository.CallFromScript("app", "Fail"));
        }
    }
}
