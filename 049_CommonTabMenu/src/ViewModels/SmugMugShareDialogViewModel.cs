using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CefSharp;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Extensions;
using Common.TabMenu.DataModels;
using Common.TabMenu.Models;
using Common.TabMenu.Views;
using Prism.Commands;
using SmugMug.NET;

namespace Common.TabMenu.ViewModels
{
/// <summary>
/// The view model class for the SmugMug share dialog that provides basic
/// functionality to upload the image to the SmugMug social network resource.
/// </summary>
public class SmugMugShareDialogViewModel : ObservableItem
{
  #region Public entities

  /// <summary>
  /// The constructor.
  /// </summary>
  /// <param name="smugMugShareModel">The SmugMug image sharing model instance.</param>
  public SmugMugShareDialogViewModel(SmugMugShareModel smugMugShareModel)
  {
    // Taken on the constructing thread, so later UI work from background tasks can be posted back
    // to it; it is null when no application is running.
    _uiDispatcher = Application.Current?.Dispatcher;
    _smugMugAlbums = new ObservableCollection<SmugMugAlbum>();

    _smugMugShareModel = smugMugShareModel.OrThrowIfNull(nameof(smugMugShareModel));
    // The model reports its progress through these callbacks, so they are wired before any view is
    // created or any share starts.
    _smugMugShareModel.StartAuth = OnStartAuth;
    _smugMugShareModel.AuthComplete = OnAuthComplete;
    _smugMugShareModel.ShowImageUploadForm = OnShowImageUploadForm;
    _smugMugShareModel.UpdateAlbums = OnUpdateAlbums;
    _smugMugShareModel.UploadFinished = OnUploadFinished;

    // The views get this instance as their data context, so they are built after the callbacks and
    // the album collection exist.
    _smugMugShareDialogView = new SmugMugShareDialogView(this);
    _smugMugShareDialogAuthView = new SmugMugShareDialogAuthView(this);
    _smugMugShareDialogFilesView = new SmugMugShareDialogFilesView(this);
  }

  #region Public commands

  /// <summary>
  /// The action to close the current share dialog.
  /// </summary>
  public DelegateCommand Cancel => _cancel ?? (_cancel = new DelegateCommand(CancelExecute));

  /// <summary>
  /// The log out command to discard the current SmugMug account.
  /// </summary>
  public DelegateCommand LogOut => _logOut ?? (_logOut = new DelegateCommand(LogOutExecute));

  /// <summary>
  /// The command to upload an image to the SmugMug social netowrk resource.
  /// </summary>
  public DelegateCommand UploadImage => _uploadImage ?? (_uploadImage = new DelegateCommand(UploadImageExecute));

  /// <summary>
  /// The CefSharp Google's Chromium Embedded Framework command to intercept
  /// the SmugMug response with the token. The command to handle the frame
  /// load start event.
  /// </summary>
  public DelegateCommand<FrameLoadStartEventArgs> FrameLoadStart =>
    _frameLoadStart ?? (_frameLoadStart = new DelegateCommand<FrameLoadStartEventArgs>(FrameLoadStartExecute));

  #endregion Public commands

  #region Public properties

  /// <summary>
  /// The main content that is displayed on the share dialog.
  /// </summary>
  public FrameworkElement MainContent
  {
    get => _mainContent;
    set
    {
      _mainContent = value;
      RaisePropertyChanged(nameof(MainContent));
    }
  }
  #endregion Public properties

  /// <summary>
  /// The URL to open the web authentication page to authenticate the user in
  /// the SmugMug account.
  /// </summary>
  public string AuthUrl
  {
    get => _authUrl;
    set
    {
      _authUrl = value;
      RaisePropertyChanged(nameof(AuthUrl));
    }
  }

  /// <summary>
  /// The title of the current image.
  /// </summary>
  public string ImageTitle
  {
    get => _imageTitle;
    set
    {
      _imageTitle = value;
      RaisePropertyChanged(nameof(ImageTitle));
    }
  }

  /// <summary>
  /// The caption of the current image.
  /// </summary>
  public string ImageCaption
  {
    get => _imageCaption;
    set
    {
      _imageCaption = value;
      RaisePropertyChanged(nameof(ImageCaption));
    }
  }

  /// <summary>
  /// The keywords for the current image.
  /// </summary>
  public string ImageKeywords
  {
    get => _imageKeywords;
    set
    {
      _imageKeywords = value;
      RaisePropertyChanged(nameof(ImageKeywords));
    }
  }

  /// <summary>
  /// An available albums' collection for the current SmugMug account.
  /// </summary>
  public ObservableCollection<SmugMugAlbum> SmugMugAlbums
  {
    get => _smugMugAlbums;
    set
    {
      _smugMugAlbums = value;
      RaisePropertyChanged(nameof(SmugMugAlbums));
    }
  }

  /// <summary>
  /// An album that is selected to upload an image.
  /// </summary>
  public SmugMugAlbum SelectedAlbum
  {
    get => _selectedAlbum;
    set
    {
      _selectedAlbum = value;
      RaisePropertyChanged(nameof(SelectedAlbum));
    }
  }

  /// <summary>
  /// Text message which displays the upload result.
  /// </summary>
  public string UploadResult
  {
    get => _uploadResult;
    set
    {
      _uploadResult = value;
      RaisePropertyChanged(nameof(UploadResult));
    }
  }

  /// <summary>
  /// The current user name (screen name).
  /// </summary>
  public string UserName
  {
    get => _userName;
    set
    {
      _userName = value;
      RaisePropertyChanged(nameof(UserName));
    }
  }

  /// <summary>
  /// Show the dialog based on the current account state.
  /// </summary>
  /// <param name="document">A valid instance of the current image document.</param>
  /// <param name="provider">The export information provider instance.</param>
  public async void ShareImage(IImageDocument document, IExportInformationProvider provider = null)
  {
    try
    {
      await _smugMugShareModel.ShareImageAsync(document, provider);
    }
    catch (DotNetOpenAuth.Messaging.ProtocolException ex)
    {
      Log.Warning(ex);
      MessageBox.Show(TranslatorExtension.Translate("Authentication failed. Please check your Internet connection and try again."));
    }
    catch (Exception ex)
    {
      Log.Warning(ex);
      MessageBox.Show(TranslatorExtension.Translate("Oops. Something went wrong."));
    }
  }

  #endregion Public entities

  #region Private entities

  /// <summary>
  /// Close the share dialog.
  /// </summary>
  private void CancelExecute()
  {
    _smugMugShareDialogView.Close();
  }

  /// <summary>
  /// LogOut command execution: log out the current user.
  /// </summary>
  private void LogOutExecute()
  {
    _smugMugShareModel.LogOut();
  }

  /// <summary>
  /// Upload an image to the selected album.
  /// Related to the <see cref="UploadImage"/> command.
  /// </summary>
  private void UploadImageExecute()
  {
    // Without a selected album nothing is uploaded and no message is shown.
    if (SelectedAlbum == null)
    {
      return;
    }

    var smugMugUploadParameters = new SmugMugUploadParameters
    {
      ImageCaption = ImageCaption,
      ImageTitle = ImageTitle,
      ImageKeywords = ImageKeywords,
      SmugMugAlbum = SelectedAlbum
    };

    // Not awaited; the result arrives through the UploadFinished callback.
    _smugMugShareModel.UploadImageAsync(smugMugUploadParameters);
  }

  /// <summary>
  /// A callback to start the authentication: shows the web authentication page.
  /// </summary>
  /// <param name="url">The authentication page URL.</param>
  private void OnStartAuth(string url)
  {
    // An empty URL is ignored, so the dialog never opens on a blank login page.
    if (string.IsNullOrEmpty(url))
    {
      return;
    }

    MainContent = _smugMugShareDialogAuthView;
    AuthUrl = url;
    // ShowDialog blocks and throws if the window is already shown, so it is called only when the
    // dialog is hidden.
    if (!_smugMugShareDialogView.IsVisible)
    {
      _smugMugShareDialogView.ShowDialog();
    }
  }

  /// <summary>
  /// A callback to process the authentication is done.
  /// </summary>
  /// <param name="userName">The authentication result.</param>
  private void OnAuthComplete(string userName)
  {
    UserName = userName;
  }

  /// <summary>
  /// Activate the required dialog's content.
  /// </summary>
  /// <param name="showEmpty">"true" to keep the current content instead of the upload form.</param>
  private void OnShowImageUploadForm(bool showEmpty)
  {
    if (!showEmpty)
    {
      MainContent = _smugMugShareDialogFilesView;
    }

    if (!_smugMugShareDialogView.IsVisible)
    {
      _smugMugShareDialogView.ShowDialog();
    }
  }

  /// <summary>
  /// A callback to populate the available user's albums collection.
  /// </summary>
  /// <param name="albums">A collection of the albums to populate.</param>
  private void OnUpdateAlbums(List<Album> albums)
  {
    // The old list is cleared first, so a second update never leaves duplicate albums.
    SmugMugAlbums.Clear();
    SmugMugAlbums.AddRange(albums.Select(x => new SmugMugAlbum(x)).ToArray());
    // Picks the first album as the default, or null when the account has none, which blocks the
    // upload.
    SelectedAlbum = SmugMugAlbums.FirstOrDefault();
  }

  /// <summary>
  /// Set the uploading result and close the share dialog.
  /// </summary>
  /// <param name="result">The result of the image uploading.</param>
  private void OnUploadFinished(string result)
  {
    UploadResult = result;
    // Clears the content so only the result message shows before the dialog closes.
    MainContent = null;

    // Closes the dialog 4000 ms later on the UI thread; CancelExecute touches the window, so it is
    // posted through the dispatcher rather than run on the pool thread.
    Task.Run(async () =>
    {
      await Task.Delay(4_000);
      _uiDispatcher?.BeginInvoke((Action)CancelExecute);
    });
  }

  /// <summary>
  /// Part of the CefSharp library code - Google's Chromium Embedded
  /// Framework performs the provided delegate command to intercept 'Output'
  /// page from the SmugMug network with the SmugMug response. The response
  /// includes the returned token to continue the SmugMug authentication.
  /// </summary>
  /// <param name="args">The result arguments.</param>
  private void FrameLoadStartExecute(FrameLoadStartEventArgs args)
  {
    // Only the callback URL carries the token, so other frame loads are ignored. The response is
    // processed without being awaited.
    if (args.Url.Contains("OAuthCallback"))
    {
      _smugMugShareModel?.ProcessAuthResponseAsync(args.Url);
    }
  }

  #endregion Private entities

  #region Private fields

  private readonly SmugMugShareModel _smugMugShareModel;
  private readonly System.Windows.Threading.Dispatcher _uiDispatcher;

  private FrameworkElement _mainContent;
  private readonly SmugMugShareDialogAuthView _smugMugShareDialogAuthView;
  private readonly SmugMugShareDialogFilesView _smugMugShareDialogFilesView;
  private readonly SmugMugShareDialogView _smugMugShareDialogView;

  private string _userName;
  private string _uploadResult;
  private string _authUrl;
  private string _imageTitle;
  private string _imageCaption;
  private string _imageKeywords;
  private ObservableCollection<SmugMugAlbum> _smugMugAlbums;
  private SmugMugAlbum _selectedAlbum;
  private DelegateCommand _cancel;
  private DelegateCommand _logOut;
  private DelegateCommand _uploadImage;
  private DelegateCommand<FrameLoadStartEventArgs> _frameLoadStart;

  #endregion Private fields
}
}
