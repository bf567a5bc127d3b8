/*
 * Checks the request handler that a WebViewModel builds from its browser settings. A navigation
 * covered by the request list, here the listed address with a query appended, is published as
 * UriRequested. A response from an address under the response list gets a filter that copies the
 * body unchanged and publishes it as WebResponseReceived. Both subscriptions pass true to keep the
 * subscriber reference alive, so the list Add delegates survive the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using CefSharp;
using Common.Infrastructure.Logics;
using Common.WebBrowser.Interfaces;
using Common.WebBrowser.ViewModels;
using Xunit;
using static Common.Infrastructure.Events.WebEvents;

namespace Sydalin4.Tests.UI
{
    public class WebRequestHandlerTests
    {
        [Fact]
        public void ListedAddressesArePublishedAndTheirResponseBodiesPassThroughUnchanged()
        {
            var requested = new List<string>();
            var responses = new List<string>();
            var events = EventContainer.EventInstance.EventAggregator;
            events.GetEvent<UriRequested>().Subscribe(requested.Add, true);
            events.GetEvent<WebResponseReceived>().Subscribe(responses.Add, true);

            var settings = new Settings
            {
                UriListToNotifyOnRequest = new List<string> { "https://store.example/thanks" },
                UriListToNotifyOnResponse = new List<string> { "https://store.example/api/" }
            };
            var handler = new WebViewModel(settings).GetRequestHandler();

            // OnBeforeBrowse returns false in both cases, so listed and unlisted navigations alike
            // go ahead, and only the listed one is published.
            Assert.False(handler.OnBeforeBrowse(null, null, new Request("https://store.example/thanks?order=7"), false));
            Assert.False(handler.OnBeforeBrowse(null, null, new Request("https://store.example/cart"), false));
            Assert.Equal(new List<string> { "https://store.example/thanks?order=7" }, requested);

            // An address outside the response list gets no filter, and its response is left as it
            // is.
            Assert.Null(handler.GetResourceResponseFilter(null, null, new Request("https://store.example/cart"), null));
            var filter = handler.GetResourceResponseFilter(null, null, new Request("https://store.example/api/order"), null);

            var body = Encoding.UTF8.GetBytes("{\"order\":7,\"paid\":true}");
            var dataIn = new MemoryStream(body);
            var dataOut = new MemoryStream();
            // The whole body fits in one call, so everything is read and written at once, as the
            // counts below confirm.
            filter.Filter(dataIn, out var dataInRead, dataOut, out var dataOutWritten);

            Assert.Equal(body.Length, dataInRead);
            Assert.Equal(body.Length, dataOutWritten);
            Assert.Equal(body, dataOut.ToArray());
            // CanRead stays true only if the filter did not dispose the input stream, which
            // belongs to the caller.
            Assert.True(dataIn.CanRead);
            // The published text equals the original JSON body.
            Assert.Equal(new List<string> { "{\"order\":7,\"paid\":true}" }, responses);
        }

        private class Settings : IWebBrowserSettings
        {
            public string Title { get; set; }

            public string IconFile { get; set; }

            public string BrowserUri { get; set; }

            public List<string> JavaScriptList { get; set; }

            public ICefJsObjectContainer CefJsObjectContainer { get; set; }

            public List<string> UriListToNotifyOnRequest { get; set; }

            public List<string> UriListToNotifyOnResponse { get; set; }
        }

        private class Request : IRequest
        {
            public Request(string url)
            {
                Url = url;
            }

            public string Url { get; }
        }
    }
}
