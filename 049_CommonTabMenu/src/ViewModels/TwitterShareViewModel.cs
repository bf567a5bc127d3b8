/*
 * Runs the Twitter share window. Init loads the kept user data; a returned user name shows the
 * signed-in user, otherwise the embedded browser opens the sign-in page. Every page the browser
 * reaches goes through NavigatedCommandExecute, which hands its address to the model and, once a
 * verifier and a user name come back, shows the user. Sharing posts the Status text together with
 * the current full image and closes the window only when the post succeeds; signing out forgets
 * the user and loads the sign-out page. Errors raised by the model are shown in message boxes.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.TabMenu.Models;
using Prism.Commands;

namespace Common.TabMenu.ViewModels
{
public class TwitterShareViewModel : ShareBaseViewModel
{
  #region Constructors

  public TwitterShareViewModel(IRenderManager renderManager)
  {
    // Init reads the current image through this field, so it must be assigned before Init runs.
    _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
    Init();
  }

  #endregion Constructors

  #region Properties

  private Uri _browserUri;
  /// <summary>
  /// Set to the sign-in page by Init and to the sign-out page on log out; the setter raises a
  /// change even when the same address is set again.
  /// </summary>
  public Uri BrowserUri
  {
    get { return _browserUri; }
    set
    {
      _browserUri = value;
      RaisePropertyChanged(nameof(BrowserUri));
    }
  }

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

  private string _status;
  /// <summary>
  /// The text typed by the user, sent as the post's message by ShareCommandExecute.
  /// </summary>
  public string Status
  {
    get => _status;
    set
    {
      _status = value;
      RaisePropertyChanged(nameof(Status));
    }
  }

  private BitmapSource _shareImage;
  /// <summary>
  /// Only a small preview for the window; the post itself uses the full current image.
  /// </summary>
  public BitmapSource ShareImage
  {
    get { return _shareImage; }
    set
    {
      _shareImage = value;
      RaisePropertyChanged(nameof(ShareImage));
    }
  }

  private bool _isCloseShareWindow;
  /// <summary>
  /// Set to true only after a successful post.
  /// </summary>
  public bool IsCloseShareWindow
  {
    get { return _isCloseShareWindow; }
    set
    {
      _isCloseShareWindow = value;
      RaisePropertyChanged(nameof(IsCloseShareWindow));
    }
  }

  private bool _isShowBrowser;
  /// <summary>
  /// Init, SetUser and LogOutCommandExecute always set this to the opposite of IsUserLogin, so
  /// either the browser or the signed-in user is shown.
  /// </summary>
  public bool IsShowBrowser
  {
    get { return _isShowBrowser; }
    set
    {
      _isShowBrowser = value;
      RaisePropertyChanged(nameof(IsShowBrowser));
    }
  }

  private bool _isUserLogin;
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
  /// Each command is created on its first read and then reused.
  /// </summary>
  public DelegateCommand<NavigationEventArgs> NavigatedCommand =>
    _navigatedCommand ?? (_navigatedCommand = new DelegateCommand<NavigationEventArgs>(NavigatedCommandExecute));

  private DelegateCommand _shareCommand;
  public DelegateCommand ShareCommand => _shareCommand ?? (_shareCommand = new DelegateCommand(ShareCommandExecute));

  private DelegateCommand _logOutCommand;
  public DelegateCommand LogOutCommand => _logOutCommand ?? (_logOutCommand = new DelegateCommand(LogOutCommandExecute));

  #endregion .Commands

  #region Private methods

  private void Init()
  {
    Title = TranslatorExtension.Translate("Share to Twitter");
    IconFile = PrepareImageHelper.IconForShare("pack://application:,,,/Common.TabMenu;component/Resources/share_twitter_icon@2x.png");
    Status = "";
    IsUserLogin = false;
    IsShowBrowser = true;
    // The model reports its errors through this callback, which shows them in a message box.
    _model = new TwitterShareModel { ShowErrorMessage = ShowErrorMessage };
    ShareImage = PrepareImageHelper.ConvertToSmallImage(_renderManager.GetImageCurrent().Image, 185);

    // The sign-in page is opened only when the kept credentials do not give the user's name.
    var userName = _model.LoadUserData();
    if (string.IsNullOrEmpty(userName))
    {
      BrowserUri = _model.GetLoginUrl();
      return;
    }

    SetUser(userName);
  }

  private void SetUser(string userName)
  {
    UserInfo = userName;
    IsUserLogin = true;
    IsShowBrowser = false;
  }

  private void LogOutCommandExecute()
  {
    // The view switches back to the browser before it is sent to the sign-out page.
    _model.Logout();
    IsUserLogin = false;
    IsShowBrowser = true;
    BrowserUri = _model.GetLogOutUrl();
  }

  private void ShareCommandExecute()
  {
    // A failed post has already been reported through ShowErrorMessage, and the window stays open.
    if (_model.SharePhoto(Status, _renderManager.GetImageCurrent().Image))
    {
      IsCloseShareWindow = true;
    }
  }

  private void NavigatedCommandExecute(NavigationEventArgs args)
  {
    // Every navigated page arrives here; an empty verifier means the page is not a sign-in result,
    // and nothing changes.
    var verifier = _model.ParseOAuthResult(args.Uri);
    if (string.IsNullOrEmpty(verifier))
      return;

    // If no user name comes back, the browser stays shown and the user remains signed out.
    var userName = _model.GetUserData(verifier);
    if (!string.IsNullOrEmpty(userName))
    {
      SetUser(userName);
    }
  }

  private static void ShowErrorMessage(string message)
  {
    MessageBox.Show(message);
  }

  #endregion

  #region Fields

  private readonly IRenderManager _renderManager;

  private TwitterShareModel _model;

  #endregion Fields
}
}
