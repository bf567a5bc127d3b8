/*
 * Applies layer, filter, effect, mask and transform edits to an image document by calling the
 * matching operation on LayersManagerBase and then raising the matching event on the UI
 * controller, so views follow the model. Multi-step edits sit between BeginUpdate and
 * EndUpdate(document), or EndUpdateWaitRenderAsync when the caller needs render results, and most
 * UI events are raised once that bracket has closed. After a filter change a layer is flagged as
 * differing from its preset or workspace, and the UI hears of it only when the flag first turns
 * on. The cold and hot pixel overlay flags are kept in fields so they can be switched off and
 * later restored. Clone-and-stamp is a session of calls that share one field: prepare adds a
 * temporary layer, and complete or cancel removes it.
 */
namespace Common.Core.Managers.Layers
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Common.Core.Helpers;
    using Common.Core.Interfaces;
    using Common.Core.Interfaces.Filters;
    using Common.Core.DataModels;
    using Common.Core.DataModels.Parameters;
    using Common.Core.DTO;
    using Common.Core.Models;
    using Common.Core.Operations;
    using Common.Infrastructure;
    using Common.Infrastructure.ApplicationEnvironment;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Logics;
    using Common.Infrastructure.Models.FlipRotate;
    using MiplWrapper;

    /// <summary>
    /// Many public members only forward to a same-named ...Base method. The ones with logic add
    /// null checks, update brackets, UI notifications and change flags around that call, and the
    /// virtual ones are the points a derived manager can replace.
    /// </summary>
    public class LayersManager : LayersManagerBase, ILayersManager, ICommonLayersManager, IDisposable
    {
        #region Fields

        /// <summary>
        /// Target of every Raise... notification, and of the document-load start and stop calls.
        /// </summary>
        private readonly IUIController _uiController;
        /// <summary>
        /// Used only after a mask rendered for caching comes back, to report that the document
        /// changed; it is null-checked at that point.
        /// </summary>
        private readonly IBindManager _bindManager;
        /// <summary>
        /// Only its first workspace is read, as the default passed in when a filter group is
        /// created.
        /// </summary>
        private readonly IWorkspacesList _workspaceList;
        /// <summary>
        /// ID of the temporary layer added by PrepareCloneAndStampAsync; it stays set until the
        /// session is completed or cancelled, and null means no session is open.
        /// </summary>
        private uint? _cloneAndStampLayerID;
        /// <summary>
        /// Last value sent to SetShowColdPixelsBase; SetShowColdPixels compares against it so
        /// repeated requests for the same state do not reach the base.
        /// </summary>
        private bool _doShowColdPixels;
        /// <summary>
        /// Last value sent to SetShowHotPixelsBase, used the same way as the cold flag.
        /// </summary>
        private bool _doShowHotPixels;
        /// <summary>
        /// Snapshot of the cold overlay flag taken by SaveColdHotPixels or
        /// PrepareCloneAndStampAsync; restore, complete and cancel turn the overlay back on only
        /// when this is true.
        /// </summary>
        private bool _lastDoShowColdPixels;
        /// <summary>
        /// Snapshot of the hot overlay flag, kept and read in the same way as the cold snapshot.
        /// </summary>
        private bool _lastDoShowHotPixels;
        /// <summary>
        /// Overlay type last sent to the base; it starts at the enum's default value, so a first
        /// request for that value is skipped.
        /// </summary>
        private OverlayPixelsTypeEnum _currentOverlayPixelsType;
        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so only derived classes create instances. The workspace list goes to the base
        /// and is also kept here for CreateFilterGroup.
        /// </summary>
        protected LayersManager(IUIController uiController, IBindManager bindManager, IFiltersInfo filtersInfo, IWorkspacesList workspaceList, IFiltersGroupFactory filtersGroupFactory)
            : base(filtersInfo, workspaceList, filtersGroupFactory)
        {
            this._workspaceList = workspaceList;
            _uiController = uiController;
            _bindManager = bindManager;
            _lastDoShowHotPixels = false;
        }
        #endregion

        /// <summary>
        /// The default implementation loads nothing and returns an already completed task whose
        /// layer is null; callers get a real layer only from a derived class that overrides this.
        /// </summary>
        public virtual Task<ILayer> LoadImageWaitRenderAsync(IImageDocument document, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument, CancellationToken cancellationToken)
        {
            Task<ILayer> task = Task.FromResult<ILayer>(null);
            return task;
        }

        #region ILayersManager members

        /// <summary>
        /// The base call switches the current layer first, so CurrentLayer, CurrentLayout and
        /// CurrentFilter read below already reflect layerID.
        /// </summary>
        public void SetCurrentLayer(IImageDocument document, uint layerID)
        {
            SetCurrentLayerBase(document, layerID);

            // The layers whose enabled state ChangeLayersEnabled reports as changed for the new
            // current layer each get a LayerEnabledChanged event, raised inside the update
            // bracket.
            BeginUpdate();

            // Change LayerEnabled
            ChangeLayersEnabled(document, document.CurrentLayer).ForEach(x => _uiController.RaiseLayerEnabledChanged(x));

            EndUpdate(document);

            // These three notifications follow EndUpdate so the UI reads the model after the
            // bracket has closed.
            _uiController.RaiseCurrentLayerChanged(document.CurrentLayer);
            _uiController.RaiseCurrentLayoutChanged(document.CurrentLayout);
            _uiController.RaiseCurrentFilterChanged(document.CurrentFilter);

            // The event is keyed by the requested layerID, while the group sent is read from
            // CurrentLayer.
            _uiController.RaiseFiltersGroupChanged(layerID, document.CurrentLayer.FiltersGroup);
        }

        /// <summary>
        /// Unlike SetCurrentLayer, this raises no layer or enabled-state events, only the layout
        /// and filter ones.
        /// </summary>
        public void SetCurrentLayout(IImageDocument document, uint layoutID)
        {
            SetCurrentLayoutBase(document, layoutID);

            _uiController.RaiseCurrentLayoutChanged(document.CurrentLayout);
            _uiController.RaiseCurrentFilterChanged(document.CurrentFilter);
        }

        /// <summary>
        /// Inserts above whatever layer is current; CurrentLayer must be non-null or the ID lookup
        /// fails.
        /// </summary>
        public virtual ILayer AddAdjustmentLayerAfterCurrent(IImageDocument document, CancellationToken cancellationToken)
        {
            return this.AddAdjustmentLayerAfterLayer(document, document.CurrentLayer.ID, cancellationToken);
        }

        /// <summary>
        /// With id left null, a fresh filter group is built from the default workspace; with an
        /// explicit id, no group is created here. In both cases the new layer is announced and made
        /// current, so SetCurrentLayer's events follow RaiseLayerAdded.
        /// </summary>
        public virtual ILayer AddAdjustmentLayerAfterLayer(IImageDocument document, uint afterLayerID, CancellationToken cancellationToken, uint? id = null)
        {
            ILayer newLayer = AddAdjustmentLayerAfterLayerBase(document, afterLayerID, id);

            if (id == null)
            {
                this.CreateFilterGroup(document, newLayer);
            }

            _uiController.RaiseLayerAdded(newLayer, afterLayerID);
            SetCurrentLayer(document, newLayer.ID);

            return newLayer;
        }

        /// <summary>
        /// Wraps the arguments in AddImageLayerParameters, taking the current layer as the layer to
        /// insert after.
        /// </summary>
        public virtual ILayer AddImageLayerAfterCurrent(IImageDocument document, IMiplImage image, string layerName, string fileName, CancellationToken cancellationToken)
        {
            return AddImageLayerAfterLayer(document, new AddImageLayerParameters(image, layerName, fileName, document.CurrentLayer.ID), cancellationToken);
        }

        public virtual ILayer AddImageLayerAfterLayer(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken)
        {
            // Read before anything else; a parameters object with no HistoryId gets a fresh filter
            // group.
            var createFilterGroup= !parameters.HistoryId.HasValue;

            // With no image there is nothing to add: null is returned and no events are raised.
            if (parameters.MiplImage == null)
            {
                return null;
            }

            ILayer newLayer = AddImageLayerAfterLayerBase(document, parameters, cancellationToken);

            if (createFilterGroup)
            {
                this.CreateFilterGroup(document, newLayer);
            }

            _uiController.RaiseLayerAdded(newLayer, parameters.LayerAfterId);
            SetCurrentLayer(document, newLayer.ID);

            return newLayer;
        }

        /// <summary>
        /// The copy and its settings are built inside one update bracket, so the base add and
        /// ApplyChangesToCopy's changes are enclosed together.
        /// </summary>
        public void AddCopyAdjustmentLayerAfter(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken)
        {
            BeginUpdate();

            // ApplyChangesToCopy receives both the source and the new layer, so the copy's group,
            // mask and blend mode are set from the source.
            ILayer newLayer = AddCopyAdjustmentLayerWithInitialFilterBase(document, layerToCopy, cancellationToken);
            ApplyChangesToCopy(document, layerToCopy, newLayer, cancellationToken);

            EndUpdate(document);
        }

        public void AddCopyImageLayerAfter(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken)
        {
            BeginUpdate();

            ILayer newLayer = AddCopyImageLayerWithInitialFilterBase(document, layerToCopy, image, cancellationToken);
            ApplyChangesToCopy(document, layerToCopy, newLayer, cancellationToken);

            EndUpdate(document);
        }

        /// <summary>
        /// Order matters here: the filter group must exist before the source preset is forced onto
        /// it, and the layer is announced before it becomes current, so RaiseLayerAdded precedes
        /// SetCurrentLayer's events.
        /// </summary>
        protected void ApplyChangesToCopy(IImageDocument document, ILayer layerFrom, ILayer layerTo, CancellationToken cancellationToken)
        {
            this.CreateFilterGroup(document, layerTo);
            // The final true argument is passed through to the base to force the source layer's
            // filters group onto the copy.
            ForceSetPresetBase(document, layerTo.ID, layerFrom.FiltersGroup, cancellationToken, true);
            SetMaskBase(document, layerTo, layerFrom.Mask);
            // Re-applies the copy's own BlendMode through the public setter, which also raises the
            // blend mode event and sets the preset-changed flag.
            SetLayerBlendMode(document, layerTo.ID, layerTo.BlendMode);

            _uiController.RaiseLayerAdded(layerTo, layerFrom.ID);
            SetCurrentLayer(document, layerTo.ID);
            _uiController.RaiseFiltersGroupChanged(layerTo.ID, layerTo.FiltersGroup);
        }

        public IEffectDTO GetDcpEffect(IFiltersGroupDTO filtersGroup, bool isRaw)
        {
            return GetDcpEffectBase(filtersGroup, isRaw);
        }

        /// <summary>
        /// RemoveLayerBase returns a layer to make current, or null; the removal event is raised
        /// either way, after any current-layer change.
        /// </summary>
        public void RemoveLayer(IImageDocument document, uint layerID)
        {
            var layer = RemoveLayerBase(document, layerID);

            if (layer != null)
            {
                SetCurrentLayer(document, layer.ID);
            }

            _uiController.RaiseLayerRemoved(layerID);
        }

        /// <summary>
        /// Removes every non-base layer, or with onlyVisible only those whose LayerEnabled is
        /// Enable, and returns the ID of the layer returned by the last removal. Returns 0 when
        /// nothing matched or the last removal returned null. Unlike RemoveLayer, the current layer
        /// is not changed here.
        /// </summary>
        public uint RemoveLayers(IImageDocument document, bool onlyVisible)
        {
            // IDs are copied into an array first, so removing layers cannot disturb the
            // enumeration of document.Layers. Example: layers Base, A enabled and B disabled give
            // [A] with onlyVisible and [A, B] without.
            var layerIDs = onlyVisible ? document.Layers.Where(l => l.LayerEnabled == LayerEnabledEnum.Enable && l.IsBaseLayer == false).Select(l => l.ID).ToArray() : document.Layers.Where(l => l.IsBaseLayer == false).Select(l => l.ID).ToArray();
            ILayer lastRemoveLayer = null;

            // Each removal is announced at once, before the next layer is removed.
            for (int i = 0; i < layerIDs.Length; i++)
            {
                lastRemoveLayer = RemoveLayerBase(document, layerIDs[i]);
                _uiController.RaiseLayerRemoved(layerIDs[i]);
            }

            // Only the last removal decides the result, even if earlier ones returned a layer.
            if (lastRemoveLayer == null)
            {
                return 0;
            }

            return lastRemoveLayer.ID;
        }

        public void RemoveFilter(IImageDocument document, uint filterID, CancellationToken cancellationToken)
        {
            RemoveFilter(document, document.CurrentLayer.ID, filterID, cancellationToken);
        }

        /// <summary>
        /// Removes each filter of the layer inside one bracket and raises a single
        /// FiltersGroupChanged at the end instead of one FilterRemoved per filter.
        /// </summary>
        public void RemoveAllFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            ILayer layer = GetLayer(document, layerID);
            BeginUpdate();
            // ToList takes a snapshot, because RemoveFilterBase may change the Filters collection
            // being walked.
            layer.FiltersGroup.Filters.ToList().ForEach(filter =>
            {
                this.RemoveFilterBase(document, layer, filter.ID, cancellationToken);
            });
            EndUpdate(document);
            SetIsPresetChangedAfterChangedFilters(layer);
            this.SetIsWorkspaceChangedAfterChangedFilters(layer);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        /// <summary>
        /// After the removal both change flags are updated, then the UI gets the specific removal
        /// followed by the refreshed group.
        /// </summary>
        public void RemoveFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
        {
            ILayer layer = GetLayer(document, layerID);

            BeginUpdate();
            RemoveFilterBase(document, layer, filterID, cancellationToken);
            EndUpdate(document);

            SetIsPresetChangedAfterChangedFilters(layer);
            this.SetIsWorkspaceChangedAfterChangedFilters(layer);

            _uiController.RaiseFilterRemoved(layerID, filterID);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        /// <summary>
        /// The enabled states are recomputed for the current layer after the move, inside the
        /// bracket, but unlike SetCurrentLayer no enabled-state events are raised for them.
        /// </summary>
        public void MoveLayer(IImageDocument document, uint layerID, uint moveOverLayerID)
        {
            BeginUpdate();

            MoveLayerBase(document, layerID, moveOverLayerID);

            ChangeLayersEnabled(document, document.CurrentLayer);

            EndUpdate(document);

            _uiController.RaiseLayerMoved(layerID, moveOverLayerID);
        }

        /// <summary>
        /// The layer is looked up again after the base call, so the event carries the updated layer
        /// object.
        /// </summary>
        public void SetLayerOpacity(IImageDocument document, uint layerID, double opacity)
        {
            SetLayerOpacityBase(document, layerID, opacity);
            _uiController.RaiseLayerOpacityChanged(GetLayer(document, layerID), opacity);
        }

        /// <summary>
        /// Filter opacity counts as a preset change but does not set the workspace-changed flag.
        /// </summary>
        public void SetFilterOpacity(IImageDocument document, uint layerID, uint filterID, double opacity)
        {
            SetFilterOpacityBase(document, layerID, filterID, opacity);
            _uiController.RaiseFilterChanged(GetLayer(document, layerID), GetFilter(document, layerID, filterID));
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerID));
        }

        /// <summary>
        /// A null result from the base means nothing changed, so no amount event is raised.
        /// </summary>
        public void SetFiltersAmount(IImageDocument document, uint layerID, double newAmount)
        {
            ILayer layer = SetFiltersAmountBase(document, layerID, newAmount);
            if (layer != null)
            {
                _uiController.RaiseFiltersAmountChanged(layer, newAmount);
            }
        }

        public void SetLayerOriginalTextureModyfied(IImageDocument document, uint layerID)
        {
            ILayer layer = GetLayer(document, layerID);
            SetLayerOriginalTextureModyfiedBase(layer);
        }

        /// <summary>
        /// Same pattern as filter opacity: base change, FilterChanged event, then the preset flag.
        /// </summary>
        public void SetFilterEnabled(IImageDocument document, uint layerID, uint filterID, bool isEnable)
        {
            SetFilterEnabledBase(document, layerID, filterID, isEnable);
            _uiController.RaiseFilterChanged(GetLayer(document, layerID), GetFilter(document, layerID, filterID));
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerID));
        }

        /// <summary>
        /// The base change runs inside an update bracket, but no UI event is raised from here.
        /// </summary>
        public void SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID )
        {
            BeginUpdate();
            SetAllFilterDisableForExtraFilterBase(document, layerID);
            EndUpdate(document);
            
        }

        public void SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID)
        {
            BeginUpdate();
            SetAllFilterEnableForExtraFilterBase(document, layerID);
            EndUpdate(document);
        }

        public IFiltersGroupDTO CloneFiltersGroupForNewPreset(IImageDocument document, uint layerID)
        {
            return CloneFiltersGroupForNewPresetBase(document, layerID);
        }

        /// <summary>
        /// The final blend mode is committed, announced and counted as a preset change.
        /// </summary>
        public void SetLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            SetLayerBlendModeBase(document, layerID, blendMode);
            _uiController.RaiseLayerBlendModeChanged(GetLayer(document, layerID), blendMode);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerID));
        }

        /// <summary>
        /// Preview only: the UI is not notified and no change flag is set.
        /// </summary>
        public void PreviewLayerBlendMode(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            PreviewLayerBlendModeBase(document, layerID, blendMode);
        }

        public void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            PreviewFilterBlendModeBase(document, layerID, filterID, blendMode);
        }

        /// <summary>
        /// Puts back the given blend mode after a preview; the caller passes the mode to return to.
        /// </summary>
        public void ReturnBlendModeAfterPreview(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            ReturnBlendModeAfterPreviewBase(document, layerID, blendMode);
        }

        /// <summary>
        /// The preset flag is set even if the filter cannot be found afterwards; only the UI update
        /// is skipped in that case.
        /// </summary>
        public void SetFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            SetFilterBlendModeBase(document, layerID, filterID, blendMode);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerID));

            var filter = GetFilter(document, layerID, filterID);

            if (filter == null)
            {
                return;
            }

            _uiController.RaiseFilterUpdated(layerID, filter);
        }

        /// <summary>
        /// Switches the layer's enabled state through the base and reports the layer as looked up
        /// afterwards.
        /// </summary>
        public void ChangeLayerEnabled(IImageDocument document, uint layerID)
        {
            ChangeLayerEnabledBase(document, layerID);
            _uiController.RaiseLayerEnabledChanged(GetLayer(document, layerID));
        }

        public void SetFilterWrapped(IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped)
        {
            this.SetFilterWrappedBase(document, layerID, filterID, isFilterWrapped);
            _uiController.RaiseFilterChanged(GetLayer(document, layerID), GetFilter(document, layerID, filterID));
        }

        /// <summary>
        /// Virtual so derived managers can extend how a preset is applied.
        /// </summary>
        public virtual void UpdateFilterGroup(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken)
        {
            // A null preset is ignored without opening an update bracket.
            if (presetData == null)
            {
                return;
            }

            BeginUpdate();

            // The base returns the updated filters group, or null, in which case the UI is not
            // told.
            var filter = SetPresetBase(document, layerID, presetData, cancellationToken);

            EndUpdate(document);

            if (filter != null)
            {
                _uiController.RaiseFiltersGroupChanged(layerID, filter);
            }
        }

        /// <summary>
        /// The workspace is applied inside an update bracket; the group event follows only when the
        /// base returns a group, and the preset-changed flag is always set at the end.
        /// </summary>
        public virtual void SetWorkspace(IImageDocument document, IDispatcher dispatcher, uint layerID, string workspaceId, CancellationToken cancellationToken)
        {
            BeginUpdate();

            var filter = SetWorkspaceBase(document, layerID, workspaceId, cancellationToken);

            EndUpdate(document);

            if (filter != null)
            {
                _uiController.RaiseFiltersGroupChanged(layerID, filter);
            }

            dispatcher.Invoke(() =>
            {
            });
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerID));
        }

        public void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID)
        {
            PrepareFilterDodgeBurnBase(document, layerID, filterDodgeBurnID);
        }

        public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
        {
            return GetFilterDodgeBurnBase(filterDodgeBurn);
        }
        
        public List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer)
        {
            return GetFiltersListDodgeBurnBase(parentLayer);
        }

        public IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            return GetLensCorrectionBase(document, layerID, cancellationToken, false);
        }

        public IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            return GetLensCorrectionBase(document, layerID, cancellationToken, true);
        }

        public bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID)
        {
            return IsCanContainLensCorrectionFilterBase(document, layerID);
        }

        public Task<bool> GetLayerHasSkyAsync(IImageDocument document, uint layerID)
        {
            return GetLayerHasSkyBaseAsync(document, layerID);
        }

        public Task<bool> GetLayerHasSkinAsync(IImageDocument document, uint layerID)
        {
            return GetLayerHasSkinBaseAsync(document, layerID);
        }

        public Task<bool> GetLayerHasPortraitAsync(IImageDocument document, uint layerID)
        {
            return GetLayerHasPortraitBaseAsync(document, layerID);
        }

        /// <summary>
        /// Set image layers orientation
        /// </summary>
        /// <param name="isUpdatePreviewsAndMasks">Flag for update previews and masks</param>
        public void SetImageOrientation(IImageDocument document, FlipRotateInfo flipRotateInfo, bool isUpdatePreviewsAndMasks)
        {
            // The orientation is always applied to the layers; rebuilding previews and masks is
            // left to the caller's flag.
            var imageOrientation = flipRotateInfo.GetImageOrientation();
            SetImageOrientationBase(document, imageOrientation);

            // Layer previews and then masks are transformed with the same FlipRotateInfo.
            if (isUpdatePreviewsAndMasks)
            {
                this.UpdateLayersPreviewAfterFlipRotate(document, flipRotateInfo);
                this.UpdateMasksPreviewAfterFlipRotate(document, flipRotateInfo);
            }
        }

        /// <summary>
        /// The selected filter is raised both as the current layout and as the current filter.
        /// </summary>
        public void SelectFilter(IImageDocument document, uint filterID)
        {
            IFilterDTO filter = SelectFilterBase(document, filterID);

            _uiController.RaiseCurrentLayoutChanged(filter);
            _uiController.RaiseCurrentFilterChanged(filter);
        }

        public IFilterDTO AddFilter(IImageDocument document, FilterType filterType)
        {
            return AddFilter(document, document.CurrentLayer.ID, filterType);
        }

        /// <summary>
        /// historyFilter is passed to the base unchanged. A missing layer yields null before any
        /// update bracket is opened.
        /// </summary>
        public IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter = null)
        {
            ILayer layer = GetLayer(document, layerID);

            if (layer == null)
            {
                return null;
            }

            BeginUpdate();
            IFilterDTO newFilter = AddFilterBase(document, layerID, filterType, historyFilter);

            // SortFilters runs inside the bracket, right after the add, so any reordering is
            // enclosed with it.
            SortFilters(document, layerID, newFilter);

            EndUpdate(document);

            // A null new filter leaves both change flags alone and raises nothing, but the bracket
            // has already closed.
            if (newFilter != null)
            {
                SetIsPresetChangedAfterChangedFilters(layer);
                SetIsWorkspaceChangedAfterChangedFilters(layer);
                _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, newFilter);
            }

            return newFilter;
        }

        /// <summary>
        /// Empty by default; a derived class can override it to place a newly added filter, and is
        /// handed the layer ID and that filter, which may be null.
        /// </summary>
        protected virtual void SortFilters(IImageDocument document, uint layerID, IFilterDTO filter)
        {
        }

        /// <summary>
        /// Scans the layers in order and stops at the first filter of the given type; false when no
        /// layer has one, including when there are no layers.
        /// </summary>
        public bool CheckFilterExist(IImageDocument document, FilterType filterType)
        {
            foreach (var layer in document.Layers)
            {
                var finded = layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == filterType);
                if (finded != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An unknown layer ID is ignored; otherwise the name is set and then announced.
        /// </summary>
        public void SetLayerName(IImageDocument document, uint layerID, string name)
        {
            var layer = GetLayer(document, layerID);
            if (layer == null)
                       {
                return;
            }
            SetLayerNameBase(layer, name);
            _uiController.RaiseLayerNameChanged(layerID, name);
        }

        /// <summary>
        /// Copies the current overlay flags into the snapshot fields that DisableColdHotPixels and
        /// RestoreColdHotPixels read; it must run before them, or they act on an older snapshot.
        /// </summary>
        public void SaveColdHotPixels()
        {
            _lastDoShowColdPixels = _doShowColdPixels;
            _lastDoShowHotPixels = _doShowHotPixels;
        }

        /// <summary>
        /// Turns off only the overlays that were on in the last snapshot. Example: cold on and hot
        /// off when saved means only the cold overlay is switched off.
        /// </summary>
        public void DisableColdHotPixels(IImageDocument document)
        {
            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(document, false);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(document, false);
            }
        }

        /// <summary>
        /// Turns back on the overlays marked in the snapshot, which pairs with DisableColdHotPixels
        /// after the same SaveColdHotPixels.
        /// </summary>
        public void RestoreColdHotPixels(IImageDocument document)
        {
            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(document, true);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(document, true);
            }
        }

        /// <summary>
        /// Returns the layer or filter that received the luminosity mask, or null when none did.
        /// </summary>
        public async Task<ILayout> SetLuminosityMaskAsync(IImageDocument document, uint layerID)
        {
            ILayout layout = await SetLuminosityMaskBaseAsync(document, layerID);

            if (layout != null)
            {
                // The processor is copied from the zoom view before the mask is refreshed, so the
                // mask update that follows runs after that copy has finished.
                await this.CopyProcessorFromZoomAsync(document);

                // The mask is rebuilt in cache mode, so its callback also reports the document
                // update to the bind manager.
                if (layout is ILayer layer)
                {
                    LayerMaskUpdate(document, layer, false, true);
                }

                if (layout is IFilterDTO filter)
                {
                    FilterMaskUpdate(document, filter, false, true);
                }
            }

            return layout;
        }

        /// <summary>
        /// Returns the temporary layer's ID, or 0 when the base provides no image or no layer was
        /// added, so callers treat 0 as "no session".
        /// </summary>
        public async Task<uint> PrepareCloneAndStampAsync(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            IMiplImage cloneAndStampImage = await PrepareCloneAndStampBaseAsync(document);

            // Nothing has changed yet at this point: no bracket has opened, no overlay has been
            // touched and the session field is unchanged.
            if (cloneAndStampImage == null)
            {
                return 0;
            }

            BeginUpdate();

            // The overlay flags are snapshotted here so CompleteCloneAndStampAsync and
            // CancelCloneAndStampAsync can turn back on exactly those that were on.
            _lastDoShowColdPixels = _doShowColdPixels;
            _lastDoShowHotPixels = _doShowHotPixels;

            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(document, false);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(document, false);
            }

            // The temporary layer goes above layerID with an empty file name; it is neither
            // announced to the UI nor made current.
            ILayer newLayer = AddImageLayerWithInitialFilterBase(document, new AddImageLayerParameters(cloneAndStampImage, "clone_and_stamp", string.Empty, layerID), cancellationToken);
            // A null layer leaves the field null, so the method returns 0 after the render.
            _cloneAndStampLayerID = newLayer?.ID;

            await EndUpdateWaitRenderAsync(document, cancellationToken);
            // The render started by EndUpdateWaitRenderAsync is awaited before the ID is returned.
            return _cloneAndStampLayerID ?? 0;
        }

        public Task<IMiplImage> GetCloneAndStampResultAsync(IImageDocument document)
        {
            return CompleteCloneAndStampBaseAsync(document);
        }

        /// <summary>
        /// Replaces the temporary layer with a permanent one holding the finished image, restores
        /// the overlays and makes the new layer current. An unknown layer ID returns a completed
        /// task with a null result and changes nothing.
        /// </summary>
        public Task<IRenderResult[]> CompleteCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, IMiplImage image, string layerName, string cacheNameImageFile, CancellationToken cancellationToken)
        {
            ILayer layer = GetLayer(document, cloneAndStampLayerID);

            if (layer == null)
            {
                return Task.FromResult<IRenderResult[]>(null);
            }

            BeginUpdate();

            // When the given layer is the temporary one, it is removed below, so the new layer
            // goes after the layer under it and takes the temporary layer's place.
            var afterLayerID = layer.ID == _cloneAndStampLayerID ? document.Layers[document.Layers.IndexOf(layer) - 1].ID : layer.ID;
            // The temporary layer is removed by the stored ID, whichever layer ID the caller
            // passed.
            if (_cloneAndStampLayerID != null)
            {
                RemoveLayerBase(document, (uint)_cloneAndStampLayerID);
            }

            // The permanent layer is placed after afterLayerID, which was computed before the
            // removal, while the temporary layer was still in the list.
            ILayer newLayer = AddImageLayerWithInitialFilterBase(document, new AddImageLayerParameters(image, layerName, cacheNameImageFile, afterLayerID), cancellationToken);
            // Clearing the field ends the session, so a later cancel finds no temporary layer to
            // remove.
            _cloneAndStampLayerID = null;

            // The overlays come back from the snapshot taken in PrepareCloneAndStampAsync.
            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(document, true);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(document, true);
            }

            // The new layer is announced relative to the layer that is current at this point,
            // before it becomes current itself.
            _uiController.RaiseLayerAdded(newLayer, document.CurrentLayer.ID);
            SetCurrentLayer(document, newLayer.ID);

            // The returned task completes with the render results of the whole bracket.
            return EndUpdateWaitRenderAsync(document, cancellationToken);
        }

        /// <summary>
        /// Ends the session without keeping a result; an unknown layer ID returns a completed task
        /// with a null result and does nothing else.
        /// </summary>
        public Task<IRenderResult[]> CancelCloneAndStampAsync(IImageDocument document, uint cloneAndStampLayerID, CancellationToken cancellationToken)
        {
            ILayer layer = GetLayer(document, cloneAndStampLayerID);

            if (layer == null)
            {
                return Task.FromResult<IRenderResult[]>(null);
            }

            BeginUpdate();
            // The processing manager leaves clone-and-stamp mode inside the bracket, before the
            // temporary layer is removed.
            document.ProcessingManager.ExitCloneAndStampMode();

            if (_lastDoShowColdPixels)
            {
                SetShowColdPixels(document, true);
            }

            if (_lastDoShowHotPixels)
            {
                SetShowHotPixels(document, true);
            }

            // The temporary layer is removed only if a session is open, so a second cancel removes
            // nothing.
            if (_cloneAndStampLayerID != null)
            {
                RemoveLayerBase(document, (uint)_cloneAndStampLayerID);
                _cloneAndStampLayerID = null;
            }

            return EndUpdateWaitRenderAsync(document, cancellationToken);
        }

        public void SetTransformMatrixFromDocument(IImageDocument document, SetTransformMatrixParameters parameters)
        {
            SetTransformMatrixBase(document, parameters);
        }

        /// <summary>
        /// The operation gets a list copy of the current layers and the old canvas size; with no
        /// processing manager nothing is queued.
        /// </summary>
        public void ChangeCanvasSize(IImageDocument document, Size oldCanvasSize)
        {
            ChangeCanvasSizeOperation operation = new ChangeCanvasSizeOperation(oldCanvasSize, document.Layers.ToList());
            document.ProcessingManager?.EnqueueOperationAllMain(operation);
        }

        /// <summary>
        /// The transform is applied inside a bracket whose render the caller can await.
        /// </summary>
        public Task<IRenderResult[]> SetTransformMatrixWaitRenderAsync(IImageDocument document, SetTransformMatrixParameters parameters, CancellationToken cancellationToken)
        {
            BeginUpdate();
            SetTransformMatrixBase(document, parameters);
            return EndUpdateWaitRenderAsync(document, cancellationToken);
        }

        /// <summary>
        /// With matrixForDoc true the base is asked for the document's matrix instead of the
        /// layer's; the task can complete with null.
        /// </summary>
        public Task<Matrix?> GetTransformMatrix(IImageDocument document, uint layerID, bool matrixForDoc = false)
        {
            return GetTransformMatrixBase(document, layerID, matrixForDoc);
        }

        public Task<MiplMaskEmptyParameters> GetMaskEmptyParametersAsync(IImageDocument document, uint layerId)
        {
            return GetMaskEmptyParametersBaseAsync(document, layerId);
        }

        /// <summary>
        /// Full mask refresh by layout ID; unknown IDs are ignored.
        /// </summary>
        public void LayoutMaskUpdate(IImageDocument document, uint idLayout)
        {
            ILayout layout = GetLayout(document, idLayout);

            if (layout != null)
            {
                LayoutMaskUpdate(document, layout, isUpdateOnlyPreview: false);
            }
        }

        /// <summary>
        /// Refreshes only the mask preview, so the stored mask state is left unchanged.
        /// </summary>
        public void LayoutMaskUpdateOnlyPreview(IImageDocument document, uint idLayout)
        {
            ILayout layout = GetLayout(document, idLayout);

            if (layout != null)
            {
                LayoutMaskUpdate(document, layout, isUpdateOnlyPreview: true);
            }
        }

        /// <summary>
        /// Builds and caches the mask only once: a layout that already has IsMaskCached set is
        /// skipped.
        /// </summary>
        public void LayoutMaskCacheUpdate(IImageDocument document, uint idLayout)
        {
            ILayout layout = GetLayout(document, idLayout);

            if (layout != null && !layout.IsMaskCached)
            {
                LayoutMaskUpdate(document, layout, false, isCacheMask: true);
            }
        }

        /// <summary>
        /// Sends a layout to the layer or filter mask path; a layout that is neither does nothing.
        /// The layer check comes first and returns, so only one path runs.
        /// </summary>
        private void LayoutMaskUpdate(IImageDocument document, ILayout layout, bool isUpdateOnlyPreview, bool isCacheMask = false)
        {
            if (layout is ILayer layer)
            {
                LayerMaskUpdate(document, layer, isUpdateOnlyPreview, isCacheMask);
                return;
            }

            if (layout is IFilterDTO filter)
            {
                FilterMaskUpdate(document, filter, isUpdateOnlyPreview, isCacheMask);
            }
        }

        /// <summary>
        /// Preview opacity raises the same opacity event as the committed setter but sets no change
        /// flag.
        /// </summary>
        public void PreviewSetOpacity(IImageDocument document, uint layerID, double newOpacity)
        {
            PreviewSetOpacityBase(document, layerID, newOpacity);
            _uiController.RaiseLayerOpacityChanged(GetLayer(document, layerID), newOpacity);
        }

        /// <summary>
        /// Like SetFiltersAmount, but through the preview base call; a null layer means no event.
        /// </summary>
        public void PreviewSetFiltersAmount(IImageDocument document, uint layerID, double newAmount)
        {
            ILayer layer = PreviewSetFiltersAmountBase(document, layerID, newAmount);
            if (layer != null)
            {
                _uiController.RaiseFiltersAmountChanged(layer, newAmount);
            }
        }

        /// <summary>
        /// A null effect is sent with the update event, so listeners learn that the filter changed
        /// but get no effect object.
        /// </summary>
        public void PreviewSetOpacityFilter(IImageDocument document, uint layerID, uint filterID, double newOpacity)
        {
            PreviewSetOpacityFilterBase(document, layerID, filterID, newOpacity);
            _uiController.RaiseEffectUpdated(layerID, filterID, null);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerID));
        }

        /// <summary>
        /// Applies each value inside one bracket and returns, for each pair in input order, the
        /// effect and whether SetEffectParameter reported a change.
        /// </summary>
        public List<(IEffectDTO effect, bool isAppliedPreset)> SetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs)
        {

            var result = new List<(IEffectDTO effect, bool isSetted)>();

            this.BeginUpdate();
            // A failed pair does not stop the loop; its entry is simply false.
            foreach (var (effect, value) in effectValuePairs)
            {
                var isSetted = this.SetEffectParameter(document, effect, value);
                result.Add((effect, isSetted));
            }
            this.EndUpdate(document);

            return result;
        }

        /// <summary>
        /// Copies the values of historyEffect onto effect through the base. The effect must be an
        /// EffectDTO, since its layer and filter IDs are read by casting, and any other type throws
        /// InvalidCastException.
        /// </summary>
        public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect)
        {
            uint layerId = ((EffectDTO)effect).LayerID;
            uint filterId = ((EffectDTO)effect).FilterID;

            // Lens correction is recognised by the effect's name only, and the flag is passed to
            // the base.
            var isLensCorrection = effect.EffectName == "MIPLLensCorrectionEffect";

            var changedEffect = SetEffectParameterBase(document, effect, historyEffect, isLensCorrection);

            if (changedEffect == null)
            {
                return false;
            }

            _uiController.RaiseEffectUpdated(layerId, filterId, changedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerId));
            return true;
        }

        /// <summary>
        /// Returns true only when the base returns a changed effect; only then are the event and
        /// the preset flag raised.
        /// </summary>
        public bool SetEffectParameter(IImageDocument document, IEffectDTO effect, double value)
        {
            uint layerId = ((EffectDTO)effect).LayerID;
            uint filterId = ((EffectDTO)effect).FilterID;

            var isLensCorrection = effect.EffectName == "MIPLLensCorrectionEffect";

            var changedEffect = SetEffectParameterBase(document, effect, value, isLensCorrection);

            if (changedEffect != null)
            {
                _uiController.RaiseEffectUpdated(layerId, filterId, changedEffect);
                SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerId));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs every preview setter inside one bracket; unlike SetEffectsParameters, no per-pair
        /// result is returned.
        /// </summary>
        public void PreviewSetEffectsParameters(IImageDocument document, IList<(IEffectDTO effect, double value)> effectValuePairs)
        {
            this.BeginUpdate();
            foreach (var (effect, value) in effectValuePairs)
            {
                this.PreviewSetEffectParameter(document, effect, value);
            }
            this.EndUpdate(document);
        }

        /// <summary>
        /// Each call first sets the overlay type, so leaving pixelsType at its default sets the
        /// overlay to None. The same EffectDTO cast rule as SetEffectParameter applies.
        /// </summary>
        public void PreviewSetEffectParameter(IImageDocument document, IEffectDTO effect, double value, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.None)
        {
            // This runs even when the preview change fails, so the overlay type changes regardless
            // of the result.
            SetOverlayPixelsType(document, pixelsType);
            uint layerId = ((EffectDTO)effect).LayerID;
            uint filterId = ((EffectDTO)effect).FilterID;

            var changedEffect = PreviewSetEffectParameterBase(document, effect, value);

            if (changedEffect == null)
            {
                return;
            }

            _uiController.RaiseEffectUpdated(layerId, filterId, changedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerId));
        }

        public void SetParameterOptionalDataInfo(IImageDocument document, IEffectDTO effect, string optionalDataInfo)
        {
            SetParameterOptionalDataInfoBase(document, effect, optionalDataInfo);
        }

        /// <summary>
        /// Also needs an EffectDTO; a null result from the base means no event and no preset flag.
        /// </summary>
        public void SetParameterOptionalData(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken)
        {
            uint layerId = ((EffectDTO)effect).LayerID;
            uint filterId = ((EffectDTO)effect).FilterID;

            var changedEffect = SetParameterOptionalDataBase(document, effect, optionalData, cancellationToken);
            if (changedEffect == null)
            {
                return;
            }

            _uiController.RaiseEffectUpdated(layerId, filterId, changedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerId));
        }

        public void PreviewSetOptionalData(IImageDocument document, IEffectDTO effect, object newOptionalData)
        {
            uint layerId = ((EffectDTO)effect).LayerID;
            uint filterId = ((EffectDTO)effect).FilterID;

            var changedEffect = PreviewSetOptionalDataBase(document, effect, newOptionalData);

            if (changedEffect == null)
            {
                return;
            }

            _uiController.RaiseEffectUpdated(layerId, filterId, changedEffect);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerId));
        }

        /// <summary>
        /// Virtual so derived classes can extend the reset. Lens correction is reset in the same
        /// bracket as the other filters.
        /// </summary>
        public virtual void ResetAllFilters(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            ILayer layer = GetLayer(document, layerID);

            BeginUpdate();
            ResetAllFiltersBase(document, layerID, cancellationToken);
            // ResetLensCorrection is not declared in this class.
            ResetLensCorrection(document, layerID, cancellationToken);
            EndUpdate(document);

            SetIsPresetChangedAfterChangedFilters(layer);

            // After the reset, the dodge-and-burn filters and the sun-light-ray filters are both
            // passed to UpdateBrushState, which reinitialises the brush only for the DodgeBurn
            // type.
            var filterDodgeBurns = GetFiltersListDodgeBurnBase(layer);
            filterDodgeBurns.ForEach(UpdateBrushState);

            var filterSunLightRays = GetFiltersListSunLightRaysBase(layer);
            filterSunLightRays.ForEach(UpdateBrushState);

            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup);
        }

        /// <summary>
        /// The layer and filter are both checked before the bracket opens, so an unknown ID changes
        /// nothing and raises nothing.
        /// </summary>
        public void ResetFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
        {
            ILayer layer = GetLayer(document, layerID);


            if (layer == null)
            {
                return;
            }

            IFilterDTO filter = GetFilter(document, layerID, filterID);
            if (filter == null)
            {
                return;
            }


            BeginUpdate();
            ResetFilterBase(document, layerID, filterID, cancellationToken);
            EndUpdate(document);


            SetIsPresetChangedAfterChangedFilters(layer);
            UpdateBrushState(filter);
            _uiController.RaiseFilterUpdated(layerID, filter);
        }

        public void MoveFilter(IImageDocument document, uint filterID, uint moveOverFilterID)
        {
            MoveFilter(document, document.CurrentLayer.ID, filterID, moveOverFilterID);
        }

        /// <summary>
        /// Does nothing when the layer or filter is unknown. The move is not placed in an update
        /// bracket, and the UI hears of it before the change flags are set.
        /// </summary>
        public void MoveFilter(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID)
        {
            ILayer layer = GetLayer(document, layerID);

            if (layer == null)
            {
                return;
            }

            IFilterDTO filter = GetFilter(document, layerID, filterID);

            if (filter == null)
            {
                return;
            }

            MoveFilterBase(document, layerID, filterID, moveOverFilterID);

            _uiController.RaiseFilterMoved(layerID, filterID, moveOverFilterID);
            _uiController.RaiseFiltersGroupChanged(layerID, layer.FiltersGroup, filter);
            SetIsPresetChangedAfterChangedFilters(GetLayer(document, layerID));
            SetIsWorkspaceChangedAfterChangedFilters(GetLayer(document, layerID));
        }

        /// <summary>
        /// Returns the render results of EndUpdateWaitRenderAsync; no base change is added here.
        /// </summary>
        public Task<IRenderResult[]> ForceRenderCurrentStateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken)
        {
            return EndUpdateWaitRenderAsync(document, cancellationToken);
        }

        /// <summary>
        /// An empty operation is queued so the original render has an operation to process even
        /// when nothing changed.
        /// </summary>
        public void ForceRenderCurrentState(IImageDocument document, CancellationToken cancellationToken)
        {
            BeginUpdate();
            AddEmptyOperationBase(document);
            EndUpdateRenderOriginal(document);
        }

        public List<ILayer> CloneLayers(IImageDocument document)
        {
            return CloneLayersBase(document);
        }

        /// <summary>
        /// With isUpdateMaskPreview the preview is refreshed by ID through
        /// LayoutMaskUpdateOnlyPreview, so an ID that GetLayout cannot find skips the refresh.
        /// </summary>
        public void SetMask(IImageDocument document, ILayout layout, List<byte> mask, bool isUpdateMaskPreview)
        {
            SetMaskBase(document, layout, mask);

            if (isUpdateMaskPreview)
            {
                this.LayoutMaskUpdateOnlyPreview(document, layout.ID);
            }
        }

        public void SetMask(IImageDocument document, ILayout layout, List<byte> mask)
        {
            SetMaskBase(document, layout, mask);
        }

        /// <summary>
        /// Only concrete Layer instances get their preview transformed and announced; other ILayer
        /// implementations are skipped.
        /// </summary>
        public void UpdateLayersPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info)
        {
            foreach (Layer layer in document.Layers.OfType<Layer>())
            {
                layer.FlipRotateImagePreview(info);
                _uiController.RaiseLayerPreviewImageChanged(layer.ID);
            }
        }

        /// <summary>
        /// Applies the transform built from the FlipRotateDiff of info to every stored layer mask
        /// and filter mask, and announces each changed mask.
        /// </summary>
        public void UpdateMasksPreviewAfterFlipRotate(IImageDocument document, FlipRotateInfo info)
        {
            // One transform instance is built and reused for every mask below.
            FlipRotateInfo negativeInfo = new FlipRotateInfo(info.FlipRotateDiff);

            foreach (ILayer layerBase in document.Layers)
            {
                // Only concrete Layer and FilterDTO instances with a non-null ImageMask are
                // transformed; any other mask is left as is.
                if (layerBase is Layer layer)
                {
                    if (layer.ImageMask != null)
                    {
                        layer.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(layer.ImageMask, negativeInfo);
                        _uiController.RaiseLayerMaskChanged(layer.ID, layer.ImageMask);
                    }

                    foreach (IFilterDTO filterBase in layer.FiltersGroup.Filters)
                    {
                        if (filterBase is FilterDTO filter)
                        {
                            if (filter.ImageMask != null)
                            {
                                filter.ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(filter.ImageMask, negativeInfo);
                                _uiController.RaiseFilterMaskChanged(filter.ID, filter.ImageMask);
                            }
                        }
                    }
                }
            }
        }

        public TemperatureTintData GetTemperatureTint(IImageDocument document, Point pixelPosition)
        {
            return GetTemperatureTintBase(document, pixelPosition);
        }

        public TemperatureTintData GetTemperatureTint(IImageDocument document, PixelRGBFloat pixel)
        {
            return GetTemperatureTintBase(document, pixel);
        }

        #endregion

        #region Other

        /// <summary>
        /// A null layer yields null. The group is based on the first workspace, or on null when the
        /// list is empty.
        /// </summary>
        protected IFiltersGroupDTO CreateFilterGroup(IImageDocument document, ILayer layer)
        {
            if (layer == null)
            {
                return null;
            }

            var workspace = this._workspaceList.Workspaces.FirstOrDefault();
            return CreateFilterGroupBase(document, layer, workspace);
        }

        /// <summary>
        /// Sets the preset-changed flag and notifies the UI only on the first change; once
        /// IsPresetChanged is true, later calls do nothing.
        /// </summary>
        internal void SetIsPresetChangedAfterChangedFilters(ILayer layer)
        {
            if (layer.IsPresetChanged)
            {
                return;
            }

            SetIsPresetChanged(layer);
            _uiController.RaiseFiltersInLayerChanged(layer);
        }

        /// <summary>
        /// Same once-only rule for the workspace-changed flag; both flags raise the same
        /// FiltersInLayerChanged event.
        /// </summary>
        internal void SetIsWorkspaceChangedAfterChangedFilters(ILayer layer)
        {
            if (layer.IsWorkspaceChanged)
            {
                return;
            }

            SetIsWorkspaceChanged(layer);
            _uiController.RaiseFiltersInLayerChanged(layer);
        }
        /// <summary>
        /// Asks the UI to reinitialise the brush of a filter whose type is DodgeBurn; any other
        /// filter type is ignored.
        /// </summary>
        internal void UpdateBrushState(IFilterDTO filter)
        {
            if (filter.FilterType == FilterType.DodgeBurn ||
                filter.FilterType == FilterType.DodgeBurn)
            {
                _uiController.RaiseReinitBrush(filter.ID);
            }
        }

        /// <summary>
        /// Calls the base only when the requested state differs from the cached flag, so that flag
        /// must always match what was last sent.
        /// </summary>
        public void SetShowColdPixels(IImageDocument document, bool show)
        {
            if (_doShowColdPixels != show)
            {
                this._doShowColdPixels = show;
                this.SetShowColdPixelsBase(document, show);
            }
        }

        /// <summary>
        /// Same change-only rule as the cold overlay, using the hot overlay flag.
        /// </summary>
        public void SetShowHotPixels(IImageDocument document, bool show)
        {
            if (_doShowHotPixels != show)
            {
                this._doShowHotPixels = show;
                this.SetShowHotPixelsBase(document, show);
            }
        }

        public void StartDocumentLoad()
        {
            _uiController.StartDocumentLoad();
        }

        public void StopDocumentLoad()
        {
            _uiController.StopDocumentLoad();
        }

        public Task<IMiplImage> GetMergeLayersResultAsync(IImageDocument document)
        {
            return GetMergedImageBaseAsync(document);
        }

        public Task<IMiplImage> GetStampLayersResultAsync(IImageDocument document)
        {
            return GetMergedImageBaseAsync(document);
        }

        /// <summary>
        /// Virtual; the UI is told of the new mode after the base applies it, whatever the layer.
        /// </summary>
        public virtual void SetImageMappingMode(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation = false)
        {
            SetImageMappingModeBase(document, layerId, imageMappingMode, ignoreRotation);
            _uiController.ImageMappingModeChanged(imageMappingMode);
        }

        /// <summary>
        /// Fill is applied with ignoreRotation set to true.
        /// </summary>
        public void ApplyFillImageModeToLayer(IImageDocument document, uint layerId)
        {
            SetImageMappingMode(document, layerId, ImageMappingModes.Fill, true);
        }

        /// <summary>
        /// Makes the current layer the current layout only when the active module is one of those
        /// listed; in any other module the layout stays as it is.
        /// </summary>
        public void SetCurrentModeLayout(IImageDocument document)
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.Canvas:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Camera:
                case NavigationToViewEnum.Distortion:
                case NavigationToViewEnum.Transform:
                case NavigationToViewEnum.CopySpace:
                    SetCurrentLayout(document, document.CurrentLayer.ID);
                    break;
            }
        }

        public Task CopyProcessorFromZoomAsync(IImageDocument document)
        {
            return CopyProcessorFromZoomBaseAsync(document);
        }

        /// <summary>
        /// Saving before disabling matters, because DisableColdHotPixels reads the snapshot that
        /// SaveColdHotPixels writes.
        /// </summary>
        public void BackupDisableColdHotPixels(IImageDocument document)
        {
            SaveColdHotPixels();
            DisableColdHotPixels(document);
        }

        /// <summary>
        /// The base is called only when the type differs from the cached one, and the cache is
        /// updated only after the base call returns.
        /// </summary>
        public void SetOverlayPixelsType(IImageDocument document, OverlayPixelsTypeEnum pixelsType)
        {
            if (pixelsType == _currentOverlayPixelsType)
            {
                return;
            }

            SetOverlayPixelsTypeBase(document, pixelsType);
            _currentOverlayPixelsType = pixelsType;
        }

        public void ClearMiplCache(IImageDocument document)
        {
            ClearMiplCacheBase(document);
        }

        /// <summary>
        /// A full update, where neither flag is set, changes the layer's mask state first;
        /// preview-only and cache requests keep the current state.
        /// </summary>
        private void LayerMaskUpdate(IImageDocument document, ILayer layer, bool isUpdateOnlyPreview = false, bool isCacheMask = false)
        {
            if (layer == null)
            {
                return;
            }

            if (isUpdateOnlyPreview == false && isCacheMask == false)
            {
                ChangeLayerMaskStateBase(layer);
            }

            // The state is read after any change above, so the parameters carry the state produced
            // by a full update.
            Guid state = layer.MaskState;
            MaskUpdateParameters parameters = new MaskUpdateParameters(document.ProcessingManager, layer, state, isUpdateOnlyPreview, isCacheMask);
            // LayerMaskChanged is passed as the callback that receives the produced mask.
            LayoutMaskUpdateBase(document, parameters, LayerMaskChanged);
        }

        /// <summary>
        /// Handles the produced layer mask. The UI is told only when the base returns an image and
        /// the parameters carry a layout.
        /// </summary>
        private void LayerMaskChanged(IImageDocument document, MaskUpdateParameters parameters, BitmapSource maskImage, List<byte> compressedMask)
        {
            BitmapSource changed = LayerMaskChangedBase(document, parameters, maskImage, compressedMask);
            if (changed != null)
            {
                if (parameters?.Layout != null)
                {
                    _uiController.RaiseLayerMaskChanged(parameters.Layout.ID, changed);

                    // Only cache requests report a document update to the bind manager; the call
                    // is skipped when no bind manager was supplied.
                    if (parameters.IsCacheMask)
                    {
                        _bindManager?.DocumentUpdated(document?.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// Filter counterpart of LayerMaskUpdate; the state change for a full update also needs the
        /// filter's parent layer ID.
        /// </summary>
        private void FilterMaskUpdate(IImageDocument document, IFilterDTO filter, bool isUpdateOnlyPreview = false, bool isCacheMask = false)
        {
            if (filter == null)
            {
                return;
            }

            if (isUpdateOnlyPreview == false && isCacheMask == false)
            {
                ChangeFilterMaskStateBase(document, filter, filter.ParentLayerID);
            }

            Guid state = filter.MaskState;
            MaskUpdateParameters parameters = new MaskUpdateParameters(document.ProcessingManager, filter, state, isUpdateOnlyPreview, isCacheMask);
            LayoutMaskUpdateBase(document, parameters, FilterMaskChanged);
        }

        /// <summary>
        /// Same rules as LayerMaskChanged, but it raises the filter mask event.
        /// </summary>
        private void FilterMaskChanged(IImageDocument document, MaskUpdateParameters parameters, BitmapSource maskImage, List<byte> compressedMask)
        {
            BitmapSource changed = FilterMaskChangedBase(document, parameters, maskImage, compressedMask);
            if (changed != null)
            {
                if (parameters?.Layout != null)
                {
                    _uiController.RaiseFilterMaskChanged(parameters.Layout.ID, changed);

                    if (parameters.IsCacheMask)
                    {
                        _bindManager?.DocumentUpdated(document?.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// Empty by default; a derived class can override it to react when the document's image
        /// load state changes.
        /// </summary>
        public virtual void UpdateImageOnLoadStateChanged(IImageDocument document)
        {

        }

        #endregion
    }
}
