/*
 * Backs a browser view with state driven by settings. The constructor copies the title, icon and
 * start URI from the settings into bindable properties. It also creates a request handler and
 * relays that handler's request and response notifications to WebModel, which publishes them as
 * events. Views pull the handler, the script list and the JavaScript object from this model when
 * their DataContext changes. ActivateCommand raises BuyFinished, which a window uses to close
 * itself, and then navigates to the part market view.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.WebBrowser.Helpers;
using Common.WebBrowser.Interfaces;
using Common.WebBrowser.Models;
using CefSharp;
using Prism.Commands;
using System;

namespace Common.WebBrowser.ViewModels;

public class WebViewModel : ObservableItem
{
    private readonly WebModel _model;
    private readonly IWebBrowserSettings _webBrowserSettings;
    private RequestHandler _requestHandler;

    /// <summary>
    /// This is a public delegate field, not an event. Subscribers combine handlers with +=, and it
    /// is invoked before navigation.
    /// </summary>
    public Action BuyFinished;
    
    private string _title;
    public string Title
    {
        get => _title;
        set
        {
            if (_title != value)
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }
    }
    
    private string _iconFile;
    public string IconFile
    {
        get => _iconFile;
        set
        {
            if (_iconFile != value)
            {
                _iconFile = value;
                RaisePropertyChanged(nameof(IconFile));
            }
        }
    }

    private string _browserUri;

    public string BrowserUri
    {
        get => _browserUri;
        set
        {
            if(_browserUri == value){return;}

            _browserUri = value;
            RaisePropertyChanged(nameof(BrowserUri));
        }
    }

    #region Commands
    
    private DelegateCommand _activateCommand;
    public DelegateCommand ActivateCommand => _activateCommand ??= new DelegateCommand(ActivateCommandExecute);
    
    #endregion

    public WebViewModel(IWebBrowserSettings webBrowserSettings)
    {
        _model = new WebModel();
        _webBrowserSettings = webBrowserSettings;

        Init();
    }
    
        /// <summary>
        /// Returns the handler built in the constructor. Views assign it to their browser, so every
        /// view bound to this model shares the one instance.
        /// </summary>
        public IRequestHandler GetRequestHandler()
        {
            return _requestHandler;
        }
        public List<string> GetJavaScriptList()
        {
            return _webBrowserSettings?.JavaScriptList;
        }

        public ICefJsObjectContainer GetCefJsObjectContainer()
        {
            return _webBrowserSettings.CefJsObjectContainer;
        }
    
        #region Initialization

        private void Init()
        {
            InitRequestHandler();

            Title = _webBrowserSettings.Title;
            IconFile = _webBrowserSettings.IconFile;
            BrowserUri = _webBrowserSettings.BrowserUri;
        }
        
        private void InitRequestHandler()
        {
            _requestHandler = new RequestHandler(_webBrowserSettings);
            
            // Each notification becomes an event published through WebModel, so subscribers
            // elsewhere see the URI or the response text.
            _requestHandler.OnRequest += uri => {_model.HandleUriRequest(uri);};
            
            _requestHandler.OnResponse += response => {_model.HandleWebResponse(response);};
        }

        #endregion

        #region Commands execution
        
        /// <summary>
        /// BuyFinished runs first, so a hosting WebWindow closes before navigation moves to the
        /// part market view.
        /// </summary>
        private void ActivateCommandExecute()
        {
            BuyFinished?.Invoke();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.PartMarketView);
        }

        #endregion
}
