/*
 * Turns document, layer, filter, render and history notifications into Prism events, published on
 * one aggregator that is fixed at construction. A notification with one value publishes that value
 * directly, one with several values first wraps them in a parameters object, and a signal-only
 * notification publishes with no payload. The class keeps no other state and checks no order, so
 * pairs such as StartDocumentLoad and StopDocumentLoad are matched only by callers and
 * subscribers.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;
using Unity;
using static Common.Infrastructure.Events.FlipRotateEvents;

namespace Common.Core.Controllers
{
    /// <summary>
    /// Tells the views about changes to the document by publishing them as events.
    /// </summary>
    public class UIController : IUIController
    {
        /// <summary>
        /// Every method publishes through this one aggregator. It is not null-checked, so a null
        /// passed to the constructor shows up only as an exception at the first raise.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The program's own: it publishes to the aggregator every part subscribes to.
        /// </summary>
        [InjectionConstructor]
        public UIController()
            : this(EventContainer.EventInstance.EventAggregator)
        {
        }

        /// <summary>
        /// Only subscribers registered on the aggregator passed here receive these events, because
        /// Prism events on another aggregator instance are separate objects.
        /// </summary>
        public UIController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void RaiseCurrentLayerChanged(ILayer layer) => Publish<CurrentLayerChanged, ILayer>(layer);

        public void RaiseCurrentLayoutChanged(ILayout layout) => Publish<CurrentLayoutChanged, ILayout>(layout);

        public void RaiseCurrentFilterChanged(IFilterDTO filter) => Publish<CurrentFilterChanged, IFilterDTO>(filter);

        /// <summary>
        /// A PubSubEvent carries a single payload, so the layer and the ID it follows are packed
        /// into one LayerAddedParameters object; the other multi-argument methods below do the
        /// same.
        /// </summary>
        public void RaiseLayerAdded(ILayer layer, uint afterLayerID) => Publish<LayerAdded, LayerAddedParameters>(new LayerAddedParameters(layer, afterLayerID));

        public void RaiseLayerRemoved(uint layerID) => Publish<LayerRemoved, uint>(layerID);

        public void RaiseLayerMoved(uint layerID, uint moveOverLayerID) => Publish<LayerMoved, LayerMovedParameters>(new LayerMovedParameters(layerID, moveOverLayerID));

        public void RaiseLayerNameChanged(uint layerID, string name) => Publish<LayerNameChanged, LayerNameChangedParameters>(new LayerNameChangedParameters(layerID, name));

        public void RaiseLayerOpacityChanged(ILayer layer, double opacity) => Publish<LayerOpacityChanged, LayerOpacityChangedParameters>(new LayerOpacityChangedParameters(layer, opacity));

        public void RaiseLayerBlendModeChanged(ILayer layer, MiplBlendMode blendMode) => Publish<LayerBlendModeChanged, LayerBlendModeChangedParameters>(new LayerBlendModeChangedParameters(layer, blendMode));

        public void RaiseLayerEnabledChanged(ILayer layer) => Publish<LayerEnabledChanged, ILayer>(layer);

        public void RaiseLayerPreviewImageChanged(uint layerID) => Publish<LayerPreviewImageChanged, uint>(layerID);

        public void RaiseLayerMaskChanged(uint layerID, BitmapSource mask) => Publish<LayerMaskChanged, MaskChangedParameters>(new MaskChangedParameters(layerID, mask));

        public void RaiseFilterMaskChanged(uint filterID, BitmapSource mask) => Publish<FilterMaskChanged, MaskChangedParameters>(new MaskChangedParameters(filterID, mask));

        public void RaiseFiltersInLayerChanged(ILayer layer) => Publish<FiltersInLayerChanged, ILayer>(layer);

        public void RaiseFiltersAmountChanged(ILayer layer, double amount) => Publish<FiltersAmountChanged, FiltersAmountChangedParameters>(new FiltersAmountChangedParameters(layer, amount));

        /// <summary>
        /// scrollToFilter defaults to null and is passed on as is inside the parameters object.
        /// </summary>
        public void RaiseFiltersGroupChanged(uint layerID, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter = null) =>
            Publish<FiltersGroupChanged, FiltersGroupChangedParameters>(new FiltersGroupChangedParameters(layerID, filtersGroup, scrollToFilter));

        public void RaiseFilterUpdated(uint layerID, IFilterDTO filter) => Publish<FilterUpdated, FilterUpdatedParameters>(new FilterUpdatedParameters(layerID, filter));

        public void RaiseFilterChanged(ILayer layer, IFilterDTO filter) => Publish<FilterChanged, FilterChangedParameters>(new FilterChangedParameters(layer, filter));

        public void RaiseFilterMoved(uint layerID, uint filterID, uint moveOverFilterID) => Publish<FilterMoved, FilterMovedParameters>(new FilterMovedParameters(layerID, filterID, moveOverFilterID));

        public void RaiseFilterRemoved(uint layerID, uint filterID) => Publish<FilterRemoved, FilterRemovedParameters>(new FilterRemovedParameters(layerID, filterID));

        public void RaiseEffectUpdated(uint layerID, uint filterID, IEffectDTO effect) => Publish<EffectUpdated, EffectUpdatedParameters>(new EffectUpdatedParameters(layerID, filterID, effect));

        public void RaiseReinitBrush(uint filterID) => Publish<ReinitBrush, uint>(filterID);

        public void RaiseFlipRotateChanged(FlipRotateInfo flipRotateInfo) => Publish<FlipRotateChanged, FlipRotateInfo>(flipRotateInfo);

        /// <summary>
        /// The event type is qualified because, inside this class, the bare name
        /// ImageMappingModeChanged would bind to this method and not to the event class.
        /// </summary>
        public void ImageMappingModeChanged(ImageMappingModes imageMappingMode) => Publish<Infrastructure.Events.ImageMappingModeChanged, ImageMappingModes>(imageMappingMode);

        public void RaiseImageLoadStateChanged(ImageLoadState state) => Publish<ImageLoadStateChanged, ImageLoadState>(state);

        /// <summary>
        /// Payload-less events derive from the non-generic PubSubEvent, which the Publish helper's
        /// constraint does not accept, so they are fetched and published directly.
        /// </summary>
        public void RaiseRenderStarted() => _eventAggregator.GetEvent<RenderStarted>().Publish();

        public void RaiseRenderFinished() => _eventAggregator.GetEvent<RenderFinished>().Publish();

        public void RaiseWorkspacesListChanged() => _eventAggregator.GetEvent<WorkspacesListChanged>().Publish();

        public void StartDocumentLoad() => _eventAggregator.GetEvent<DocumentLoadStarted>().Publish();

        public void StopDocumentLoad() => _eventAggregator.GetEvent<DocumentLoadStopped>().Publish();

        public void UpdatePresetsPreview() => _eventAggregator.GetEvent<PresetsPreviewUpdated>().Publish();

        public void StartHistoryStepChange() => _eventAggregator.GetEvent<CurrentStepChanging>().Publish();

        public void StopHistoryStepChange() => _eventAggregator.GetEvent<CurrentStepChangeFinished>().Publish();

        /// <summary>
        /// The sequence is passed on by reference, not materialised, so each subscriber that
        /// enumerates it enumerates the caller's sequence.
        /// </summary>
        public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> steps) => Publish<StepsChanged, IEnumerable<IHistoryStepInfo>>(steps);

        public void HistoryCurrentStepChanged(string stepID) => Publish<CurrentStepChanged, string>(stepID);

        public void HistoryUserChangedStep(bool canUpdate) => Publish<UserChangedStep, bool>(canUpdate);

        /// <summary>
        /// The constraint ties the payload type to the event type at compile time:
        /// Publish&lt;LayerRemoved, uint&gt;(layerID) compiles, but passing a string for
        /// LayerRemoved would not.
        /// </summary>
        private void Publish<TEvent, TPayload>(TPayload payload) where TEvent : PubSubEvent<TPayload>, new()
        {
            // Prism's aggregator creates an event on its first request and returns that same
            // instance afterwards, so each raise reaches whoever subscribed to that event type.
            _eventAggregator.GetEvent<TEvent>().Publish(payload);
        }
    }
}
