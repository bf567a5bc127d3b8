/*
 * Code-behind for a browser control that wires itself to whichever WebViewModel becomes its
 * DataContext. It takes the model's request handler, replaces its FrameLoadEnd handler with one
 * that runs the model's scripts after each main-frame load, and registers the model's JavaScript
 * object. The context menu handler and the opaque background are set once, in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Common.WebBrowser.Filters;
using Common.WebBrowser.ViewModels;

namespace Common.WebBrowser.Views;

public partial class WebControl
{
    private System.EventHandler<CefSharp.FrameLoadEndEventArgs> _runScriptsOnLoad;

    public WebControl()
    {
        InitializeComponent();
        
        browser.MenuHandler = new Helpers.ContextMenuHandler();
        browser.BrowserSettings = new CefSharp.BrowserSettings
        {
            OffScreenTransparentBackground = false
        };
        
        UseLayoutRounding = true;
        
        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if(!(DataContext is WebViewModel vm)) {return;}
        
        browser.RequestHandler = vm.GetRequestHandler();
        
        // Only the main frame triggers the scripts; the handler of an earlier view model is taken
        // off first, so the scripts run once a load.
        browser.FrameLoadEnd -= _runScriptsOnLoad;
        // The lambda captures vm, so the scripts always come from the model that was current when
        // the handler was attached.
        _runScriptsOnLoad = (o, args) =>
        {
            if (!args.Frame.IsMain) {return;}

            foreach (var script in vm.GetJavaScriptList())
            {
                browser.ExecuteScriptAsync(script);
            }
        };
        browser.FrameLoadEnd += _runScriptsOnLoad;

        var jsObjectContainer = vm.GetCefJsObjectContainer();
        
        browser.RegisterJsObject(jsObjectContainer.JsClassName, jsObjectContainer.GetCefJsObject());
    }
    
}
