/*
 * Values the web view model reads: title, icon, start URI, scripts for main-frame loads, the
 * JavaScript-exposed object, and URI lists handed to its request handler.
 */
using System.Collections.Generic;

namespace Common.WebBrowser.Interfaces;

public interface IWebBrowserSettings
{
    string Title { get; set; }
    
    string IconFile { get; set; }
        
    string BrowserUri { get; set; }

    List<string> JavaScriptList { get; set; }

    ICefJsObjectContainer CefJsObjectContainer { get; set; }
    
    List<string> UriListToNotifyOnRequest { get; set; }

    List<string> UriListToNotifyOnResponse { get; set; }
}
