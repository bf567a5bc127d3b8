/*
 * Builds the right panel's tab buttons, each wrapping a newly created tab view model. The
 * constructor only stores its dependencies. CrateTabButtons creates every tab on each call and
 * passes the same container and the same filter, DTO and effect factories into the filter tabs.
 * Two calls therefore yield independent sets of tabs that share those services. The returned order
 * is fixed: layers, tools, essentials, the Creative, Portrait and Pro groups, modified filters,
 * then history.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.Core.Containers;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Storages;
using Sydalin.Filters.Interfaces;
using Sydalin.Layers.Models;
using Sydalin4.RightPanel.Filters;
using Sydalin4.RightPanel.ViewModels.Tabs;
using Sydalin4.RightPanel.ViewModels.TabButtons;

namespace Sydalin4.RightPanel.Factories
{
    public interface IFiltersTabsFactory
    {
        List<ITabButtonViewModel> CrateTabButtons();
    }

    public class FiltersTabsFactory : IFiltersTabsFactory
    {
        private readonly DAMContainer _container;
        private readonly IFiltersDTOFactory _filtersDTOFactory;
        private readonly ModifiedFiltersDTOFactory _modifiedFiltersFactory;
        private readonly IEffectsFactory _effectsFactory;
        private readonly IFiltersFactory _filtersFactory;
        private readonly LayersModel _layersModel;
        private readonly IFiltersIdentifiersProvider _identifiersProvider;
        private readonly DAMStorage _storage;

        public FiltersTabsFactory(DAMContainer container,
            IFiltersDTOFactory filtersDTOFactory,
            ModifiedFiltersDTOFactory modifiedFiltersFactory,
            IEffectsFactory effectsFactory,
            IFiltersFactory filtersFactory,
            LayersModel layersModel,
            IFiltersIdentifiersProvider identifiersProvider,
            DAMStorage storage)
        {
            _container = container;
            _filtersDTOFactory = filtersDTOFactory;
            _modifiedFiltersFactory = modifiedFiltersFactory;
            _identifiersProvider = identifiersProvider;
            _storage = storage;
            _effectsFactory = effectsFactory;
            _filtersFactory = filtersFactory;
            _layersModel = layersModel;
        }

        /// <summary>
        /// Nothing is cached: each call constructs fresh view models and buttons.
        /// </summary>
        public List<ITabButtonViewModel> CrateTabButtons()
        {
            var historyStepsTabViewModel = new HistoryStepsTabViewModel();
            // Assumes the DAM container is a SydalinContainer; any other type throws
            // InvalidCastException here.
            var layersTabViewModel = new LayersTabViewModel(_container, _layersModel, ((SydalinContainer)_container).CurrentImageDocument);
            var toolsTabViewModel = new ToolsTabViewModel(_container, _filtersDTOFactory, _filtersFactory, _effectsFactory);
            var modifiedFiltersTabViewModel = new ModifiedFiltersTabViewModel(_container, _modifiedFiltersFactory, _filtersFactory, _effectsFactory, _identifiersProvider);
            // The tools and essentials tabs have their own view model types but use the same
            // button type as the three group tabs below.
            var essentialsTab = new EssentialsFiltersTabViewModel(_container, _filtersDTOFactory, _filtersFactory, _effectsFactory);

            // Buttons appear in this list order. The three group tabs go through
            // CreateTabViewModel, so a failure while building them is logged before it escapes.
            return new List<ITabButtonViewModel>
            {
                new LayersTabButtonViewModel(layersTabViewModel),
                new FiltersTabButtonViewModel(toolsTabViewModel),
                new FiltersTabButtonViewModel(essentialsTab),
                new FiltersTabButtonViewModel(CreateTabViewModel(FilterGroupType.Creative)),
                new FiltersTabButtonViewModel(CreateTabViewModel(FilterGroupType.Portrait)),
                new FiltersTabButtonViewModel(CreateTabViewModel(FilterGroupType.Pro)),
                new ModifiedTabButtonViewModel(modifiedFiltersTabViewModel),
                new HistoryTabButtonViewModel(historyStepsTabViewModel),
            };
        }

        /// <summary>
        /// Builds a generic filters tab for one group. Any exception is logged as a warning and
        /// rethrown, so one failing group aborts the whole CrateTabButtons call and no partial list
        /// is returned.
        /// </summary>
        private FiltersTabViewModel CreateTabViewModel(FilterGroupType groupType)
        {
            try
            {
                return new FiltersTabViewModel(_container, _filtersDTOFactory, _filtersFactory, _effectsFactory, groupType);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
    }
}
