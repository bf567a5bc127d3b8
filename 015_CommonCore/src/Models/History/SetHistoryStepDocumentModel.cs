/*
 * Applies a saved history step to an open image document and then brings the rest of the editor in
 * line with it. SetStepAsync records the current layer, its visible filters and every layer's
 * transform. It puts the UI and layers manager into a loading state and lets a fresh
 * SetHistoryStepModel rebuild layers and filters from the step file or from the history service's
 * default step. That model's Result then drives orientation, crop and current-layer changes. The
 * document is rendered last, and the UI is told only about what actually changed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using PListNet.Nodes;

namespace Common.Core.Models.History {
    public class SetHistoryStepDocumentModel {
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IUIController _uiController;

        private readonly ILayoutMaskUpdater _maskUpdater;
        /// <summary>
        /// Rebuilt by Init on every SetStepAsync call; its Result is read only after SetStep
        /// returns OK. These per-call fields are overwritten by each call, so overlapping calls on
        /// one instance share them.
        /// </summary>
        private SetHistoryStepModel _setHistoryStepModel;
        /// <summary>
        /// Current layer ID and its visible filter IDs before the step, compared afterwards to
        /// choose between switching layers and raising a filters-changed event.
        /// </summary>
        private uint _currentLayerID;
        private List<uint> _filtersIds;
        private IHistoryStateLoader _historyStateLoader;

        public SetHistoryStepDocumentModel(IUIController uiController, IRenderManager renderManager,
            ILayersManager layersManager, IHistoryStateLoader historyStateLoader) {
            _historyStateLoader = historyStateLoader.OrThrowIfNull(nameof(historyStateLoader));
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _maskUpdater = new HistoryStepLayoutMaskUpdater();
        }

        public async Task<DocumentErrorsEnum> SetStepAsync<T>(T document,
            IDeserializeSpecific<T> deserializeSpecific, string pathToStep, CancellationToken cancellationToken)
            where T : IImageDocument {
            cancellationToken.ThrowIfCancellationRequested();
            // Init must run before SetStep, because the before-step record is taken from the
            // document as it is now.
            Init(document);
            // Transform matrix and mapping mode per layer ID before the step, so
            // CheckImageTransform can later tell whether any layer's geometry moved.
            var layers = document.Layers
                .ToDictionary(x => x.ID, x => (x.TransformMatrix, x.ImageMappingMode));

            SetDocumentToLoadingState(document);
            DocumentErrorsEnum result;
            // A missing step file is not an error: the history service's default step is applied
            // instead.
            if (File.Exists(pathToStep)) {
                cancellationToken.ThrowIfCancellationRequested();
                result = _setHistoryStepModel.SetStep(document, deserializeSpecific, pathToStep, cancellationToken);
            } else {
                cancellationToken.ThrowIfCancellationRequested();
                result = _setHistoryStepModel.SetStep(document, deserializeSpecific,
                    document.HistoryService.DefaultStep, cancellationToken);
            }

            // On failure the loading state entered above is left too, so the UI and the layers
            // manager do not stay in it.
            if (result != DocumentErrorsEnum.OK) {
                _uiController.StopHistoryStepChange();
                await _layersManager.ForceRenderCurrentStateWaitRenderAsync(document, document.CancellationToken);
                return result;
            }

            cancellationToken.ThrowIfCancellationRequested();
            // Orientation is applied before the crop because SetImageOrientation updates the image
            // size that the crop is then adapted to.
            var orientationChanged = SetImageOrientation(document, _setHistoryStepModel.Result.ImageOrientation);

            // The saved crop belongs to PreferredCropImageSize; ChangeCropCanvasSize adapts it to
            // the document's current image size.
            var cropAdjustment = CropHelper.ChangeCropCanvasSize(_setHistoryStepModel.Result.CropAdjustment,
                _setHistoryStepModel.Result.PreferredCropImageSize, document.ImageStorage.ImageInfo.ImageSize);

            var cropChanged = await SetCropDescription(document, cropAdjustment, cancellationToken);

            var transformChanged = CheckImageTransform(layers, document.Layers);
            // The three flags decide which follow-up notifications SetDocumentToNormalState sends.
            await SetDocumentToNormalState(document, orientationChanged, cropChanged, transformChanged);
            return DocumentErrorsEnum.OK;
        }

        private void Init<T>(T document) where T : IImageDocument {
            _setHistoryStepModel = new SetHistoryStepModel(_layersManager, _historyStateLoader);
            var vectorMaskLayer = document.CurrentLayer;
            _currentLayerID = vectorMaskLayer.ID;
            _filtersIds = vectorMaskLayer.FiltersGroup.Filters
                .Where(f => !f.IsHidden)
                .Select(x => x.ID)
                .ToList();
        }

        /// <summary>
        /// Returns true if any layer present after the step is new or differs in transform matrix
        /// or mapping mode. Layers that the step only removed do not count, since only the
        /// after-step layers are iterated. Example: the record holds {1: M, 2: N}, and after the
        /// step there are layer 1 with M and layer 3, so layer 3 is missing from the record and the
        /// result is true.
        /// </summary>
        private bool CheckImageTransform(IDictionary<uint, (
                System.Windows.Media.Matrix TransformMatrix, ImageMappingModes
                ImageMappingMode)>
                layersMatrix,
            IReadOnlyCollection<ILayer> historyLayers) {
            return historyLayers.Any(x => {
                if (!layersMatrix.ContainsKey(x.ID)) {
                    return true;
                }

                if (!layersMatrix[x.ID].TransformMatrix.Equals(x.TransformMatrix)) {
                    return true;
                }

                return !layersMatrix[x.ID].ImageMappingMode.Equals(x.ImageMappingMode);
            });
        }
        
        /// <summary>
        /// Undone by StopHistoryStepChange both on the failure path and in
        /// SetDocumentToNormalState.
        /// </summary>
        private void SetDocumentToLoadingState<T>(T document) where T : IImageDocument {
            _uiController.StartHistoryStepChange();
            _layersManager.BeginUpdate();
        }

        /// <summary>
        /// Returns false and changes nothing when the orientation already matches. Otherwise it
        /// pushes the new FlipRotateInfo to the render manager, brush service, layers manager and
        /// image storage, in that order.
        /// </summary>
        public bool SetImageOrientation<T>(T document, ImageOrientationEnum imageOrientation)
            where T : IImageDocument {
            if (document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation() == imageOrientation) {
                return false;
            }

            document.FlipRotateImageManager.SetFlipRotateInfo(imageOrientation);
            _renderManager.SetImageOrientation(document.FlipRotateImageManager.FlipRotateInfo);
            document.BrushService.SetImageOrientation(document.FlipRotateImageManager.FlipRotateInfo);
            _layersManager.SetImageOrientation(document, document.FlipRotateImageManager.FlipRotateInfo, false);
            document.ImageStorage.UpdateImageSize(document.FlipRotateImageManager.FlipRotateInfo);
            return true;
        }

        /// <summary>
        /// Returns true only when a crop was applied. Nothing happens when both crops are null or
        /// when the current crop equals the new one. A null current crop with a non-null new crop
        /// always goes to CropImage.
        /// </summary>
        public async Task<bool> SetCropDescription<T>(T document, ICropAdjustment cropAdjustment,
            CancellationToken cancellationToken) where T : IImageDocument {
            if (document.ImageStorage.CropAdjustment == null && cropAdjustment == null) {
                return false;
            }

            if (document.ImageStorage.CropAdjustment == null ||
                !document.ImageStorage.CropAdjustment.Equals(cropAdjustment)) {
                await document.CropManager.CropImage(document, cropAdjustment, cancellationToken);
                return true;
            }

            return false;
        }

        private async Task SetDocumentToNormalState<T>(T document, bool orientationChanged, bool cropChanged,
            bool transformChanged) where T : IImageDocument {
            // The UI leaves the loading state and the document is fully rendered before the
            // current layer, masks and previews are updated.
            _uiController.StopHistoryStepChange();

            await _layersManager.ForceRenderCurrentStateWaitRenderAsync(document, document.CancellationToken);

            var currentLayer = _setHistoryStepModel.Result.CurrentLayer;
            // A null result layer leaves the selection as it is. A different layer gets selected;
            // the same layer only gets a filters event, and only when its visible filters changed.
            if (currentLayer != null) {
                if (currentLayer.ID != _currentLayerID) {
                    _layersManager?.SetCurrentLayer(document, currentLayer.ID);
                } else {
                    RaiseFiltersGroupChanged(currentLayer);
                }
            }

            // Refreshes masks and layer previews for the layer and filter IDs whose masks the step
            // replaced.
            _maskUpdater.UpdateMaskAndLayersPreview(document,
                _layersManager, document.FlipRotateImageManager,
                _setHistoryStepModel.Result.UpdateMaskPreviewLayoutList, orientationChanged);

            if (orientationChanged) {
                _uiController.RaiseFlipRotateChanged(document.FlipRotateImageManager.FlipRotateInfo);
            }

            // Preset previews are refreshed once if orientation, crop or any layer transform
            // changed.
            if (orientationChanged || cropChanged || transformChanged) {
                _uiController.UpdatePresetsPreview();
            }
        }

        /// <summary>
        /// Compares visible filter IDs before and after the step. It returns early when the counts
        /// match and no old ID is gone, so a pure reorder such as [4, 7] to [7, 4] raises nothing.
        /// By contrast, [4, 7] to [4, 7, 9] raises an event because the count differs, and [4, 7]
        /// to [4, 9] does because 7 was removed.
        /// </summary>
        private void RaiseFiltersGroupChanged(ILayer currentLayer) {
            var currentFiltersIds = currentLayer.FiltersGroup
                .Filters
                .Where(f => !f.IsHidden)
                .Select(x => x.ID).ToList();
            var removedFiltersCount = _filtersIds.Except(currentFiltersIds).ToList();
            if (_filtersIds.Count == currentFiltersIds.Count && !removedFiltersCount.Any()) {
                return;
            }

            _uiController?.RaiseFiltersGroupChanged(currentLayer.ID, currentLayer.FiltersGroup, null);
        }
    }
}
