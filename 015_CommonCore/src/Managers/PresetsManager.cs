/*
 * Creates presets from a document's current layer and prepares cloned documents from which preset
 * previews are rendered. It keeps a list of PresetProcessingData entries, one by default or a
 * count taken from LogSettings, and shares the list with a PresetsProcessingQueue that renders
 * previews from the clones. GetNeedCloneDocument compares a document with the first stored clone
 * to decide whether CloneDocuments must rebuild the list. CloneDocuments hands the old entries to
 * the queue for cleanup, adds empty entries, and schedules clones that fill each entry's Document
 * later. AddNewPreset clones the layer's filter group, can blank its DCP data, stores the preset
 * and publishes PresetAdded.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers.Special;
using Common.Core.Managers.SpecialProcessing;
using Common.Core.Models;
using Common.Core.Models.Document;
using Common.Core.Models.Image;
using Common.Core.Models.Presets;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Unity;

namespace Common.Core.Managers
{
    public class PresetsManager : IPresetsManager, IDisposable
    {
        #region private fields

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Queue that renders preset previews; it receives the processing data list each time the
        /// list is rebuilt.
        /// </summary>
        private readonly PresetsProcessingQueue _model;

        private readonly ITaskManager _taskManager;
        /// <summary>
        /// The same list instance is cleared and refilled on each rebuild and is then passed to
        /// _model again.
        /// </summary>
        private readonly List<PresetProcessingData> _presetProcessingData;
        private readonly IFiltersInfo _filterinfo;
        private readonly IWorkspacesList _workspacesList;
        private readonly IFiltersGroupFactory _filtersGroupFactory;
        private PreviewPresetSizeModel _previewPresetSizeModel;

        /// <summary>
        /// One layers manager is shared by every processing entry and by every preview document
        /// created here.
        /// </summary>
        private readonly SimpleLayersManager _layersManager;
        /// <summary>
        /// One document copy unless LogSettings supplies another count in the constructor.
        /// </summary>
        private readonly int _countDocuments = 1;

        #endregion

        #region constructor

        [InjectionConstructor]
        public PresetsManager(IFiltersInfo filterinfo,
                              IWorkspacesList workspacesList,
                              IFiltersGroupFactory filtersGroupFactory,
                              ITaskManager taskManager,
                              IPresetProcessingModel presetProcessingModel)
        {
            _taskManager = taskManager.OrThrowIfNull(nameof(taskManager));

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _filterinfo = filterinfo.OrThrowIfNull(nameof(filterinfo));
            _workspacesList = workspacesList.OrThrowIfNull(nameof(workspacesList));
            _filtersGroupFactory = filtersGroupFactory.OrThrowIfNull(nameof(filtersGroupFactory));
            _layersManager = new SimpleLayersManager(_filterinfo, _workspacesList, _filtersGroupFactory);
            _previewPresetSizeModel = new PreviewPresetSizeModel();

            _presetProcessingData = new List<PresetProcessingData>();

            if (LogSettings.IsSetCountDocumentCopiesForPresets)
            {
                _countDocuments = LogSettings.CountDocumentCopiesForPresets;
            }
            _model = new PresetsProcessingQueue(_taskManager, presetProcessingModel);
        }

        #endregion

        #region public methods

        public void StopUpdatePresetPreview()
        {
            // Drops preview requests still waiting in the queue.
            _model?.CleanQueue();
        }

        public bool IsDcpPresentInCurrentFilters(IImageDocument document, ILayersManager layersManager)
        {
            var currentLayer = document.CurrentLayer;

            if (currentLayer == null)
            {
                return false;
            }

            var dcpEffect = layersManager.GetDcpEffect(currentLayer.FiltersGroup, currentLayer.IsRaw);

            // DCP counts as present only when the effect exists and its OptionalData is a
            // non-empty string; a non-string value counts as absent.
            return !string.IsNullOrEmpty(dcpEffect?.OptionalData as string);
        }

        public IFiltersGroupDTO AddNewPreset(IImageDocument document, ILayersManager layersManager, IPresetsStorage presetsStorage, string newPresetName, bool saveDcp = true)
        {
            var currentLayer = document.CurrentLayer;

            if (currentLayer == null)
            {
                return null;
            }

            // The clone is taken from the current layer's filter group, found by the layer ID.
            var clonePreset = layersManager.CloneFiltersGroupForNewPreset(document, currentLayer.ID);

            if (clonePreset == null)
            {
                return null;
            }

            // Blanking acts on the clone, so the layer's own DCP data is left as it is.
            if (!saveDcp)
            {
                RemoveDcp(layersManager, clonePreset, currentLayer);
            }

            // The layer's opacity is stored with the preset.
            var result = presetsStorage.AddNewPreset(newPresetName, clonePreset, currentLayer.Opacity);

            if (result == null)
            {
                return null;
            }

            // The layer is told about the stored preset before subscribers hear of it.
            currentLayer.PresetCreated(result);

            PresetAddedParamters @params = new PresetAddedParamters(result);
            _eventAggregator.GetEvent<PresetAdded>().Publish(@params);
            // The caller receives result.Clone() rather than the instance that was passed to the
            // layer and the event.
            return result.Clone();
        }

        public void GetPreviewImage(PresetUpdateDTO updateDTO)
        {
            _model.GetPreviewImage(updateDTO);
        }

        public bool GetNeedCloneDocument(IImageDocument document)
        {
            // Stays true, meaning clone again, when there is no data, no document, or the
            // document's token is cancelled.
            bool result = true;

            if (_presetProcessingData != null && _presetProcessingData.Any() && document != null)
            {
                if (!document.CancellationToken.IsCancellationRequested)
                {
                    // Only the first entry is checked, because CloneDocuments builds every entry
                    // from the same document; its Document is still null while its clone is
                    // running.
                    var data = _presetProcessingData[0].Document;

                    // False means the clones can be reused, for example when the original image,
                    // crop, flip and rotation, layer IDs in order, and current layer ID all match.
                    result = document?.Original != null
                             && (data == null
                                 || document.Original != data.Original
                                 || !CompareImageInfo(data.ImageStorage, document.ImageStorage)
                                 || !CompareLayers(document.Layers, data.Layers, document.CancellationToken)
                                 || !CompareCurrentLayer(document.CurrentLayer, data.CurrentLayer, document.CancellationToken));
                }
            }

            return result;
        }

        public BitmapSource GetPreviewWithoutPreset(IMiplImage image)
        {
            return _previewPresetSizeModel.GetImageCroppedToPreview(image);
        }

        public void CloneDocuments(IImageDocument document, CancellationToken token)
        {
            CreatePresetProcessingDataList();

            var commonToken = token;

            for (int index = 0; index < _presetProcessingData.Count; index++)
            {
                var data = _presetProcessingData[index];
                // With a null document the list is still rebuilt, but its entries keep a null
                // Document.
                if (document != null)
                {
                    // The clone is not awaited; Document is set on the entry created for this
                    // iteration when the task finishes.
                    _ = _taskManager.ScheduleAsync(async () => data.Document = await CloneDocumentAsync(document, commonToken).ConfigureAwait(false),
                        PriorityEnum.HighPriority,
                        SubPriorityEnum.HighPriority);
                }
            }
        }

        public PreviewImageDocument CreatePreviewDocument(ICacheManager cacheManager, IMiplImage preview,
            CancellationToken cancellationToken)
        {

            // A fresh storage whose image size is taken from the preview image.
            ImageStorage imageStorage = new ImageStorage
            {
                ImageState = new ImageState(),
                ImageInfo = new Common.Core.DataModels.ImageInfo()
            };
            imageStorage.ImageState.SetImageLoadState(new ImageLoadState());
            imageStorage.ImageInfo.ImageSize = preview.GetSize();

            var document = new PreviewImageDocument(preview, new SimpleProcessingManager(),
                cacheManager, imageStorage, cancellationToken);

            // The layers are set up with empty cache and layer names.
            _layersManager.InitImage(document, string.Empty, string.Empty, null, cancellationToken);
            return document;
        }

        public void CleanPreviewDocument(IImageDocument document)
        {
            if (document?.ProcessingManager == null)
            {
                return;
            }

            // Running StopProcessings as a main-queue operation means it executes after the work
            // already queued there.
            PauseOperation<bool> disposeOperation = new PauseOperation<bool>(
                _ =>
                {
                    document?.ProcessingManager?.StopProcessings();
                    return true;
                });

            document.ProcessingManager?.EnqueueOperationMain(disposeOperation);
        }

        #endregion

        #region private methods

        private void CreatePresetProcessingDataList()
        {
            // Old entries are handed to the model for cleanup before the list is emptied.
            if (_presetProcessingData != null)
            {
                _model.EnqueueCleanDocuments(_presetProcessingData);
                _presetProcessingData.Clear();
            }

            for (int index = 0; index < _countDocuments; index++)
            {
                var data = new PresetProcessingData
                {
                    Document = null,
                    IsProcessing = false,
                    LayersManager = _layersManager
                };
                _presetProcessingData.Add(data);
            }
            _model.SetPresetProcessingData(_presetProcessingData);
        }

        private async Task<IImageDocument> CloneDocumentAsync(IImageDocument original, CancellationToken token)
        {
            // This runs on the original's main queue, cloning its processing for another processor
            // with the application's processing settings.
            PauseOperation<IProcessing> cloneOperation = new PauseOperation<IProcessing>(
                processing => original.ProcessingManager.CloneProcessingForAnotherProcessor(processing,
                    Containers.AppStorages.AppSettings.ProcessingSettings));

            // Each stage checks both the document's token and the caller's token and throws
            // OperationCanceledException if either is cancelled.
            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();
            var processingManager =
                new SimpleProcessingManager(
                    await original.ProcessingManager.EnqueueOperationMainAsync(cloneOperation).ConfigureAwait(false));

            ImageStorage imageStorage = new ImageStorage {ImageState = new ImageState()};
            imageStorage.ImageState.SetImageLoadState(new ImageLoadState());

            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();
            imageStorage.CropAdjustment = original.ImageStorage.CropAdjustment;
            imageStorage.SetImageInfo(original.ImageStorage.ImageInfo);

            // Without flip and rotate info, a default FlipRotateInfo is used; otherwise a new one
            // is made with the same angle and flips.
            var angle = original?.ImageStorage?.FlipRotateInfo == null
                ? new FlipRotateInfo()
                : new FlipRotateInfo(original.ImageStorage.FlipRotateInfo.Angle, original.ImageStorage.FlipRotateInfo.FlipVertical, original.ImageStorage.FlipRotateInfo.FlipHorizontal);

            // The image size is recomputed from the copied image info and the rotation.
            imageStorage.UpdateImageSize(angle);

            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();
            var document = new PreviewImageDocument(original.Original, processingManager, original.CacheManager, imageStorage, token);
            // Layers are cloned, and the current layer is then found among the clones by ID; if no
            // clone has that ID, it is null.
            var layers = original.Layers.Select(l => l.Clone() as ILayer).ToList();
            document.Layers = layers;
            document.CurrentLayer = layers.FirstOrDefault(l => l.ID == original.CurrentLayer.ID);
            return document;
        }

        #endregion

        #region private static methods

        /// <summary>
        /// Equal only when both the crop adjustment and the flip and rotate settings match.
        /// </summary>
        private static bool CompareImageInfo(IImageStorage current, IImageStorage incoming)
        {
            return CompareCropAdjustment(current, incoming) && CompareFlipRotateInfo(current, incoming);
        }

        private static bool CompareCropAdjustment(IImageStorage current, IImageStorage incoming)
        {
            // Both missing counts as equal; only one missing counts as different; otherwise Equals
            // decides.
            if (current?.CropAdjustment == null && incoming?.CropAdjustment == null)
            {
                return true;
            }

            if (current?.CropAdjustment == null || incoming?.CropAdjustment == null)
            {
                return false;
            }

            return current.CropAdjustment.Equals(incoming.CropAdjustment);
        }

        private static bool CompareFlipRotateInfo(IImageStorage current, IImageStorage incoming)
        {
            if (current?.FlipRotateInfo == null && incoming?.FlipRotateInfo == null)
            {
                return true;
            }

            if (current?.FlipRotateInfo == null || incoming?.FlipRotateInfo == null)
            {
                return false;
            }

            // The angle is compared with Equals and the two flip flags with ==.
            return current.FlipRotateInfo.Angle.Equals(incoming.FlipRotateInfo.Angle)
                && current.FlipRotateInfo.FlipVertical == incoming.FlipRotateInfo.FlipVertical
                && current.FlipRotateInfo.FlipHorizontal == incoming.FlipRotateInfo.FlipHorizontal;
        }

        private static bool CompareLayers(List<ILayer> x, List<ILayer> y, CancellationToken token)
        {
            bool result = false;

            if (!token.IsCancellationRequested)
            {
                // Needs the same count and the same order of layers under LayerByIDComparer; a
                // cancelled token gives false, which makes the caller clone again.
                result = x.SequenceEqual(y, new LayerByIDComparer());
            }

            return result;
        }

        private static bool CompareCurrentLayer(ILayer x, ILayer y, CancellationToken token)
        {
            bool result = false;

            if (!token.IsCancellationRequested)
            {
                var first = x?.ID;
                var second = y?.ID;

                // Both null gives 0 == 0 with equal HasValue, so true; null against a layer with
                // ID 0 fails on HasValue.
                result = first.GetValueOrDefault() == second.GetValueOrDefault() && first.HasValue == second.HasValue;
            }

            return result;
        }

        private static void RemoveDcp(ILayersManager layersManager, IFiltersGroupDTO clonePreset, ILayer layer)
        {
            var dcpEffect = layersManager.GetDcpEffect(clonePreset, layer.IsRaw);

            // With no DCP effect in the clone there is nothing to blank.
            if (dcpEffect == null)
            {
                return;
            }

            dcpEffect.OptionalData = string.Empty;
            dcpEffect.OptionalDataInfo = string.Empty;
        }

        public void Dispose()
        {
            _model.Dispose();
        }

        #endregion
    }
}
