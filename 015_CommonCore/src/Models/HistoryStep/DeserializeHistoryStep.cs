/*
 * Applies a stored history step to a document by delegating the parsing and applying to a base
 * deserializer and wrapping that call in document state changes. Before the step, render
 * operations stop and the document enters either document-load mode on the layers manager or
 * history-step-change mode on the UI controller, chosen by canSetDocumentLoading. If the base call
 * throws, the same mode is left, rendering restarts and the exception is rethrown. On success, the
 * document selects the active layer, renders, updates masks and, after a flip or rotate, refreshes
 * previews. Each call overwrites the current layer's filter-ID snapshot that the filters-changed
 * check later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DTO;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using PListNet;
using PListNet.Nodes;
using IAdjustment = Common.Core.Interfaces.IAdjustment;

namespace Common.Core.Models.HistoryStep
{
    public class DeserializeHistoryStep : IDeserializeHistoryStep
    {
        private readonly IDeserializeHistoryStep _stepExt;
        private readonly ILayoutMaskUpdater _maskUpdater;
        private readonly IDocumentToManagerArgsConverter _converter;
        private readonly ILayersManager _layersManager;
        private readonly IUIController _uiController;
        /// <summary>
        /// Filter IDs of the current layer, taken before the step is applied, so
        /// RaiseFiltersGroupChanged can compare them with the filters of the layer selected
        /// afterwards.
        /// </summary>
        private List<uint> _filtersIds;
        public DeserializeHistoryStep(IUIController uiController, ILayersManager layersManager)
        {
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            // The base deserializer does the actual work; this class only manages document state
            // around it.
            _stepExt = new DeserializeHistoryStepBase();
            _maskUpdater = new HistoryStepLayoutMaskUpdater();
            _converter = new DocumentToManagerArgsConverter();
        }

        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document,
            IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager,
            DictionaryNode rootNode, CancellationToken cancellationToken, bool canSetDocumentLoading = true)
            where T : IImageDocument
        {
            // The snapshot must be taken before the base call replaces the layers and filters.
            _filtersIds = document.CurrentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
            SetDocumentToLoadingState(document, canSetDocumentLoading);

            IDeserializeHistoryStepResult result;
            try
            {
                result = await _stepExt.SetHistoryStep(document, deserializeSpecific, renderManager, layersManager, rootNode,
                    cancellationToken);
            }
            catch
            {
                // Without this the document would stay in loading or history-change mode with
                // render operations stopped.
                RestoreDocumentState(document, canSetDocumentLoading);
                throw;
            }
            // The result's layer position picks the active layer, and its orientation flag decides
            // whether flip or rotate previews are refreshed.
            await SetDocumentToNormalState(document, result.CurrentLayerPosition, result.OrientationCanged, canSetDocumentLoading, cancellationToken);
            return result;
        }

        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document,
            IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager, ILayersManager layersManager,
            string pathToStep, CancellationToken cancellationToken, bool canSetDocumentLoading = true)
            where T : IImageDocument
        {
            _filtersIds = document.CurrentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
            SetDocumentToLoadingState(document, canSetDocumentLoading);

            IDeserializeHistoryStepResult result;
            try
            {
                result = await _stepExt.SetHistoryStep(document, deserializeSpecific, renderManager, layersManager, pathToStep, cancellationToken, true);
            }
            catch
            {
                RestoreDocumentState(document, canSetDocumentLoading);
                throw;
            }
            await SetDocumentToNormalState(document, result.CurrentLayerPosition, result.OrientationCanged, canSetDocumentLoading, cancellationToken);
            
            return result;
        }

        private void SetDocumentToLoadingState<T>(T document, bool canSetDocumentLoading) where T : IImageDocument
        {
            // Render operations stay stopped until SetDocumentToNormalState or
            // RestoreDocumentState restarts them.
            document.ProcessingManager.StopAddRenderOperations();
            if (canSetDocumentLoading)
                _layersManager.StartDocumentLoad();
            else
                _uiController.StartHistoryStepChange();
        }

        private async Task SetDocumentToNormalState<T>(T document, int currentLayerPos, bool orientationChanged, bool canSetDocumentLoading, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            // On cancellation the document leaves its loading or history-change state and render
            // operations start again.
            if (cancellationToken.IsCancellationRequested)
            {
                RestoreDocumentState(document, canSetDocumentLoading);
                return;
            }

            // Leaves the same mode that SetDocumentToLoadingState entered for the same flag value.
            if (canSetDocumentLoading)
                _layersManager.StopDocumentLoad();
            else
                _uiController.StopHistoryStepChange();

            // The active layer is chosen before rendering restarts, so the forced render and mask
            // update below work on the new current layer.
            SelectActiveLayer(document, currentLayerPos);
            document.ProcessingManager.StartAddRenderOperations();
            await _layersManager.ForceRenderCurrentStateWaitRenderAsync(document, cancellationToken);
            // Masks are updated only after the forced render has completed.
            _maskUpdater.UpdateAllMask(document, _layersManager);
            if (orientationChanged)
            {
                _layersManager?.UpdateLayersPreviewAfterFlipRotate(document, document.FlipRotateImageManager.FlipRotateInfo);
                document?.FlipRotateImageManager?.RaiseUIUpdate();
            }
        }

        private void RestoreDocumentState<T>(T document, bool canSetDocumentLoading) where T : IImageDocument
        {
            if (canSetDocumentLoading)
                _layersManager.StopDocumentLoad();
            else
                _uiController.StopHistoryStepChange();
            document.ProcessingManager.StartAddRenderOperations();
        }

        /// <summary>
        /// Raises the event only when the filter-ID set changed: with a snapshot of [1,2,3], [1,2]
        /// gives deleted [3] and [1,2,3,4] a different count, so both raise it. [1,2,4] raises it
        /// through deleted [3], while a reordered [3,2,1] raises nothing.
        /// </summary>
        private void RaiseFiltersGroupChanged(ILayer currentLayer)
        {
            var newIds = currentLayer.FiltersGroup.Filters.Select(x => x.ID).ToList();
            var deleteIds = _filtersIds.Except(newIds).ToList();

            if (_filtersIds.Count == newIds.Count && !deleteIds.Any())
                return;

            _uiController?.RaiseFiltersGroupChanged(currentLayer.ID, currentLayer.FiltersGroup);
        }

        private void SelectActiveLayer<T>(T document, int layerPos) where T : IImageDocument
        {
            var layer = GetCurrentLayer(document, layerPos);
            if (layer != null)
            {
                _layersManager.SetCurrentLayer(document, layer.ID);
                RaiseFiltersGroupChanged(layer);
            }
        }

        /// <summary>
        /// Maps the step's layer position to a layer, shifting by one when the first layer is
        /// hidden. For example, position 0 with a hidden first layer gives index 1. An out-of-range
        /// position falls back to the first layer. The document needs at least one layer, because
        /// First throws on an empty sequence.
        /// </summary>
        private ILayer GetCurrentLayer<T>(T document, int layerPos) where T : IImageDocument
        {
            var layerPosition = layerPos;
            var layers = document.Layers;
            if (layers.First().IsHidden)
                layerPosition++;
            var layer = layers.First();
            if (layerPosition >= 0 && layerPosition < layers.Count)
                layer = document.Layers.ToList()[layerPosition];

            return layer;
        }
    }
}
