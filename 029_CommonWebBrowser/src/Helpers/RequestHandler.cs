using System;
using System.Collections.Generic;
using System.Linq;
using CefSharp;
using Common.WebBrowser.Filters;
using Common.WebBrowser.Interfaces;

namespace Common.WebBrowser.Helpers;

/// <summary>
/// Watches the browser's traffic for the addresses the settings list: a navigation to one of them
/// is reported through OnRequest, and the body of a response from one of them through OnResponse.
/// Addresses match by their start, so a listed address also covers its query strings.
/// </summary>
public class RequestHandler : IRequestHandler
{
    private readonly IWebBrowserSettings _webBrowserSettings;

    public event Action<string> OnRequest;

    public event Action<string> OnResponse;

    public RequestHandler(IWebBrowserSettings webBrowserSettings)
    {
        _webBrowserSettings = webBrowserSettings;
    }

    public bool OnBeforeBrowse(IBrowser browser, IFrame frame, IRequest request, bool isRedirect)
    {
        if (IsListed(_webBrowserSettings.UriListToNotifyOnRequest, request.Url))
        {
            OnRequest?.Invoke(request.Url);
        }

        // False lets the navigation go on; listed addresses are only reported, never blocked.
        return false;
    }

    public IResponseFilter GetResourceResponseFilter(IBrowser browser, IFrame frame, IRequest request, IResponse response)
    {
        // Null leaves the response unfiltered.
        if (!IsListed(_webBrowserSettings.UriListToNotifyOnResponse, request.Url))
        {
            return null;
        }

        return new PassThruNotifyResponseFilter(text => OnResponse?.Invoke(text));
    }

    private static bool IsListed(List<string> uriList, string url)
    {
        return uriList != null && uriList.Any(uri => url.StartsWith(uri, StringComparison.OrdinalIgnoreCase));
    }
}
