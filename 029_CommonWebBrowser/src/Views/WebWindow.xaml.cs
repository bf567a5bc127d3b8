/*
 * Window version of the browser control. It wires the request handler, the main-frame scripts and
 * the JavaScript object from its DataContext in the same way. In addition, it sets the
 * accept-language list from the current culture and closes itself when the view model raises
 * BuyFinished. Its script handler reads the _viewModel field at load time rather than a captured
 * model, and does nothing while that field is null.
 */
using System;
using System.Windows;
using Common.Localizer;
using Common.WebBrowser.ViewModels;

namespace Common.WebBrowser.Views;

public partial class WebWindow
{
    private WebViewModel _viewModel;
    private EventHandler<CefSharp.FrameLoadEndEventArgs> _runScriptsOnLoad;
    
    public WebWindow()
    {
        InitializeComponent();

        browser.MenuHandler = new Helpers.ContextMenuHandler();
        browser.BrowserSettings = new CefSharp.BrowserSettings
        {
            OffScreenTransparentBackground = false,
            AcceptLanguageList = Translator.Instance.GetCurrentCulture().TextInfo.CultureName
        };
        
        UseLayoutRounding = true;

        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _viewModel = DataContext as WebViewModel;
        
        if(_viewModel is null) {return;}

        // Each model that is assigned gets this window's close handler added to its BuyFinished.
        _viewModel.BuyFinished += OnBuyFinished;
        
        browser.RequestHandler = _viewModel.GetRequestHandler();

        // The handler added for an earlier view model is taken off first, so the scripts run once
        // a load.
        browser.FrameLoadEnd -= _runScriptsOnLoad;
        _runScriptsOnLoad = (o, args) =>
        {
            var viewModel = _viewModel;
            if (!args.Frame.IsMain || viewModel is null) {return;}

            foreach (var script in viewModel.GetJavaScriptList())
            {
                browser.ExecuteScriptAsync(script);
            }
        };
        browser.FrameLoadEnd += _runScriptsOnLoad;
        
        var jsObjectContainer = _viewModel.GetCefJsObjectContainer();
        
        browser.RegisterJsObject(jsObjectContainer.JsClassName, jsObjectContainer.GetCefJsObject());
    }

    private void OnBuyFinished()
    {
        // Dispatcher.Invoke runs Close on the window's thread and blocks until it has run, so the
        // window is closed before the caller goes on to navigate.
        Dispatcher?.Invoke(new Action(Close));
    }
}
