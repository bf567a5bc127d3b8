/*
 * Rebuilds a document's layers and filters so they match one serialized history state, touching
 * only the parts whose state differs. SetStep either loads the state's root node or receives it,
 * and each run starts by resetting the per-call parser, mask list and Result. ParseState
 * deserializes the node, lets DeleteWasteLayers act on the document, then walks the saved layers
 * in order. Each saved layer is matched to a document layer, or added if absent, and then
 * reconciled for position, filter group, values and mask; filters and sub-filters are reconciled
 * in the same state-driven way. IDs whose masks changed are collected and handed back in Result
 * along with crop, orientation and the active layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.DTO;
using Common.Core.Exceptions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.ApplicationEnvironment;
using MiplWrapper;
using PListNet.Nodes;

namespace Common.Core.Models.History {
    public class SetHistoryStepModel {
        private readonly ICommonLayersManager _layersManager;
        private LayerParserModel _layerParserModel;
        private FiltersGroupParserModel _filtersGroupParserModel;
        /// <summary>
        /// Layer and filter IDs whose masks were replaced. SetResult passes this same list into
        /// Result for the caller's mask preview update.
        /// </summary>
        private List<uint> _updateMaskPreviewLayoutList;
        private ParsedDocumentState _parsedDocumentState;
        private IHistoryStateLoader _historyStateLoader;

        /// <summary>
        /// Replaced at the start of every SetStep by a result holding only an empty mask list, and
        /// filled in only when parsing reaches its end.
        /// </summary>
        public SetHistoryStepResult Result { get; private set; }

        public SetHistoryStepModel(ICommonLayersManager layersManager, IHistoryStateLoader historyStateLoader) {
            _historyStateLoader = historyStateLoader.OrThrowIfNull(nameof(historyStateLoader));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        public DocumentErrorsEnum SetStep<T>(T document,
            IDeserializeSpecific<T> deserializeSpecific, string pathToStep, CancellationToken cancellationToken,
            bool isSync = false) where T : IImageDocument {
            Init(document);
            // A null root node is reported as DocumentNotFound, and nothing in the document has
            // been changed at that point.
            DictionaryNode rootNode = _historyStateLoader.Load(pathToStep, isSync);
            if (rootNode == null) {
                return DocumentErrorsEnum.DocumentNotFound;
            }

            return ParseState(document, deserializeSpecific, rootNode, cancellationToken);
        }

        public DocumentErrorsEnum SetStep<T>(T document,
            IDeserializeSpecific<T> deserializeSpecific, DictionaryNode rootNode, CancellationToken cancellationToken)
            where T : IImageDocument {
            Init(document);
            return ParseState(document, deserializeSpecific, rootNode, cancellationToken);
        }

        /// <summary>
        /// A fresh parser and list are created per call, so IDs from an earlier step never carry
        /// into this one.
        /// </summary>
        private void Init<T>(T document) where T : IImageDocument {
            _filtersGroupParserModel = new FiltersGroupParserModel(_layersManager);
            _updateMaskPreviewLayoutList = new List<uint>();
            Result = new SetHistoryStepResult {
                UpdateMaskPreviewLayoutList = new List<uint>(),
            };
        }

        private DocumentErrorsEnum ParseState<T>(
            T document, IDeserializeSpecific<T> deserializeSpecific,
            DictionaryNode rootNode, CancellationToken cancellationToken)
            where T : IImageDocument {
            _parsedDocumentState = HistoryLayersParser.Deserialize(rootNode);

            // An empty saved canvas size falls back to the canvas size reported by
            // deserializeSpecific.
            _layerParserModel = new LayerParserModel(_layersManager,
                _parsedDocumentState.PreferredStateCanvasSize.IsEmpty
                    ? deserializeSpecific.GetCanvasSize()
                    : _parsedDocumentState.PreferredStateCanvasSize);

            // Runs before matching, so it sees the document as it was before any saved layer is
            // added.
            _layerParserModel.DeleteWasteLayers(document, _parsedDocumentState.Layers);
            
            cancellationToken.ThrowIfCancellationRequested();
            CheckLayersState(document, deserializeSpecific, _parsedDocumentState.Layers, cancellationToken);
            // The loops below stop silently on cancellation, so this throw keeps a half-applied
            // step from being reported as OK.
            cancellationToken.ThrowIfCancellationRequested();
            SetResult(document, _parsedDocumentState.CropAdjustment, _parsedDocumentState.ImageOrientation);
            return DocumentErrorsEnum.OK;
        }

        private void SetResult<T>(T document, ICropAdjustment cropAdjustment, ImageOrientationEnum imageOrientation)
            where T : IImageDocument {
            // The active layer is resolved by its saved position, not by ID.
            var layerPos = _parsedDocumentState.CurrentLayerPos;
            Result = new SetHistoryStepResult {
                CropAdjustment = cropAdjustment,
                ImageOrientation = imageOrientation,
                UpdateMaskPreviewLayoutList = _updateMaskPreviewLayoutList,
                CurrentLayer = _layerParserModel.GetActiveLayer(document, layerPos),
                CurrentLayerPos = layerPos,
                PreferredCanvasSize = _parsedDocumentState.PreferredStateCanvasSize,
                PreferredCropImageSize = _parsedDocumentState.PreferredCropImageSize
            };
        }

        /// <summary>
        /// Walks the saved layers in order and pairs each one with a document layer whose State
        /// equals the saved State or whose HistoryId equals the saved ID. previousLayerID tracks
        /// the last handled layer so that a new layer is added after it; it starts at 0 for the
        /// first. A LoadImageException only skips that saved layer, and previousLayerID then still
        /// points at the layer handled before it.
        /// </summary>
        private void CheckLayersState<T>(T document,
            IDeserializeSpecific<T> deserializeSpecific, List<HistoryLayerInfo> historyLayers,
            CancellationToken cancellationToken)
            where T : IImageDocument {
            uint previousLayerID = 0;
            // Number of leading saved positions that reuse the document layer at the same index
            // instead of adding one: 1 normally, 2 when the first document layer is hidden.
            // Example: with a hidden first layer, unmatched saved layers 0 and 1 reuse document
            // layers 0 and 1, while an unmatched saved layer 2 is added after the layer from
            // position 1.
            int layerHistoryPos = 1;
            if (cancellationToken.IsCancellationRequested) {
                return;
            }

            if (document.Layers.Any() && document.Layers.First().IsHidden) {
                layerHistoryPos = 2;
            }

            for (int historyLayerPos = 0; historyLayerPos < historyLayers.Count; historyLayerPos++) {
                try {
                    if (cancellationToken.IsCancellationRequested) {
                        break;
                    }

                    var historyLayer = historyLayers[historyLayerPos];
                    var currentLayer = document.Layers
                        .FirstOrDefault(l => l.State == historyLayer.State || l.HistoryId == historyLayer.ID);
                    if (currentLayer == null) {
                        if (cancellationToken.IsCancellationRequested) {
                            break;
                        }

                        if (historyLayerPos < layerHistoryPos) {
                            currentLayer = document.Layers.ElementAt(historyLayerPos);
                        } else {
                            _layerParserModel.AddLayer(document,
                                deserializeSpecific, historyLayer, previousLayerID, cancellationToken);
                            // The added layer is found again by HistoryId. If it is not found, an
                            // ArgumentException is thrown; the catch below does not handle it, so
                            // it ends the whole step.
                            currentLayer = document.Layers.FirstOrDefault(y => y.HistoryId == historyLayer.ID);
                            if (currentLayer == null) {
                                throw new ArgumentException(nameof(currentLayer));
                            }
                        }
                    }

                    if (cancellationToken.IsCancellationRequested) {
                        break;
                    }

                    // The loop index, not the reuse count, is passed as the target position.
                    CheckLayerState(document, deserializeSpecific,
                        historyLayer, currentLayer, previousLayerID, historyLayerPos, cancellationToken);
                    previousLayerID = currentLayer.ID;
                } catch (LoadImageException e) {
                    Log.Warning(e);
                }
            }
        }

        /// <summary>
        /// An equal State means the layer already matches and nothing is touched. Otherwise the
        /// layer is moved to its saved position, its filter group is reconciled and its values are
        /// copied. Its mask is reloaded only when the mask state differs from the saved mask GUID.
        /// </summary>
        private void CheckLayerState<T>(T document,
            IDeserializeSpecific<T> deserializeSpecific, HistoryLayerInfo historyLayer, ILayer currentLayer,
            uint previousLayerID, int layerHistoryPos,
            CancellationToken cancellationToken) where T : IImageDocument {
            if (currentLayer.State.Equals(historyLayer.State)) {
                return;
            }

            if (cancellationToken.IsCancellationRequested) {
                return;
            }

            _layerParserModel.CheckLayerPos(document, currentLayer, layerHistoryPos);

            if (cancellationToken.IsCancellationRequested) {
                return;
            }

            var deserializeFiltersGroup = new DeserializeFiltersGroup(document.CacheManager,
                document.NumberGeneratorService);
            IFiltersGroupDTO historyFiltersGroup = deserializeFiltersGroup.ParseFiltersGroup(
                historyLayer.Node,
                currentLayer, deserializeSpecific);

            if (cancellationToken.IsCancellationRequested) {
                return;
            }

            CheckFiltersGroupState(document, currentLayer.ID,
                historyFiltersGroup, currentLayer.FiltersGroup, cancellationToken);

            if (cancellationToken.IsCancellationRequested) {
                return;
            }

            // The last argument is true only for the layer at saved position 0.
            _layerParserModel.SetLayerValues(document, historyLayer.Node, (Layer) currentLayer, layerHistoryPos == 0);
            if (!currentLayer.MaskState.Equals(historyLayer.MaskGuid)) {
                _layerParserModel.SetLayerMask(document, historyLayer.Node, currentLayer, cancellationToken);
                // Recorded so the caller refreshes this layer's mask preview.
                _updateMaskPreviewLayoutList.Add(currentLayer.ID);
            }
        }

        private void CheckFiltersGroupState<T>(T document, uint layerID,
            IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup,
            CancellationToken cancellationToken) where T : IImageDocument {
            CheckFiltersListState(document, layerID, historyFiltersGroup.Filters.ToList(),
                currentFiltersGroup.Filters.ToList(),
                cancellationToken);
            CheckFiltersGroupValues(historyFiltersGroup, currentFiltersGroup);
        }

        /// <summary>
        /// Current filters are handed to DeleteWasteFilters first. Then each saved filter at index
        /// i is looked up with i as a hint, added if not found, and reconciled with i as its target
        /// position.
        /// </summary>
        private void CheckFiltersListState<T>(T document, uint layerID,
            List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters,
            CancellationToken cancellationToken) where T : IImageDocument {
            if (historyFilters == null && currentFilters == null) {
                return;
            }

            _filtersGroupParserModel.DeleteWasteFilters(document, layerID, historyFilters, currentFilters,
                cancellationToken);
            if (historyFilters == null) {
                return;
            }

            for (int i = 0; i < historyFilters.Count; i++) {
                IFilterDTO currentFilter = _filtersGroupParserModel.FindFilter(historyFilters[i], i, currentFilters);
                if (currentFilter == null) {
                    currentFilter = _filtersGroupParserModel.AddFilter(document, layerID, historyFilters[i]);
                }

                CheckFilterState(document, layerID, historyFilters[i], currentFilter, false, cancellationToken, i);
            }
        }

        private void CheckFiltersGroupValues(IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup) {
            if (historyFiltersGroup.Uuid != currentFiltersGroup.Uuid) {
                this._filtersGroupParserModel.SetFiltersGroupUuid(currentFiltersGroup, historyFiltersGroup.Uuid);
            }
        }

        /// <summary>
        /// Moves the filter when its index in the layer's live filter list differs from the saved
        /// position, passing the ID of the filter now at that position. Example: for [A, B, C] with
        /// C saved at 0, the index 2 differs from 0, so C is moved with A as the reference. The
        /// target index is read before the comparison, so it must be valid even when no move is
        /// needed.
        /// </summary>
        private void CheckFilterPos<T>(T document, uint layerID, IFilterDTO currentFilter, int filterHistoryPos)
            where T : IImageDocument {
            var currentFilters = document.Layers.FirstOrDefault(y => y.ID == layerID).FiltersGroup.Filters;
            var indexOfCurrentFilter = currentFilters.IndexOf(currentFilter);
            var nextFilterId = currentFilters[filterHistoryPos].ID;
            if (indexOfCurrentFilter != filterHistoryPos) {
                _layersManager.MoveFilter(document, layerID, currentFilter.ID, nextFilterId);
            }
        }

        /// <summary>
        /// An equal State skips the filter and its whole sub-filter tree. Only top-level filters
        /// get a target position, since sub-filters are passed none. Each saved effect is matched
        /// to a current one by ParamName plus EffectName, or to null when none matches. The state
        /// is stamped last, so if any step throws, the filter stays unequal and is not skipped on
        /// the next pass.
        /// </summary>
        private void CheckFilterState<T>(T document, uint layerID, IFilterDTO historyFilter, IFilterDTO currentFilter,
            bool isSubFilter, CancellationToken cancellationToken, int? filterHistoryPos = null)
            where T : IImageDocument {
            if (currentFilter.State.Equals(historyFilter.State)) {
                return;
            }

            if (filterHistoryPos.HasValue) {
                CheckFilterPos(document, layerID, currentFilter, filterHistoryPos.Value);
            }

            CheckSubFilters(document, layerID, historyFilter.SubFilters, currentFilter.SubFilters, cancellationToken);

            historyFilter.Effects.ToList().ForEach(x => this._filtersGroupParserModel.CheckEffectState(document,
                layerID, historyFilter.ID, x,
                currentFilter.Effects.FirstOrDefault(y => y.ParamName == x.ParamName && y.EffectName == x.EffectName),
                cancellationToken));

            CheckFilterMask(document, historyFilter, currentFilter, cancellationToken);
            _filtersGroupParserModel.CheckFilterValues(document, layerID, historyFilter, currentFilter);
            ((FilterDTO) currentFilter).SetStateFromHistory(historyFilter.State);
        }

        /// <summary>
        /// Sub-filters are paired by index, not by ID, over the current count, so the saved list
        /// needs at least as many entries as the current one.
        /// </summary>
        private void CheckSubFilters<T>(T document, uint layerID, IExtendedReadOnlyCollection<IFilterDTO> historyFilters,
            IExtendedReadOnlyCollection<IFilterDTO> currentFilters,
            CancellationToken cancellationToken) where T : IImageDocument {
            if (currentFilters == null || historyFilters == null) {
                return;
            }

            for (int i = 0; i < currentFilters.Count; i++) {
                CheckFilterState(document, layerID, historyFilters[i], currentFilters[i], true, cancellationToken);
            }
        }

        /// <summary>
        /// Loads the filter mask from the cache by the saved mask state. When both the loaded mask
        /// and the current mask are null, nothing is set and the mask state is not stamped.
        /// Otherwise the mask is applied, the filter ID is queued for a preview refresh and the
        /// mask state is stamped.
        /// </summary>
        private void CheckFilterMask<T>(T document,
            IFilterDTO historyFilter,
            IFilterDTO currentFilter, CancellationToken cancellationToken) where T : IImageDocument {
            if (currentFilter.MaskState.Equals(historyFilter.MaskState)) {
                return;
            }

            var mask = document.CacheManager.GetMaskFromResources(historyFilter.MaskState, cancellationToken);
            if (mask == null && currentFilter.Mask == null) {
                return;
            }

            _layersManager.SetMask(document, currentFilter, mask);
            _updateMaskPreviewLayoutList.Add(currentFilter.ID);
            ((FilterDTO) currentFilter).SetMaskStateFromHistory(historyFilter.MaskState);
        }
    }
}
