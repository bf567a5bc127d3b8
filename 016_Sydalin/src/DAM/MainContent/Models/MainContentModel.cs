namespace Sydalin.DAM.MainContent.Models;

using System;
using System.Windows;
using Common.Core;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using static Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Mediators.CommandManagers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Export;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.MainContent.Mediators;
using Prism.Events;
using Unity;
using System.Windows.Media;

/// <summary>
/// Represents the MainContent main model
/// </summary>
public class MainContentModel
{
    #region Members

    /// <summary>
    /// The event aggregator
    /// </summary>
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// The DAM container
    /// </summary>
    private readonly DAMContainer _container;

    /// <summary>
    /// The main model of Actions User Control
    /// </summary>
    private readonly ActionUserModel _actionUserModel;

    /// <summary>
    /// The object used for synchronization purposes.
    /// </summary>
    private readonly object _syncRoot = new object();

    #endregion

    #region Properties
    /// <summary>
    /// Gets the DAM-level loader
    /// </summary>
    public DAMLoader Loader
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the main model of Open Images User Control
    /// </summary>
    public OpenImagesModel OpenImagesModel
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the DAM menu model
    /// </summary>
    public MenuModel MenuModel
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the DAM export model
    /// </summary>
    public ExportModel ExportModel
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the DAM print model
    /// </summary>
    public PrintModel PrintModel
    {
        get;
        private set;
    }

    public DAMMediatorCommandManager CommandManager
    {
        get;
        private set;
    }

    public DialogMediatorCommandManager DialogCommandManager
    {
        get;
        private set;
    }

    #endregion

    #region Events

    /// <summary>
    /// Occurs when image load state changed
    /// </summary>
    public event Action ImageLoadStateChanged;

    /// <summary>
    /// Occurs when presets panel visibility changed
    /// </summary>
    public event Action<bool> PresetsPanelVisibilityChanged;

    /// <summary>
    /// Occurs when right panel visibility changed
    /// </summary>
    public event Action<bool> RightPanelVisibilityChanged;

    /// <summary>
    /// Occurs when left panel visibility changed
    /// </summary>
    public event Action<bool> LeftPanelVisibilityChanged;

    /// <summary>
    /// Occurs when filters panel visibility changed
    /// </summary>
    public event Action<bool> FiltersPanelVisibilityChanged;

    /// <summary>
    /// Occurs when image attributes panel visibility changed.
    /// </summary>
    public event Action<bool> ImageAttributesPanelVisibilityChanged;

    /// <summary>
    /// Occurs when background color changed
    /// </summary>
    public Action<SolidColorBrush> BackgroundColorChanged;

    /// <summary>
    /// Occurs when image processing manager has exception
    /// </summary>
    public event Action<IPropagateExceptionEventArgs<IDAMImageModel>> ImageProcessingOperationFailed;

    /// <summary>
    /// Occurs when image load is failed
    /// </summary>
    public event Action<IPropagateExceptionEventArgs<IDAMImageModel>> ImageLoadFailed;

    /// <summary>
    /// Occurs when history load is failed
    /// </summary>
    public event Action<IPropagateExceptionEventArgs<IDAMImageModel>> HistoryLoadFailed;

    #endregion

    #region Ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="MainContentModel"/> class.
    /// </summary>
    /// <param name="imageReader">A service providing file reading support.</param>
    /// <param name="pathsProvider">A provider enabling access to various paths.</param>
    /// <param name="container">The DAM container.</param>
    public MainContentModel(IImageLoader imageReader, IPathsProvider pathsProvider, DAMContainer container)
    {
        // The container is stored before the child models are built because ActionUserModel and
        // PrintModel take it in their constructors.
        _container = container;
        _actionUserModel = new ActionUserModel(imageReader, pathsProvider, _container);
        PrintModel = new PrintModel(imageReader, _container);
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
        Init();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the flag indicating whether preview image loading is used
    /// </summary>
    public bool IsPreviewLoadState
    {
        get;
        private set;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Gets the actual background color brush
    /// </summary>
    /// <returns>The actual background color brush</returns>
    public SolidColorBrush GetSelectedColor()
    {
        return CommonSettings.Instance.GetSelectedBackgroundColor();
    }

    /// <summary>
    /// Tries to remove the history and reload the image
    /// </summary>
    /// <param name="model">The current image model</param>
    /// <returns>True if the last applied operation is removed successfully and the image is reloaded, otherwise false</returns>
    public bool RemoveLastStepAndReload(IDAMImageModel model)
    {
        // After a successful reload the current document is a new object, so the failure handler
        // is attached again to its processing manager. On failure the old subscription is left
        // unchanged.
        var result = Loader.TryRemoveCurrentStateAndReload(model);
        if (result != false)
        {
            var processingManager = _container?.CurrentImageDocument?.ProcessingManager;
            if (processingManager != null)
            {
                processingManager.OperationFailed += RaiseImageProcessingOperationFailed;
            }
        }

        return result;
    }

    /// <summary>
    /// Tries to remove all the history and reload the image
    /// </summary>
    /// <param name="model">The current image model</param>
    /// <returns>True if the importer successfully restarts, otherwise false</returns>
    public bool RemoveAllImageHistoryAndReload(IDAMImageModel model)
    {
        var result = Loader.TryClearImageHistoryAndReload(model);
        // Unlike RemoveLastStepAndReload, this path assumes ProcessingManager is not null whenever
        // a document exists.
        if (result != false && _container.CurrentImageDocument != null)
        {
            _container.CurrentImageDocument.ProcessingManager.OperationFailed += RaiseImageProcessingOperationFailed;
        }

        return result;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void Init()
    {
        // All handlers are registered before the loaders are resolved, so events raised while the
        // loaders are being built are already received. None of them is ever unsubscribed.
        _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated);
        _eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(OnDocumentUnloaded);
        _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged);
        _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged);
        _eventAggregator.GetEvent<LeftPanelVisibilityChanged>().Subscribe(OnLeftPanelVisibilityChanged);
        _eventAggregator.GetEvent<ImageAttributesPanelVisibilityChanged>().Subscribe(OnImageAttributesPanelVisibilityChanged);
        _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChangedEvent);
        _eventAggregator.GetEvent<FiltersPanelVisibilityChanged>().Subscribe(OnFiltersPanelVisibilityChanged);
        _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged);
        _eventAggregator.GetEvent<EditingEnabledChanged>().Subscribe(OnImageLoadStateChanged);
        _eventAggregator.GetEvent<ImageLoadFailed>().Subscribe(OnImageLoadFailed);
        _eventAggregator.GetEvent<HistoryLoadFailed>().Subscribe(OnHistoryLoadFailed);

        // The paths provider, reader wrapper and loader are resolved and discarded. Resolution has
        // to happen before DAMLoader and OpenImagesModel, which depend on them.
        IOContainer.Instance.Resolve<IDAMPathsProvider>();

        IOContainer.Instance.Resolve<IImageReaderWrapper>();

        IOContainer.Instance.Resolve<IImageLoader>();

        Loader = IOContainer.Instance.Resolve<DAMLoader>();

        OpenImagesModel = IOContainer.Instance.Resolve<OpenImagesModel>();

        MenuModel = new MenuModel();
        // CommandManager takes OpenImagesModel, MenuModel, ExportModel and PrintModel, so all four
        // must already exist when it is constructed.
        ExportModel = new ExportModel(_container);
        CommandManager = new DAMMediatorCommandManager(_container, OpenImagesModel, MenuModel, ExportModel, PrintModel, Loader);
        DialogCommandManager = new DialogMediatorCommandManager(_container.NodeManager, _container.FolderImporter);
    }

    /// <summary>
    /// Responds to the document unloaded event
    /// </summary>
    private void OnDocumentUnloaded()
    {
        // The handler is detached from the current document's processing manager; if there is no
        // document or no manager, nothing happens.
        if (_container.CurrentImageDocument?.ProcessingManager != null)
        {
            _container.CurrentImageDocument.ProcessingManager.OperationFailed -= RaiseImageProcessingOperationFailed;
        }
    }

    /// <summary>
    /// Handles the new document created event.
    /// </summary>
    /// <param name="document">Image Document.</param>
    private void OnNewDocumentCreated(IImageDocument document)
    {
        document.ProcessingManager.OperationFailed += RaiseImageProcessingOperationFailed;
    }

    /// <summary>
    /// Handles the image load failure.
    /// </summary>
    /// <param name="args">The file name and exception args.</param>
    private void OnImageLoadFailed(IPropagateExceptionEventArgs<IDAMImageModel> args)
    {
        // Failures for images that are not the current selection are dropped without logging, so
        // only a failure the user can see is reported.
        if (_container.NodeManager.NodeNavigator.TryGetSelectedImageModel(args.FileName) != null)
        {
            LogPropagatedException(args.Exception, args.FileName);
            ImageLoadFailed?.Invoke(args);
        }
    }

    /// <summary>
    /// Handles the history load failure.
    /// </summary>
    /// <param name="args">The file name and exception args.</param>
    private void OnHistoryLoadFailed(IPropagateExceptionEventArgs<IDAMImageModel> args)
    {
        if (_container.NodeManager.NodeNavigator.TryGetSelectedImageModel(args.FileName) != null)
        {
            LogPropagatedException(args.Exception, args.FileName);
            HistoryLoadFailed?.Invoke(args);
        }
    }

    /// <summary>
    /// Raises the image Processing Operation Failed event.
    /// </summary>
    /// <param name="args">The document name and exception args.</param>
    private void RaiseImageProcessingOperationFailed(IPropagateExceptionEventArgs<IDisposable> args)
    {
        // The lock keeps simultaneous failures from detaching, disposing and reporting more than
        // once. Processing failures can arrive off the UI thread, which is why the event is raised
        // through the dispatcher.
        PropagateDAMImageExceptionEventArgs failureArgs = null;
        lock (_syncRoot)
        {
            var selectedModel = _container.NodeManager.NodeNavigator.TryGetSelectedImageModel(args.FileName);
            if (selectedModel != null)
            {
                // The handler unsubscribes itself after the first failure, so a document reports
                // at most one processing failure until a reload or a new document attaches it
                // again.
                _container.CurrentImageDocument.ProcessingManager.OperationFailed -= RaiseImageProcessingOperationFailed;
                LogPropagatedException(args.Exception, args.FileName);
                // The failed object is disposed before the UI is notified, and the event carries
                // the selected image model instead of it.
                args.Model.Dispose();

                failureArgs = new PropagateDAMImageExceptionEventArgs
                {
                    FileName = args.FileName,
                    Exception = args.Exception,
                    Model = selectedModel
                };
            }
        }

        // Invoke blocks this thread, after the lock is released, until the UI subscribers have
        // finished.
        if (failureArgs != null)
        {
            Application.Current.Dispatcher.Invoke(
                () => ImageProcessingOperationFailed?.Invoke(failureArgs));
        }
    }

    /// <summary>
    /// Notify that the loaded state was changed
    /// </summary>
    /// <param name="isEditEnabled">Determines whether editing is enabled.</param>
    private void OnImageLoadStateChanged(bool isEditEnabled)
    {
        // The preview state is the inverse of editing: when editing is enabled the full image is
        // loaded, not the preview.
        IsPreviewLoadState = !isEditEnabled;
        ImageLoadStateChanged?.Invoke();
    }

    /// <summary>
    /// Responds to the selected image model changed.
    /// </summary>
    /// <param name="parameters">The selected image change parameters.</param>
    private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
    {
        // Every selection change falls back to preview loading until an EditingEnabledChanged
        // event reports that editing is enabled.
        IsPreviewLoadState = true;
        ImageLoadStateChanged?.Invoke();
    }

    /// <summary>
    /// Handles the filter panel visibility changed.
    /// </summary>
    /// <param name="isVisible">Determines whether the filter panel is visible.</param>
    private void OnFiltersPanelVisibilityChanged(bool isVisible)
    {
        FiltersPanelVisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Handles the background color changed.
    /// </summary>
    /// <param name="color">The selected color.</param>
    private void OnBackgroundColorChangedEvent(SolidColorBrush color)
    {
        BackgroundColorChanged?.Invoke(color);
    }

    /// <summary>
    /// Responds to the presets panel visibility changed.
    /// </summary>
    /// <param name="isVisible">Determines whether presets panel is visible.</param>
    private void OnPresetsPanelVisibilityChanged(bool isVisible)
    {
        PresetsPanelVisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Responds to the right panel visibility changed.
    /// </summary>
    /// <param name="isVisible">Determines whether right panel is visible.</param>
    private void OnRightPanelVisibilityChanged(bool isVisible)
    {
        RightPanelVisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Responds to the left panel visibility changed.
    /// </summary>
    /// <param name="isVisible">Determines whether left panel is visible.</param>
    private void OnLeftPanelVisibilityChanged(bool isVisible)
    {
        LeftPanelVisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Responds to the image attributes panel visibility changed.
    /// </summary>
    /// <param name="isVisible">Determines whether image attributes panel is visible.</param>
    private void OnImageAttributesPanelVisibilityChanged(bool isVisible)
    {
        ImageAttributesPanelVisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Logs the propagated exception.
    /// </summary>
    /// <param name="error">The error.</param>
    /// <param name="fileName">The optional image model file name.</param>
    private void LogPropagatedException(Exception error, string fileName = null)
    {
        Log.Warning($"{fileName}:{error}");
    }
    #endregion
}
