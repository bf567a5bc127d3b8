using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Containers;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Infrastructure.Logics;
using Common.Web.Interfaces;
using DBCoreWinWrapper;
using MiplWrapper;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Documents
{
    /// <summary>
    /// Opens the gallery's selected image in the editor: the image file is loaded into a new
    /// document and the edit history the catalog keeps for it is applied. Every change of the
    /// history is written back to the catalog (IBindManager); the document of the image left is
    /// written and closed. Loading is announced with DAMEvents.EditingEnabledChanged and
    /// NewDocumentCreated, a failure with DAMEvents.ImageLoadFailed or HistoryLoadFailed.
    /// </summary>
    public class DAMLoader
    {
        private readonly DAMContainer _container;
        private readonly DAMStorage _storage;
        private readonly IDBManager _dbManager;
        private readonly IImageLoader _imageLoader;
        private readonly ILoadManager<SydalinImageDocument> _loadManager;
        private readonly IBindManager _bindManager;
        private readonly IFilePathsModel _blackListManager;
        private readonly ILayersManager _layersManager;
        private readonly IUIController _uiController;
        private readonly IAnalyticsHelper _analyticsHelper;
        private readonly IHistoryStepNamesProvider _stepNamesProvider;
        private readonly IFiltersInfo _filtersInfo;
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly FiltersPreviewCollection _previewCollection;
        private readonly HistoryManager _historyManager;
        private readonly IEventAggregator _eventAggregator;
        private int _loadNumber;

        public DAMLoader(DAMContainer container, DAMStorage storage, IDBManager dbManager, IImageLoader imageLoader,
            ILoadManager<SydalinImageDocument> loadManager, IBindManager bindManager, IFilePathsModel blackListManager, ILayersManager layersManager, IUIController uiController,
            IAnalyticsHelper analyticsHelper, IHistoryStepNamesProvider stepNamesProvider, IFiltersInfo filtersInfo,
            IHistoryStateLoader historyStateLoader, IDAMPathsProvider pathsProvider, FiltersPreviewCollection previewCollection)
        {
            _container = container;
            _storage = storage;
            _dbManager = dbManager;
            _imageLoader = imageLoader;
            _loadManager = loadManager;
            _bindManager = bindManager;
            _blackListManager = blackListManager;
            _layersManager = layersManager;
            _uiController = uiController;
            _analyticsHelper = analyticsHelper;
            _stepNamesProvider = stepNamesProvider;
            _filtersInfo = filtersInfo;
            _pathsProvider = pathsProvider;
            _previewCollection = previewCollection;
            _historyManager = new HistoryManager(uiController, historyStateLoader);
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, true);
            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnCurrentStepChanged, true);
        }

        /// <summary>
        /// Closes the document open now, written to the catalog first, and opens the image; null
        /// for no image, for a file that is gone or when another image was asked for meanwhile.
        /// </summary>
        public Task<SydalinImageDocument> LoadAsync(IDAMImageModel imageModel)
        {
            UnloadCurrentDocument(true);
            return OpenAsync(imageModel);
        }

        /// <summary>
        /// Closes the document open now, written to the catalog first, and opens a saved document
        /// package in its place: its original image, layers and history. Null when it cannot be
        /// read.
        /// </summary>
        public async Task<SydalinImageDocument> LoadDocumentAsync(string path, IDocumentManager documentManager)
        {
            UnloadCurrentDocument(true);
            SydalinImageDocument document = CreateDocument(Guid.NewGuid().ToString());
            _storage.CurrentImageDocument = document;
            ILoadDocumentResult<SydalinImageDocument> result = await Task.Run(() => _loadManager.LoadDocument(path, documentManager, document,
                _container.DeserializeSpecific, _container.RenderManager, _layersManager, _uiController)).ConfigureAwait(false);
            if (!result.IsSuccess)
            {
                _storage.CurrentImageDocument = null;
                document.Dispose();
                return null;
            }

            _eventAggregator.GetEvent<NewDocumentCreated>().Publish(document);
            _eventAggregator.GetEvent<DAMEvents.EditingEnabledChanged>().Publish(true);
            return document;
        }

        /// <summary>
        /// Takes the state in use out of the image's history, the one before it becomes the state
        /// in use, and opens the image again; false when the image has no edit to take away.
        /// </summary>
        public bool TryRemoveCurrentStateAndReload(IDAMImageModel model)
        {
            if (model == null || !_dbManager.IsCatalogOpened)
            {
                return false;
            }

            List<IDBImageStateData> states = _dbManager.GetImageStates(model, out long currentStateIndex).ToList();
            if (currentStateIndex < 0 || currentStateIndex >= states.Count || states[(int)currentStateIndex].IsOriginal)
            {
                return false;
            }

            states.RemoveAt((int)currentStateIndex);
            ReloadWithStates(model, states, currentStateIndex - 1);
            return true;
        }

        /// <summary>
        /// Forgets the image's edit history and opens the image again as it is on disk.
        /// </summary>
        public bool TryClearImageHistoryAndReload(IDAMImageModel model)
        {
            if (model == null || !_dbManager.IsCatalogOpened)
            {
                return false;
            }

            ReloadWithStates(model, new List<IDBImageStateData>(), -1);
            return true;
        }

        /// <summary>
        /// Gives the image the edit history and opens it again; the document open now is closed
        /// without being written, so that it does not write its own history over the new one.
        /// </summary>
        public void ReloadWithStates(IDAMImageModel model, IList<IDBImageStateData> states, long currentStateIndex)
        {
            UnloadCurrentDocument(false);
            _dbManager.SetImageStates(model, states, currentStateIndex);
            OpenAsync(model);
        }

        private async void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            await LoadAsync(parameters?.SelectedModel);
        }

        private void OnCurrentStepChanged(string stepId)
        {
            SydalinImageDocument document = _storage.CurrentImageDocument;
            if (document != null)
            {
                _bindManager.DocumentUpdated(document.Guid);
            }
        }

        private async Task<SydalinImageDocument> OpenAsync(IDAMImageModel imageModel)
        {
            int loadNumber = Interlocked.Increment(ref _loadNumber);
            if (imageModel == null || !imageModel.GetIsImageExist())
            {
                return null;
            }

            SydalinImageDocument document = CreateDocument(imageModel.Guid);
            try
            {
                await Task.Run(() => LoadImageAsync(document, imageModel), document.CancellationToken).ConfigureAwait(false);
                if (loadNumber != _loadNumber)
                {
                    document.Dispose();
                    return null;
                }

                _storage.CurrentImageDocument = document;
                await ApplyCatalogHistoryAsync(document, imageModel).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                if (_storage.CurrentImageDocument == document)
                {
                    _storage.CurrentImageDocument = null;
                }

                document.Dispose();
                if (!(exception is OperationCanceledException))
                {
                    _eventAggregator.GetEvent<DAMEvents.ImageLoadFailed>().Publish(CreateFailure(imageModel, exception));
                }

                return null;
            }

            _eventAggregator.GetEvent<NewDocumentCreated>().Publish(document);
            _eventAggregator.GetEvent<DAMEvents.EditingEnabledChanged>().Publish(true);
            return document;
        }

        /// <summary>
        /// The processings of a new document.
        /// </summary>
        protected virtual IProcessingManager CreateProcessingManager()
        {
            return new ProcessingManager(AppStorages.AppSettings.ProcessingSettings);
        }

        private SydalinImageDocument CreateDocument(string guid)
        {
            return new SydalinImageDocument(guid, CreateProcessingManager(), new DAMCacheManager(_pathsProvider, _previewCollection),
                _layersManager, _historyManager, _container.RenderManager, _uiController, _analyticsHelper, _stepNamesProvider, _filtersInfo,
                AppStorages.AppSettings.ProcessingSettings);
        }

        /// <summary>
        /// An image never edited starts its history with the original image. A file on the black
        /// list is not read: it stopped the program before.
        /// </summary>
        private async Task LoadImageAsync(SydalinImageDocument document, IDAMImageModel imageModel)
        {
            CancellationToken token = document.CancellationToken;
            if (_blackListManager.Contains(imageModel.FilePath))
            {
                throw new FileLoadException("The program stopped while it was opening the image.", imageModel.FilePath);
            }

            MiplImageLoadResult loadResult;
            _blackListManager.AddFilePath(imageModel.FilePath);
            try
            {
                loadResult = _imageLoader.OpenImage(imageModel.FilePath, Size.Empty, token, AppStorages.AppSettings.IsRawDevelopApplyInLoadImage);
            }
            finally
            {
                _blackListManager.RemoveFilePath(imageModel.FilePath);
            }

            if (loadResult.LoadResult != MiplReaderErrorCode.IR_OK)
            {
                // The reader's error in the words the user is told.
                throw new FileLoadException(ImageLoadResultParseHelper.ParseError(loadResult.LoadResult, imageModel.FileName), imageModel.FilePath);
            }

            IMiplImage image = loadResult.Image;
            document.SetImage(image, imageModel.FilePath);
            ImageInfo imageInfo = _imageLoader.CreateImageInfo(image, imageModel.FilePath, token);
            bool isNewDocument = imageModel.CurrentState == null;
            await _loadManager.InitDocumentWithImageAsync(document, _container.RenderManager, image, imageInfo, isNewDocument, token);
        }

        /// <summary>
        /// The states go back into the document's cache as the files of its history steps, and the
        /// state in use is applied. When it cannot be, the document stays at the original image
        /// and DAMEvents.HistoryLoadFailed tells of it.
        /// </summary>
        private async Task ApplyCatalogHistoryAsync(SydalinImageDocument document, IDAMImageModel imageModel)
        {
            IList<IDBImageStateData> states = _dbManager.GetImageStates(imageModel, out long currentStateIndex);
            if (states.Count == 0)
            {
                return;
            }

            document.HistoryService.CreateDefaultStep();
            string resourcesFolder = _pathsProvider.GetAppResourcePath();
            List<HistoryStepInfo> steps = states.Select(state => CreateStep(document, state, resourcesFolder)).ToList();
            document.HistoryService.CreateHistory(steps, (int)currentStateIndex);
            document.SetSaveCheckPoint();
            HistoryStepInfo currentStep = document.HistoryService.CurrentHistoryStep;
            if (currentStep.IsOriginal)
            {
                return;
            }

            try
            {
                await _historyManager.HistoryCurrentStepChanged(document, _container.DeserializeSpecific, currentStep, _container.RenderManager,
                    _layersManager, document.CancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                _eventAggregator.GetEvent<DAMEvents.HistoryLoadFailed>().Publish(CreateFailure(imageModel, exception));
            }
        }

        /// <summary>
        /// The files the state uses come back from the catalog's resources folder into the
        /// document's cache.
        /// </summary>
        private static HistoryStepInfo CreateStep(SydalinImageDocument document, IDBImageStateData state, string resourcesFolder)
        {
            if (!state.IsOriginal)
            {
                File.WriteAllText(document.CacheManager.GetNameHistoryStepFile(state.Guid), state.Data);
            }

            List<string> cachedFiles = new List<string>();
            foreach (OSPath resourceName in state.ResourcesNames ?? new List<OSPath>())
            {
                string keptFile = Path.Combine(resourcesFolder, resourceName.WinPath);
                string cachedFile = Path.Combine(document.CacheManager.ResourcesPath, resourceName.WinPath);
                if (File.Exists(keptFile) && !File.Exists(cachedFile))
                {
                    File.Copy(keptFile, cachedFile);
                }

                cachedFiles.Add(cachedFile);
            }

            ResourcesInfo resources = new ResourcesInfo(document.ImagePath, cachedFiles);
            return new HistoryStepInfo(state.Guid, state.Name, string.Empty, resources, state.CropInfo, (ImageOrientationEnum)state.ImageOrientation,
                state.Hash, state.IsOriginal);
        }

        /// <summary>
        /// The document is written to the catalog first when asked; listeners are told before it
        /// leaves the editor.
        /// </summary>
        private void UnloadCurrentDocument(bool isSaved)
        {
            Interlocked.Increment(ref _loadNumber);
            SydalinImageDocument document = _storage.CurrentImageDocument;
            if (document == null)
            {
                return;
            }

            if (isSaved)
            {
                _bindManager.DocumentUpdated(document.Guid);
            }

            _eventAggregator.GetEvent<DocumentUnloaded>().Publish();
            _eventAggregator.GetEvent<DAMEvents.EditingEnabledChanged>().Publish(false);
            _storage.CurrentImageDocument = null;
            document.Dispose();
        }

        private static PropagateDAMImageExceptionEventArgs CreateFailure(IDAMImageModel imageModel, Exception exception)
        {
            return new PropagateDAMImageExceptionEventArgs { FileName = imageModel.FilePath, Exception = exception, Model = imageModel };
        }
    }
}
