/*
 * Keeps the develop panel's filter views in step with the current layer of the open document.
 * Layer changes, new documents and edits to the current layer's filter group all end in
 * OnCurrentLayerChanged, which passes the layer's visible filters to the base class's
 * ReinitFilters together with the layer.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Events;
using Sydalin.DAM.Core.Containers;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.ViewModels;

namespace Sydalin.RightPanel.ViewModels
{
    /// <summary>
    /// The catalog's develop panel: the filters of the current layer of the open image.
    /// </summary>
    public class RightPanelViewModel : BaseFiltersGroupViewModel
    {
        public RightPanelViewModel(DAMContainer container, IFiltersFactory filtersFactory, IEffectsFactory effectsFactory)
            : base(container, filtersFactory, effectsFactory)
        {
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Subscribed on the UI thread with a strong reference (the last argument), so the
            // handler stays alive as long as the aggregator does.
            eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, true);
            // A new document brings its own current layer; a null document gives a null layer and
            // so an empty filter list.
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => OnCurrentLayerChanged(document?.CurrentLayer), ThreadOption.UIThread, true);
        }

        protected override List<IFilterView> GetDefaultFiltersViews()
        {
            // No built-in filters: the panel starts with none of its own.
            return new List<IFilterView>();
        }

        protected override IEnumerable<IFilterView> GenerateFilterViews(IEnumerable<IFilterDTO> filters, ILayer currentLayer = null)
        {
            return CreateFilterViews(filters, currentLayer);
        }

        /// <summary>
        /// The layer's filters were added or removed: the panel shows the layer's list again.
        /// </summary>
        protected override void OnFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter)
        {
            var layer = CurrentDocument?.CurrentLayer;
            // Changes to other layers' groups are ignored; only the layer shown is rebuilt.
            if (layer != null && layer.ID == idLayer)
            {
                OnCurrentLayerChanged(layer);
            }
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            // Hidden filters are left out; a missing layer or group gives an empty list rather
            // than null.
            var filters = layer?.FiltersGroup?.Filters.Where(x => !x.IsHidden).ToList() ?? new List<IFilterDTO>();
            ReinitFilters(filters, layer);
        }
    }
}
