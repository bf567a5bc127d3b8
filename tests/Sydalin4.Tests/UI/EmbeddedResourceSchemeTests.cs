/*
 * Drives the embedded-resource scheme handler the way the browser would. A factory built from a
 * scheme description creates a handler for each request. ProcessRequest must call its callback's
 * Continue before headers are read, and ReadResponse is then called until it returns false. The
 * streamed page is compared with the same manifest resource read directly from the test assembly.
 * A name with no resource must be refused at ProcessRequest. Small interface implementations
 * supply the URL, receive the headers and record Continue.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using CefSharp;
using Common.WebBrowser.Helpers;
using Common.WebBrowser.Interfaces;
using Xunit;

namespace Sydalin4.Tests.UI
{
    public class EmbeddedResourceSchemeTests
    {
        [Fact]
        public void TheSchemeServesAnEmbeddedPageInBlocksAndDeclinesAnUnknownOne()
        {
            var factory = new EmbeddedResourceSchemeHandlerFactory(new TestPages());
            var request = new Request("testpages://app/index.html");
            var handler = factory.Create(null, null, "testpages", request);
            var callback = new Callback();

            Assert.True(handler.ProcessRequest(request, callback));
            // Headers are asked for only after Continue has been called, and the test waits at
            // most five seconds for it.
            Assert.True(callback.Continued.Wait(5000));

            var response = new Response();
            handler.GetResponseHeaders(response, out var length, out var redirectUrl);
            Assert.Equal(200, response.StatusCode);
            Assert.Equal("text/html", response.MimeType);
            Assert.Null(redirectUrl);

            // A small output block makes the page come over several reads.
            var page = new MemoryStream();
            var block = new byte[16];
            // Each read gets a fresh stream over the same 16 bytes and its own callback, and only
            // bytesRead bytes of each block are kept.
            while (handler.ReadResponse(new MemoryStream(block), out var bytesRead, new Callback()))
            {
                page.Write(block, 0, bytesRead);
            }

            string expected;
            using (var stream = typeof(EmbeddedResourceSchemeTests).Assembly.GetManifestResourceStream("Sydalin4.Tests.Web.index.html"))
            using (var reader = new StreamReader(stream))
            {
                expected = reader.ReadToEnd();
            }

            // The header length is compared with the character count of the text, which equals its
            // byte count only while the page is ASCII.
            Assert.Equal(expected.Length, length);
            Assert.Equal(expected, Encoding.UTF8.GetString(page.ToArray()));

            var unknown = new Request("testpages://app/missing.html");
            Assert.False(factory.Create(null, null, "testpages", unknown).ProcessRequest(unknown, new Callback()));
        }

        /// <summary>
        /// The test relies on the prefix plus the requested file name forming the resource name, so
        /// index.html maps to Sydalin4.Tests.Web.index.html.
        /// </summary>
        private class TestPages : IEmbeddedResourceSchemeInfo
        {
            public string SchemeName => "testpages";

            public string ResourcesPath => "Sydalin4.Tests.Web.";

            public Assembly ResourcesAssembly => typeof(TestPages).Assembly;
        }

        private class Request : IRequest
        {
            public Request(string url)
            {
                Url = url;
            }

            public string Url { get; }
        }

        private class Response : IResponse
        {
            public int StatusCode { get; set; }

            public string StatusText { get; set; }

            public string MimeType { get; set; }
        }

        private class Callback : ICallback
        {
            /// <summary>
            /// It is set once Continue is called, so a waiting test can tell that processing
            /// finished.
            /// </summary>
            public ManualResetEventSlim Continued { get; } = new ManualResetEventSlim();

            public void Continue()
            {
                Continued.Set();
            }

            public void Dispose()
            {
            }
        }
    }
}
