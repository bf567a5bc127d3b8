/*
 * Connects the layers panel to the active image document. Commands go to the document's layers
 * service, and document events come back as plain .NET events, mostly keyed by layer ID. Until
 * SetDocument runs, either directly or through NewDocumentCreated, the document and service are
 * null and every guarded command does nothing. Init runs once from the constructor: it subscribes
 * all handlers on the UI thread and binds the merge, stamp, add and mask commands in the shared
 * command mediators to this instance. IsBrushMode follows navigation and sends the user back to
 * Move when a brush module meets the base layer or a layer removal.
 */
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Localizer.Helpers;
using MiplWrapper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Unity;

namespace Sydalin.Layers.Models
{
    public class LayersModel
    {
        #region Private Fields

        /// <summary>
        /// The loader and reader decode image files when a layer is added from a file or when an
        /// image layer is copied.
        /// </summary>
        private readonly ITextureLoader _textureLoader;
        private readonly IImageReaderWrapper _imageReader;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Only SetDocument assigns these two fields. The service is taken from the document, so it
        /// is null whenever the document is.
        /// </summary>
        private ILayersService _layersService;
        private IImageDocument _document;

        #endregion

        #region Public Events

        /// <summary>
        /// Raised only on a document switch, telling listeners to reread the whole list through
        /// GetLayers.
        /// </summary>
        public event Action LayersUpdated;

        public event Action<uint> CreateLuminosityMask;

        public event Action<ILayer> CurrentLayerChanged;

        public event Action<ILayout> CurrentLayoutChanged;

        /// <summary>
        /// Carries the new layer and the ID of the layer it was inserted after.
        /// </summary>
        public event Action<ILayer, uint> LayerAdded;

        public event Action<uint> LayerRemoved;

        /// <summary>
        /// Carries the moved layer's ID, then the ID of the layer it was moved over.
        /// </summary>
        public event Action<uint, uint> LayerMoved;

        public event Action<uint, double> LayerOpacityChanged;

        public event Action<uint, MiplBlendMode> LayerBlendModeChanged;

        public event Action<uint, LayerEnabledEnum> LayerEnabledChanged;

        public event Action<uint, BitmapSource> LayerMaskChanged;

        public event Action<uint> LayerPreviewImageChanged;

        /// <summary>
        /// Carries no value, so listeners read IsBrushMode after it fires.
        /// </summary>
        public event Action BrushModeChanged;

        public event Action FiltersGroupChanged;

        #endregion

        /// <summary>
        /// Both dependencies are checked at construction. The event aggregator comes from the
        /// global EventContainer rather than from injection.
        /// </summary>
        [InjectionConstructor]
        public LayersModel(IImageReaderWrapper imageReader, ITextureLoader textureLoader)
        {
            _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
            _textureLoader = textureLoader.OrThrowIfNull(nameof(textureLoader));

            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Init subscribes through _eventAggregator, so it must run after that field is set.
            Init();
        }

        /// <summary>
        /// True in the Clone, BrushMixer and Brush modules. It is set from the active module at
        /// start and again on each navigation.
        /// </summary>
        public bool IsBrushMode { get; set; }

        public IEnumerable<ILayer> GetLayers()
        {
            List<ILayer> answer = new List<ILayer>();

            var list = _document?.Layers;

            if (list is null)
                return answer;

            // Hidden layers are filtered out. Without a document the result is an empty list,
            // never null.
            answer = new List<ILayer>(list.Where(x => !x.IsHidden).ToList());
            return answer;
        }

        public void SetCurrentLayer(uint layerID)
        {
            if (_document is null || _layersService is null)
                return;

            ILayer currentLayer = _document.CurrentLayer;

            // The service is called only when the layer actually changes, so reselecting the
            // current layer does no service work.
            if (currentLayer is null || currentLayer.ID != layerID)
                _layersService.SetCurrentLayer(_document, layerID, _document.CancellationToken);
        }

        public void SetCurrentLayout(uint layerID)
        {
            if (_document is null || _layersService is null)
                return;

            ILayout currentLayer = _document.CurrentLayout;

            // The call is skipped when the layout is already current. Unlike the layer call, it
            // takes no cancellation token.
            if (currentLayer is null || currentLayer.ID != layerID)
                _layersService.SetCurrentLayout(_document, layerID);
        }
        
        public void ChangeLayerEnabled(uint layerID)
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                // Like the other committed edits below, a cancellation through the document's
                // token is swallowed, so the caller just returns.
                _layersService.ChangeLayerEnabled(_document, layerID, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        public void SetOpacity(uint layerID, double opacity)
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                _layersService?.SetLayerOpacity(_document, layerID, opacity, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        public void PreviewSetOpacity(uint layerID, double opacity)
        {
            if (_document is null || _layersService is null)
                return;

            // Unlike SetOpacity, this preview path passes no cancellation token and catches
            // nothing.
            _layersService.PreviewUpdateOpacity(_document, layerID, opacity);
        }

        public void SetBlendMode(uint layerID, MiplBlendMode blendMode)
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                _layersService.SetBlendMode(_document, layerID, blendMode, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        public void PreviewBlendMode(uint layerID, MiplBlendMode blendMode)
        {
            if (_document is null || _layersService is null)
                return;

            _layersService.PreviewLayerBlendMode(_document, layerID, blendMode);
        }

        public void ReturnBlendModeAfterPreview(uint layerID, MiplBlendMode blendMode)
        {
            if (_document is null || _layersService is null)
                return;

            // Hands the given mode back to the service once previewing ends. It uses no
            // cancellation token.
            _layersService.ReturnBlendModeAfterPreview(_document, layerID, blendMode);
        }

        public void AddAdjustmentLayer()
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                _layersService.AddAdjustmentLayerAfterCurrent(_document, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        public void AddImageLayer(string pathToFile)
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                // The file is decoded on a thread-pool thread, off the UI thread. The dependencies
                // are copied to locals first. The document and service checks are repeated inside
                // the task because SetDocument can replace the fields before the task runs.
                ITextureLoader loader = _textureLoader;
                IImageReaderWrapper imageReader = _imageReader;
                Task.Run(() =>
                {
                    if (_document is null || _layersService is null)
                        return;

                    IMiplImage miplImage = loader.LoadImage(imageReader, pathToFile, generateMipmaps: false, opaque: false, _document.CancellationToken);
                    
                    // If the loader returns null, no layer is added and nothing is reported.
                    if (miplImage is null)
                        return;

                    // The layer takes the bare file name as its name, keeps the full path, and is
                    // written to history.
                    _layersService.AddImageLayerAfterCurrent(_document, 
                        miplImage, 
                        Path.GetFileName(pathToFile), 
                        pathToFile, 
                        cancellationToken: _document.CancellationToken, 
                        writeHistory: true);
                });
            }
            catch (OperationCanceledException) { }
        }

        public void AddCopyLayer()
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                // Image layers are copied by reloading the current layer's cached image file, and
                // adjustment layers are copied directly. Any other layer type falls through and
                // nothing happens.
                switch (_document.CurrentLayer.LayerType)
                {
                    case LayerTypeEnum.Image:
                        {
                            IMiplImage miplImage = _textureLoader.LoadImage(_imageReader, _document.CurrentLayer.CacheNameImageFile, generateMipmaps: false, opaque: false, _document.CancellationToken);
                            _document.LayersService.AddCopyImageLayerAfter(_document, _document.CurrentLayer, miplImage, _document.CancellationToken, writeHistory: true);
                            break;
                        }
                    case LayerTypeEnum.Adjustment:
                        _document.LayersService.AddCopyAdjustmentLayerAfter(_document, _document.CurrentLayer, _document.CancellationToken, writeHistory: true);
                        break;
                }
            }
            catch (OperationCanceledException) { }
        }

        public void RemoveLayer(uint layerID)
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                _layersService.RemoveLayer(_document, layerID, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        public void MoveLayer(uint layerID, uint moveOverLayerID)
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                _layersService.MoveLayer(_document, layerID, moveOverLayerID, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }

        public void CreatePreset()
        {
            // The preset and filter commands only publish aggregator events, so they run even
            // without a document.
            _eventAggregator.GetEvent<FiltersCommandEvents.CreateNewPreset>().Publish();
        }

        public bool? CanCreatePreset()
        {
            // Returns null when the document, current layer, filters group or filter list is
            // missing. Otherwise it is true if any filter is not hidden. Callers must handle null
            // separately from false.
            return _document?.CurrentLayer?.FiltersGroup?.Filters?.Any(x => !x.IsHidden);
        }

        public void ResetAllFilters()
        {
            _eventAggregator.GetEvent<FiltersCommandEvents.ResetAll>().Publish();
        }

        public void DeleteAllFilters()
        {
            // Switches to the Move module if another one is active, and only then publishes
            // DeleteAll.
            if (!NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Move))
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);

            _eventAggregator.GetEvent<FiltersCommandEvents.DeleteAll>().Publish();
        }

        /// <summary>
        /// The progress overlay is hidden on every way out, the early return for a missing
        /// document included.
        /// </summary>
        public async Task AddLuminosityMaskToLayerAsync(uint layerId)
        {
            RaiseShowProgress("Creating Luminosity Mask".Translate());
            try
            {
                if (_document is null || _layersService is null)
                    return;

                await _layersService.SetLuminosityMaskAsync(_document, layerId, _document.CancellationToken).ConfigureAwait(true);
            }
            catch (OperationCanceledException) { }
            finally
            {
                RaiseHideProgress();
            }
        }

        /// <summary>
        /// async void, so its caller, the MergeAll command, cannot await it. The overlay is shown
        /// before the guard, and the finally hides it on every path.
        /// </summary>
        public async void MergeAllLayers()
        {
            RaiseShowProgress("Merging...".Translate());
            try
            {
                if (_document is null || _layersService is null)
                    return;

                // ConfigureAwait(true) resumes on the captured context, so the finally publishes
                // HideProgress from the calling thread.
                await _layersService.MergeLayersAsync(_document, onlyVisible: false, _document.CancellationToken).ConfigureAwait(true);
            }
            catch (OperationCanceledException) { }
            finally
            {
                RaiseHideProgress();
            }
        }

        public async void MergeVisibleLayers()
        {
            RaiseShowProgress("Merging...".Translate());
            try
            {
                if (_document is null || _layersService is null)
                    return;

                // Same as MergeAllLayers, but the service merges only visible layers.
                await _layersService.MergeLayersAsync(_document, onlyVisible: true, _document.CancellationToken).ConfigureAwait(true);
            }
            catch (OperationCanceledException) { }
            finally
            {
                RaiseHideProgress();
            }
        }

        public bool CanMergeAllLayers()
        {
            // Example: with three layers and a non-base current layer, the result is true. With
            // the base layer current, or only one layer, it is false. Without a document the first
            // part is true but the count is 0, so it is false.
            return !(_document?.CurrentLayer?.IsBaseLayer ?? false) && (_document?.Layers?.Count ?? 0) > 1;
        }

        public bool CanMergeVisibleLayers()
        {
            // Counts layers whose state is exactly Enable. Two layers disabled by the user plus
            // one enabled layer give a count of 1, so the result is false.
            return (_document?.Layers?.Count(x => x.LayerEnabled == LayerEnabledEnum.Enable) ?? 0) > 1;
        }

        public bool CanAddNewLayer()
        {
            // False without a service. When a service is set the document is set too, because the
            // service came from it.
            return _layersService?.CanAddNewLayer(_document) ?? false;
        }

        #region Private methods

        private void Init()
        {
            NavigationToViewEnum currentView = NavigationManager.Instance.GetCurrentModule();

            // Reads the module active at construction, so IsBrushMode is correct before the first
            // NavigationToModuleEvent arrives.
            IsBrushMode = currentView is NavigationToViewEnum.Clone or NavigationToViewEnum.BrushMixer or NavigationToViewEnum.Brush;

            // Every handler runs on the UI thread, so the events this class raises reach listeners
            // on that thread, whatever thread published the aggregator event.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerAdded>().Subscribe(OnLayerAdded, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerRemoved>().Subscribe(OnLayerRemoved, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerMoved>().Subscribe(OnLayerMoved, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerBlendModeChanged>().Subscribe(OnLayerBlendModeChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerOpacityChanged>().Subscribe(OnLayerOpacityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerEnabledChanged>().Subscribe(OnLayerEnabledChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerMaskChanged>().Subscribe(OnLayerMaskChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerPreviewImageChanged>().Subscribe(OnLayerPreviewImageChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CreateLuminosityMaskEvent>().Subscribe(OnCreateLuminosityMask, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FiltersGroupChanged>().Subscribe(OnFiltersGroupChanged, ThreadOption.UIThread);

            LayersCommandManager mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().LayersCommands;

            // Assigning these delegates replaces any that were bound before, so the most recently
            // built LayersModel handles these commands.
            mediator.MergeAll.ActionExecute = MergeAllLayers;
            mediator.MergeVisible.ActionExecute = MergeVisibleLayers;
            mediator.AddStamped.ActionExecute = AddStampedLayer;

            mediator.MergeAll.FunctionCanExecute = CanMergeAllLayers;
            mediator.MergeVisible.FunctionCanExecute = CanMergeVisibleLayers;
            mediator.AddStamped.FunctionCanExecute = CanAddStampedLayer;

            // Add creates an adjustment layer. Add and AddImage are both enabled only while the
            // service allows a new layer.
            mediator.Add.ActionExecute = AddAdjustmentLayer;
            mediator.Add.FunctionCanExecute = CanAddNewLayer;
            mediator.AddImage.FunctionCanExecute = CanAddNewLayer;

            // The mask commands act on the mask of the current layer, or of its filter when one
            // is selected.
            MaskCommandManager maskCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().MaskCommands;
            maskCommands.ClearMask.ActionExecute = () => ChangeCurrentMask(service => service.ClearMask);
            maskCommands.InvertMask.ActionExecute = () => ChangeCurrentMask(service => service.InvertMask);
            maskCommands.FillMask.ActionExecute = () => ChangeCurrentMask(service => service.FillMask);
            maskCommands.CopyMask.ActionExecute = () => ChangeCurrentMask(service => service.CopyMask);
            maskCommands.PasteMask.ActionExecute = () => ChangeCurrentMask(service => service.PasteMask);
            // Show and hide call the masks service directly with a flag and need no current
            // layout.
            maskCommands.ShowMask.ActionExecute = () => _document?.MasksService.ShowMask(true);
            maskCommands.HideMask.ActionExecute = () => _document?.MasksService.ShowMask(false);
        }

        /// <summary>
        /// maskAction selects a method from the masks service, which is then called with the
        /// document and the current layout's ID. Nothing happens without a document or a current
        /// layout, and a cancellation is swallowed.
        /// </summary>
        private void ChangeCurrentMask(Func<IMasksService, Action<IImageDocument, uint>> maskAction)
        {
            try
            {
                if (_document?.CurrentLayout != null)
                    maskAction(_document.MasksService)(_document, _document.CurrentLayout.ID);
            }
            catch (OperationCanceledException) { }
        }

        private void OnFiltersGroupChanged(FiltersGroupChangedParameters e)
        {
            // The parameters are not forwarded, and FiltersGroupChanged carries no data.
            FiltersGroupChanged?.Invoke();
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            SetDocument(document);
        }

        /// <summary>
        /// Public, so callers can switch documents directly. A null document clears both fields and
        /// still raises LayersUpdated, but no CurrentLayerChanged follows. LayersUpdated fires
        /// first, so the list is rebuilt before the current layer is reported.
        /// </summary>
        public void SetDocument(IImageDocument document)
        {
            _document = document;
            _layersService = _document?.LayersService;

            RaiseLayersUpdated();

            if (document != null && _layersService != null)
            {
                RaiseCurrentLayerChanged(document.CurrentLayer);
            }
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            RaiseCurrentLayerChanged(layer);

            // After forwarding, a brush module cannot stay on the base layer: selecting that layer
            // navigates to Move.
            if (IsBrushMode && layer.IsBaseLayer)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
            }
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            RaiseCurrentLayoutChanged(layout);
        }

        private void OnLayerAdded(LayerAddedParameters parameters)
        {
            RaiseLayerAdded(parameters);
        }

        private void OnLayerRemoved(uint removedLayerID)
        {
            RaiseLayerRemoved(removedLayerID);

            // Any removal while in a brush module returns to Move, whichever layer was removed.
            if (IsBrushMode)
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        private void OnLayerMoved(LayerMovedParameters parameters)
        {
            RaiseLayerMoved(parameters.MovedLayerID, parameters.MovedOverLayerID);
        }

        private void OnLayerMaskChanged(MaskChangedParameters parameters)
        {
            RaiseLayerMaskChanged(parameters.IdLayer, parameters.Image);
        }

        private void OnLayerPreviewImageChanged(uint uid)
        {
            RaiseLayerPreviewImageChanged(uid);
        }

        private void OnLayerEnabledChanged(ILayer layer)
        {
            // The Raise helpers reduce layer objects from the aggregator to their IDs before
            // listeners see them.
            RaiseLayerEnabledChanged(layer, layer.LayerEnabled);
        }

        private void OnLayerBlendModeChanged(LayerBlendModeChangedParameters parameters)
        {
            RaiseLayerBlendModeChanged(parameters.Layer, parameters.BlendMode);
        }

        private void OnLayerOpacityChanged(LayerOpacityChangedParameters parameters)
        {
            RaiseLayerOpacityChanged(parameters.Layer, parameters.Opacity);
        }

        private void OnNavigationToModule(NavigationToViewEnum currentView)
        {
            // Recomputed with the same rule as Init. BrushModeChanged then fires on every
            // navigation, even when the value did not change.
            IsBrushMode = currentView is NavigationToViewEnum.Clone or NavigationToViewEnum.BrushMixer or NavigationToViewEnum.Brush;
            RaiseIsBrushModeChanged();
        }

        private void RaiseLayersUpdated()
        {
            LayersUpdated?.Invoke();
        }

        private void RaiseCurrentLayerChanged(ILayer layer)
        {
            CurrentLayerChanged?.Invoke(layer);
        }

        private void RaiseCurrentLayoutChanged(ILayout layout)
        {
            CurrentLayoutChanged?.Invoke(layout);
        }

        private void RaiseLayerAdded(LayerAddedParameters parameters)
        {
            // A null parameters object raises nothing.
            if (parameters != null)
                LayerAdded?.Invoke(parameters.Layer, parameters.AfterLayerID);
        }

        private void RaiseLayerRemoved(uint removedLayerID)
        {
            LayerRemoved?.Invoke(removedLayerID);
        }

        private void RaiseLayerEnabledChanged(ILayer layer, LayerEnabledEnum layerEnabled)
        {
            LayerEnabledChanged?.Invoke(layer.ID, layerEnabled);
        }

        private void RaiseLayerBlendModeChanged(ILayer layer, MiplBlendMode blendMode)
        {
            LayerBlendModeChanged?.Invoke(layer.ID, blendMode);
        }

        private void RaiseLayerOpacityChanged(ILayer layer, double opacity)
        {
            LayerOpacityChanged?.Invoke(layer.ID, opacity);
        }

        private void RaiseLayerMoved(uint movedLayerID, uint movedOverLayerID)
        {
            LayerMoved?.Invoke(movedLayerID, movedOverLayerID);
        }

        private void RaiseLayerMaskChanged(uint idLayer, BitmapSource image)
        {
            LayerMaskChanged?.Invoke(idLayer, image);
        }

        private void RaiseLayerPreviewImageChanged(uint uid)
        {
            LayerPreviewImageChanged?.Invoke(uid);
        }

        private void RaiseIsBrushModeChanged()
        {
            BrushModeChanged?.Invoke();
        }

        private void OnCreateLuminosityMask(uint layoutiD)
        {
            // The uint is passed through unchanged to CreateLuminosityMask listeners.
            RaiseCreateLuminosityMask(layoutiD);
        }

        private void RaiseCreateLuminosityMask(uint layoutiD)
        {
            CreateLuminosityMask?.Invoke(layoutiD);
        }

        private void RaiseShowProgress(string message)
        {
            // The message arrives already translated by the callers and is wrapped in
            // BlockingProgressInfo for the overlay.
            _eventAggregator.GetEvent<ShowProgress>().Publish(new BlockingProgressInfo(message));
        }

        private void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        /// <summary>
        /// Shows the overlay, stamps the layers through the service and then hides the overlay. A
        /// cancellation is swallowed before the hide.
        /// </summary>
        public async void AddStampedLayer()
        {
            RaiseShowProgress("Merging...".Translate());
            try
            {
                
                await _layersService?.StampLayers(_document, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
            RaiseHideProgress();
        }

        public bool CanAddStampedLayer()
        {
            // True whenever a document with a current layer exists. Whether a service is set does
            // not matter here.
            if (_document == null)
                return false;

            if (_document.CurrentLayer == null)
                return false;

            return true;
        }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode)
        {
            try
            {
                if (_document is null || _layersService is null)
                    return;

                // Commits the image mapping mode with the document's token. A cancellation is
                // swallowed, as in the other edits.
                _layersService.SetImageMappingMode(_document, layerId, imageMappingMode, _document.CancellationToken);
            }
            catch (OperationCanceledException) { }
        }
        #endregion Private methods
    }
}
