namespace Sydalin.DAM.MainContent.Models;

using Common.ExportDialog.ViewModels;
using Common.ExportDialog.Views;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.PopupEvents;
using static Common.Infrastructure.Events.ShareEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.Extensions;
using Common.TabMenu.Models;
using Common.TabMenu.ViewModels;
using Common.TabMenu.Views;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Export;
using Sydalin.DAM.Infrastructure.Interfaces;
using Prism.Events;
using System.Windows;
using Unity;

/// <summary>
/// Represents the model of the actions user control
/// </summary>
internal class ActionUserModel
{
    #region Members

    /// <summary>
    /// The object that provides access to image reading
    /// </summary>
    private readonly IImageLoader _imageReader;

    /// <summary>
    /// The object that provides access to DAM paths
    /// </summary>
    private readonly IPathsProvider _pathsProvider;

    /// <summary>
    /// The application event aggregator
    /// </summary>
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// The email share model
    /// </summary>
    private EmailShareModel _emailShareModel;

    /// <summary>
    /// The SmugMug share model
    /// </summary>
    private SmugMugShareModel _smugMugShareModel;

    /// <summary>
    /// The share dialog view
    /// </summary>
    private ExportDialogView _exportDialogView;

    /// <summary>
    /// The DAM container
    /// </summary>
    private readonly DAMContainer _container;

    #endregion

    #region Ctor

    /// <summary>
    /// Coordinates the share commands of the main content: subscribes to the share and popup events
    /// and opens a dialog for the chosen target. Built only by MainContentModel, which passes in
    /// its own container.
    /// </summary>
    public ActionUserModel(IImageLoader imageReader, IPathsProvider pathsProvider, DAMContainer container)
    {
        // The loader and the paths provider are checked here because the gallery upload path hands
        // both to DAMExportInformationProvider; the container is not checked, which is why the
        // email and editor upload paths use null-conditional access on it.
        _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
        _pathsProvider = pathsProvider.OrThrowIfNull(nameof(pathsProvider));
        _container = container;
        // The aggregator comes from the shared event container rather than the constructor, so
        // every subscription below goes to the application-wide event bus.
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
        Init();
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Subscriptions are made once per instance and never removed, so a second instance would
    /// handle every share event twice. The email model is created eagerly, while the SmugMug model
    /// is created on first use.
    /// </summary>
    private void Init()
    {
        _emailShareModel = new EmailShareModel();
        _eventAggregator.GetEvent<PopupShareExecuteEvent>().Subscribe(OnPopupShareExecuteEvent);
        _eventAggregator.GetEvent<ShareToFacebook>().Subscribe(OnShareFacebookExecuteEvent);
        _eventAggregator.GetEvent<ShareToTwitter>().Subscribe(OnShareTwitterExecuteEvent);
        _eventAggregator.GetEvent<ShareToSmugMug>().Subscribe(OnShareSmugMugExecuteEvent);
        _eventAggregator.GetEvent<ShareByEmail>().Subscribe(OnShareEmailExecuteEvent);
        _eventAggregator.GetEvent<OpenExportDialog>().Subscribe(OnOpenExportDialog);
        _eventAggregator.GetEvent<CloseExportDialog>().Subscribe(OnCloseExportDialog);

        // The batch is the export dialog for the gallery's selected images.
        var batchCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().BatchCommands;
        batchCommands.ShowBatch.ActionExecute = DisplayBatchDialog;
        batchCommands.ShowBatch.FunctionCanExecute = () => _container.GalleryManager.SelectedImages.Count > 0;
        batchCommands.CloseBatch.ActionExecute = CloseExportDialog;
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Responds to Popup Share Execute event.
    /// </summary>
    /// <param name="isShow">The value indicating whether this dialog shows.</param>
    private void OnPopupShareExecuteEvent(bool isShow)
    {
        if (isShow)
        {
            DisplayPopupShare();
        }
    }

    /// <summary>
    /// Responds to Share Facebook Execute event.
    /// </summary>
    /// <param name="isShow">The value indicating whether this dialog shows.</param>
    private void OnShareFacebookExecuteEvent(bool isShow)
    {
        // Only a true value opens a dialog; false is ignored, so publishers cannot close a share
        // dialog through this event.
        if (isShow != true)
        {
            return;
        }

        // With no render manager there is nothing to build the dialog from, so the request is
        // dropped silently and ExportFinished is not raised.
        var renderManager = _container.RenderManager;
        if (renderManager == null)
        {
            return;
        }

        DisplayShareDialog(new FacebookShareViewModel(renderManager));
        // ExportFinished is published as soon as the dialog is shown, not when the user completes
        // or cancels the share, because Show does not block.
        RaiseExportFinished();
    }

    /// <summary>
    /// Responds to Share Twitter Execute event.
    /// </summary>
    /// <param name="isShow">The value indicating whether this dialog shows.</param>
    private void OnShareTwitterExecuteEvent(bool isShow)
    {
        if (isShow != true)
        {
            return;
        }

        var renderManager = _container.RenderManager;
        if (renderManager == null)
        {
            return;
        }

        DisplayShareDialog(new TwitterShareViewModel(renderManager));
        RaiseExportFinished();
    }

    /// <summary>
    /// Responds to Share email Execute event.
    /// </summary>
    /// <param name="isShow">The value indicating whether this dialog shows.</param>
    private void OnShareEmailExecuteEvent(bool isShow)
    {
        if (isShow != true)
        {
            return;
        }

        // No open document means nothing to attach, so the request is ignored and ExportFinished
        // is not raised.
        var document = _container?.CurrentImageDocument;
        if (document == null)
        {
            return;
        }

        _emailShareModel.ShareImage(document);
        RaiseExportFinished();
    }

    /// <summary>
    /// Responds to Share SmugMug Execute event.
    /// </summary>
    /// <param name="isShow">The value indicating whether this dialog shows.</param>
    private void OnShareSmugMugExecuteEvent(bool isShow)
    {
        // The isShow argument is not checked here, so any publish of ShareToSmugMug starts an
        // upload. In the gallery the selected model is uploaded; otherwise the image open in the
        // editor is uploaded.
        if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.Gallery)
        {
            ShareToSmugMugGalleryExecute();
            return;
        }

        ShareToSmugMugExecute();
    }

    #endregion

    #region Private methods for handling the events

    /// <summary>
    /// Uploads image to SmugMug from Sydalin DAM editor.
    /// </summary>
    private void ShareToSmugMugExecute()
    {
        var document = _container?.CurrentImageDocument;
        if (document == null)
        {
            return;
        }

        // The SmugMug model is created lazily and reused, so every later dialog shares the same
        // instance.
        if (_smugMugShareModel == null)
        {
            _smugMugShareModel = new SmugMugShareModel();
        }

        var viewModel = new SmugMugShareDialogViewModel(_smugMugShareModel);
        // The editor path passes no information provider; only the gallery path supplies one.
        viewModel.ShareImage(document, null);
    }

    /// <summary>
    /// Uploads image to SmugMug from Sydalin DAM gallery.
    /// </summary>
    private void ShareToSmugMugGalleryExecute()
    {
        var imageModel = _container?.GalleryManager?.CurrentSelectedModel;
        if (imageModel == null)
        {
            return;
        }

        // The provider builds the export document from the gallery model, so a gallery image can
        // be uploaded without being opened in the editor.
        var provider = new DAMExportInformationProvider(imageModel, _imageReader, _pathsProvider);
        if (_smugMugShareModel == null)
        {
            _smugMugShareModel = new SmugMugShareModel();
        }

        var viewModel = new SmugMugShareDialogViewModel(_smugMugShareModel);
        viewModel.ShareImage(provider.Document, provider);
    }

    /// <summary>
    /// Opens the export dialog for the image open in the editor.
    /// </summary>
    private void OnOpenExportDialog()
    {
        var document = _container?.CurrentImageDocument;
        if (document == null)
        {
            return;
        }

        var provider = new DAMExportInformationProvider(document, _imageReader, IOContainer.Instance.Resolve<IDAMPathsProvider>(), document.LayersManager);
        DisplayExportDialog(new ExportDialogViewModel(provider));
    }

    /// <summary>
    /// Opens the export dialog for the gallery's selected images, into one folder.
    /// </summary>
    private void DisplayBatchDialog()
    {
        var batch = new BatchExportModel(_container, _imageReader, _pathsProvider);
        if (batch.Images.Count > 0)
        {
            DisplayExportDialog(new ExportDialogViewModel(batch.GetFolder(), batch.ExportAsync));
        }
    }

    /// <summary>
    /// Closes the export dialog.
    /// </summary>
    private void OnCloseExportDialog()
    {
        CloseExportDialog();
    }

    /// <summary>
    /// Displays the share dialog with specified model.
    /// </summary>
    /// <param name="viewModel">The export dialog view model.</param>
    private static void DisplayShareDialog(ObservableItem viewModel)
    {
        // Show is modeless: the caller returns at once and the dialog is not tracked, so
        // CloseExportDialog does not close it.
        var dialog = new ShareDialog
        {
            DataContext = viewModel,
        };

        dialog.Show();
    }

    /// <summary>
    /// Displays the export dialog, kept so that CloseExportDialog can close it; one already open
    /// is brought forward.
    /// </summary>
    private void DisplayExportDialog(ExportDialogViewModel viewModel)
    {
        if (_exportDialogView != null)
        {
            _exportDialogView.Activate();
            return;
        }

        _exportDialogView = new ExportDialogView { Owner = Application.Current?.MainWindow, DataContext = viewModel };
        _exportDialogView.Closed += (sender, args) => _exportDialogView = null;
        _exportDialogView.Show();
    }

    /// <summary>
    /// Closes the export dialog.
    /// </summary>
    private void CloseExportDialog()
    {
        // Closing is idempotent; the field is cleared after Close so a repeated CloseExportDialog
        // event does nothing.
        if (_exportDialogView == null)
        {
            return;
        }

        _exportDialogView.Close();
        _exportDialogView = null;
    }

    /// <summary>
    /// Displays the popup share.
    /// </summary>
    private void DisplayPopupShare()
    {
        var popup = new SelectActionView();

        // The popup is anchored to the element named ButtonShareImages; the sizes and offsets
        // position it relative to that button, with its corner at the top.
        popup.PopupInfo =
            new PopupInfo
                {
                    Width = 207,
                    Height = 163,
                    StartBlurPoint = new Point(8, 3),
                    HorizontalOffset = 88,
                    VerticalOffset = -203,
                    IsCornerAtTop = true,
                    CornerHorizontalOffset = 112,
                    UIElementName = "ButtonShareImages",
                };

        // The popup is not shown here; it is handed to whichever subscriber manages popups.
        _eventAggregator.GetEvent<PopupEnableChangedEvent>().Publish(popup);
    }

    /// <summary>
    /// Raises the export ended event.
    /// </summary>
    private void RaiseExportFinished()
    {
        _eventAggregator.GetEvent<ExportFinished>().Publish(ExportResultEnum.Ok);
    }

    #endregion
}
