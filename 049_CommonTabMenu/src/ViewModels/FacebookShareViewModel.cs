/*
 * Drives the Facebook share dialog. On construction it sets the title and icon, makes a small
 * preview of the current render and tries a stored access token; if that fails, it points
 * BrowserUri at the model's login page. Each navigation reported through NavigatedCommand is
 * parsed into an OAuth result: success stores the token and user name and hides the browser,
 * "access_denied" asks the window to close, and other errors are shown in a message box.
 * ShareCommand posts the status text and the full current image with the stored token.
 */
using System;
using Prism.Commands;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.TabMenu.Models;
using Facebook;
using System.Windows.Navigation;

namespace Common.TabMenu.ViewModels
{
/// <summary>
/// Implements application's logic for the 'Share to Facebook' dialog.
/// </summary>
public class FacebookShareViewModel : ShareBaseViewModel
{
  #region Constructors

  public FacebookShareViewModel(IRenderManager renderManager)
  {
    _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));

    // Init must run after _renderManager is assigned, because it reads the current image from it.
    Init();
  }

  #endregion Constructors

  #region Properties


  /// <summary>
  /// True while the login or logout page should be visible; cleared once a token yields a user.
  /// </summary>
  private bool _isShowBrowser;

  private Uri _browserUri;
  public Uri BrowserUri
  {
    get { return _browserUri; }
    set
    {
      _browserUri = value;
      RaisePropertyChanged(nameof(BrowserUri));
    }
  }

  /// <summary>
  /// Raised to ask the view to close the window, after an "access_denied" login or a share with an
  /// empty result.
  /// </summary>
  private bool _isCloseShareWindow;

  private bool _isUserLogin;

  private string _userInfo;
  public string UserInfo
  {
    get => _userInfo;
    set
    {
      _userInfo = value;
      RaisePropertyChanged(nameof(UserInfo));
    }
  }

  /// <summary>
  /// Free text sent as the message of the shared photo.
  /// </summary>
  private string _status;
  public string Status
  {
    get => _status;
    set
    {
      _status = value;
      RaisePropertyChanged(nameof(Status));
    }
  }

  /// <summary>
  /// Preview only; ShareCommandExecute fetches the full-size image again.
  /// </summary>
  private BitmapSource _shareImage;
  public BitmapSource ShareImage
  {
    get { return _shareImage; }
    set
    {
      _shareImage = value;
      RaisePropertyChanged(nameof(ShareImage));
    }
  }
  public bool IsCloseShareWindow
  {
    get { return _isCloseShareWindow; }
    set
    {
      _isCloseShareWindow = value;
      RaisePropertyChanged(nameof(IsCloseShareWindow));
    }
  }

  public bool IsShowBrowser
  {
    get { return _isShowBrowser; }
    set
    {
      _isShowBrowser = value;
      RaisePropertyChanged(nameof(IsShowBrowser));
    }
  }

  public bool IsUserLogin
  {
    get { return _isUserLogin; }
    set
    {
      _isUserLogin = value;
      RaisePropertyChanged(nameof(IsUserLogin));
    }
  }
  #endregion Properties

  #region .Commdands

  private DelegateCommand<NavigationEventArgs> _navigatedCommand;
  /// <summary>
  /// Command triggers in browser's navigate event.
  /// </summary>
  public DelegateCommand<NavigationEventArgs> NavigatedCommand
  {
    get
    {
      if (_navigatedCommand == null)
      {
        // Created on first access and reused afterwards, so bindings always see the same command
        // instance.
        _navigatedCommand = new DelegateCommand<NavigationEventArgs>(NavigatedCommandExecute);
      }

      return _navigatedCommand;
    }
  }

  private DelegateCommand _shareCommand;
  /// <summary>
  /// Share rendered image to Facebook.
  /// </summary>
  public DelegateCommand ShareCommand
  {
    get
    {
      if (_shareCommand == null)
      {
        _shareCommand = new DelegateCommand(ShareCommandExecute);
      }

      return _shareCommand;
    }
  }

  private DelegateCommand _logOutCommand;
  public DelegateCommand LogOutCommand
  {
    get
    {
      if (_logOutCommand == null)
      {
        _logOutCommand = new DelegateCommand(LogOutCommandExecute);
      }
      return _logOutCommand;
    }
  }

  #endregion .Commands

  #region Private methods

  /// <summary>
  /// Initialize models and variables.
  /// </summary>
  private void Init()
  {
    Title = TranslatorExtension.Translate("Share to Facebook");
    IconFile = PrepareImageHelper.IconForShare("pack://application:,,,/Common.TabMenu;component/Resources/share_facebook_icon@2x.png");
    Status = "";
    IsUserLogin = false;
    IsShowBrowser = true;
    _model = new FacebookShareModel();
    // The preview is scaled down from the image the render manager currently holds.
    ShareImage = PrepareImageHelper.ConvertToSmallImage(_renderManager.GetImageCurrent().Image, 185);

    // With a usable stored token the dialog opens logged in with the browser hidden; otherwise the
    // browser goes to the login page.
    if (!CheckAccessToken())
      LoginUser();

  }

  private void LoginUser()
  {
    BrowserUri = _model.GetLoginUrl();
  }

  private void LogOutCommandExecute()
  {
    IsUserLogin = false;
    IsShowBrowser = true;
    // The logout URL is built from the token currently held, so a later navigation is parsed by
    // NavigatedCommandExecute like any other.
    BrowserUri = _model.GetLogOutUrl(_accessToken);
  }

  private bool CheckAccessToken()
  {
    var accessToken = _model.LoadAccessToken();

    // A missing or empty stored token returns false and leaves every property unchanged.
    if (string.IsNullOrEmpty(accessToken))
      return false;

    // The token counts as valid only if it resolves to a non-empty user name.
    var userName = _model.GetUserName(accessToken);
    if (string.IsNullOrEmpty(userName))
      return false;

    // State is changed only after both checks have passed.
    _accessToken = accessToken;
    UserInfo = userName;
    IsUserLogin = true;
    IsShowBrowser = false;

    return true;
  }

  private void UserLoginExecute(FacebookOAuthResult oauthResult)
  {
    // A null parse result leaves the dialog unchanged.
    if (oauthResult == null)
      return;

    if (oauthResult.IsSuccess)
    {
      IsShowBrowser = false;

      _accessToken = _model.GetAccessToken(oauthResult);

      UserInfo = _model.GetUserName(_accessToken);

      IsUserLogin = true;
    }
    else
    {
      // Denial closes the window silently; any other error keeps the dialog open and shows its
      // description.
      if (oauthResult.Error == "access_denied")
      {
        IsCloseShareWindow = true;
      }
      else
      {
        MessageBox.Show(oauthResult.ErrorDescription);
      }
    }
  }

  private void ShareCommandExecute()
  {
    // A non-empty result is shown to the user and the window stays open; an empty one closes it.
    var result = _model.SharePhoto(_accessToken, Status, _renderManager.GetImageCurrent().Image);
    if (!string.IsNullOrEmpty(result))
    {
      MessageBox.Show(result);
    }
    else
    {
      IsCloseShareWindow = true;
    }
  }

  private void NavigatedCommandExecute(NavigationEventArgs args)
  {
    // Every navigation goes through the parser, including the logout page.
    var oauthResult = _model.ParseOAuthResult(args.Uri);
    UserLoginExecute(oauthResult);
  }




  #endregion

  #region Fields

  IRenderManager _renderManager;

  /// <summary>
  /// Set by CheckAccessToken or a successful login; read by sharing and logout.
  /// </summary>
  string _accessToken;

  #region .Models

  FacebookShareModel _model;

  #endregion

  #endregion Fields

}
}
