/*
 * Holds one open image and wires up its editing parts in the constructor. A single ImageStorage,
 * tied to the render manager's image state, is shared by the brush, mask, clone and stamp, export
 * and flip-rotate managers. The layer, filter, brush, crop, mask and clone and stamp services each
 * take the same HistoryService, so their edits share one history. Original, ImagePath and Name
 * stay unset until SetImage runs. Saved-state tracking compares the history index stored by
 * SetSaveCheckPoint with the current step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Settings;
using Common.Core.Managers;
using Common.Core.Models;
using Common.Core.Models.History;
using Common.Core.Services;
using Common.Web.Interfaces;
using MiplWrapper;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// An image open in the editor, with its own processings, cache, history and the services
    /// that edit it; the layers manager and the render manager are the program's. The image is
    /// set by the load manager. Disposing cancels the document's work and stops its processings.
    /// </summary>
    public class SydalinImageDocument : IImageDocument, IDisposable
    {
        /// <summary>
        /// Its token is handed out through CancellationToken, and cancelling it in Dispose signals
        /// all work that holds that token.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// The history index recorded at the last save; it is 0 until SetSaveCheckPoint first runs.
        /// </summary>
        private int _saveCheckPoint;

        /// <param name="guid">The catalog's GUID of the image, by which the document is told apart.</param>
        public SydalinImageDocument(string guid, IProcessingManager processingManager, ICacheManager cacheManager,
            ILayersManager layersManager, HistoryManager historyManager, IRenderManager renderManager,
            IUIController uiController, IAnalyticsHelper analyticsHelper, IHistoryStepNamesProvider stepNamesProvider,
            IFiltersInfo filtersInfo, IProcessingSettings processingSettings)
        {
            Guid = guid;
            ProcessingManager = processingManager;
            CacheManager = cacheManager;
            LayersManager = layersManager;
            HistoryManager = historyManager;
            // The local variable is passed to the managers below, so they all share the same
            // instance that ImageStorage exposes.
            ImageStorage imageStorage = new ImageStorage { ImageState = renderManager.ImageState };
            ImageStorage = imageStorage;
            NumberGeneratorService = new NumberGeneratorService();
            Layers = new List<ILayer>();
            DocumentInfo = new SydalinDocumentInfo();
            // Passes this from inside the constructor; SydalinSerializeSpecific only stores the
            // reference and reads ImagePath and CacheManager later, when saving.
            SerializeSpecific = new SydalinSerializeSpecific(this);

            // HistoryService must be assigned before the services below are built, since they all
            // take it; created earlier, they would receive null.
            HistoryService = new HistoryService(historyManager, this, renderManager, layersManager);
            LayersService = new LayersService(HistoryService, layersManager, analyticsHelper);
            FiltersService = new FiltersService(HistoryService, layersManager, analyticsHelper, stepNamesProvider);
            // BrushManager and CloneAndStampManager are not kept as properties and are reached
            // only through their services, unlike CropManager and MaskManager.
            BrushService = new BrushService(HistoryService, new BrushManager(processingManager, imageStorage), analyticsHelper);
            CropManager = new CropManager(processingSettings);
            CropService = new CropService(HistoryService, CropManager, analyticsHelper);
            MaskManager = new MaskManager(processingManager, imageStorage);
            MasksService = new MasksService(HistoryService, MaskManager, layersManager);
            CloneAndStampService = new CloneAndStampService(HistoryService, new CloneAndStampManager(processingManager, imageStorage));
            ExportManager = new ExportManager(processingManager, imageStorage, processingSettings, NumberGeneratorService, filtersInfo);
            FlipRotateImageManager = new FlipRotateImageManager(imageStorage, uiController);
        }

        public IMiplImage Original { get; private set; }

        public string ImagePath { get; private set; }

        public string Name { get; set; }

        public string Guid { get; }

        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public List<ILayer> Layers { get; set; }

        public ILayer CurrentLayer { get; set; }

        public ILayout CurrentLayout { get; set; }

        public IFilterDTO CurrentFilter { get; set; }

        public IDocumentInfo DocumentInfo { get; set; }

        public IImageStorage ImageStorage { get; }

        public ISerializeSpecific SerializeSpecific { get; }

        public IProcessingManager ProcessingManager { get; }

        public ICacheManager CacheManager { get; }

        public INumberGeneratorService NumberGeneratorService { get; }

        public HistoryManager HistoryManager { get; }

        public HistoryService HistoryService { get; }

        public ILayersManager LayersManager { get; }

        public ILayersService LayersService { get; }

        public IMasksService MasksService { get; }

        public FiltersService FiltersService { get; }

        public BrushService BrushService { get; }

        public CropService CropService { get; }

        public CloneAndStampService CloneAndStampService { get; }

        public CropManager CropManager { get; }

        public MaskManager MaskManager { get; }

        public IExportManager ExportManager { get; }

        public FlipRotateImageManager FlipRotateImageManager { get; }

        /// <summary>
        /// The image the document edits, from the file at the path.
        /// </summary>
        public void SetImage(IMiplImage original, string imagePath)
        {
            Original = original;
            ImagePath = imagePath;
            // Name becomes the file name part of the path, so a path ending in photo.jpg gives
            // photo.jpg; LoadInitialPluginSmartAsync overwrites it after loading.
            Name = Path.GetFileName(imagePath);
        }

        /// <summary>
        /// Marks the current history step as the one saved.
        /// </summary>
        public void SetSaveCheckPoint()
        {
            // Call after a save completes; the index is whatever the history service reports as
            // current at that moment.
            _saveCheckPoint = HistoryService.GetIndexOfCurrentHistoryStep();
        }

        /// <summary>
        /// True when the current history step is not the one saved last.
        /// </summary>
        public bool GetUnsavedChangesPresent()
        {
            // Whether the stored index still counts as the current step is decided by
            // HistoryService.IsCheckPoint.
            return !HistoryService.IsCheckPoint(_saveCheckPoint);
        }

        public void Dispose()
        {
            // The token is cancelled first, so work holding it is signalled before the processing
            // manager goes; with the ProcessingManager shown here, disposing starts the stop of
            // all its processings.
            _cancellationTokenSource.Cancel();
            ProcessingManager.Dispose();
            (CacheManager as IDisposable)?.Dispose();
            // Only the list is emptied; the layers themselves are not disposed here.
            Layers.Clear();
        }
    }
}
