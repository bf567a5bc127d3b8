using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Sydalin.Core.Containers;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.Models;

namespace Sydalin.Filters.ViewModels
{
    /// <summary>
    /// A group of filters of the panel (a tab): their views, made for the current layer, and
    /// kept in step with the layer's filters as the document changes them.
    /// </summary>
    public abstract class BaseFiltersGroupViewModel : ObservableItem
    {
        private readonly SydalinContainer _groupContainer;
        private readonly IFiltersFactory _filtersFactory;
        private readonly IEffectsFactory _effectsFactory;
        private readonly FiltersGroupModel _filtersGroupModel;
        private ObservableCollection<IFilterView> _filters = new ObservableCollection<IFilterView>();
        private IFilterView _selectedFilter;

        protected BaseFiltersGroupViewModel(SydalinContainer container, IFiltersFactory filtersFactory, IEffectsFactory effectsFactory)
        {
            _groupContainer = container;
            _filtersFactory = filtersFactory;
            _effectsFactory = effectsFactory;
            _filtersGroupModel = new FiltersGroupModel();
            _filtersGroupModel.FiltersGroupChanged += x => OnFiltersGroupChanged(x.LayerID, x.FiltersGroup, x.ScrollToFilter);
            _filtersGroupModel.FilterUpdated += x => OnFilterUpdated(x.Filter);
            _filtersGroupModel.EffectUpdated += x => OnEffectUpdated(x.LayerID, x.FilterID, x.Effect);
            _filtersGroupModel.BrushReinitialized += x => UpdateDodgeBurnFilterMask(x);
        }

        public ObservableCollection<IFilterView> Filters
        {
            get => _filters;
            private set
            {
                _filters = value;
                RaisePropertyChanged();
            }
        }

        public IFilterView SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                _selectedFilter = value;
                RaisePropertyChanged();
            }
        }

        protected IImageDocument CurrentDocument => _groupContainer?.CurrentImageDocument;

        /// <summary>
        /// The views that come before the filters, whatever the layer.
        /// </summary>
        protected abstract List<IFilterView> GetDefaultFiltersViews();

        protected abstract IEnumerable<IFilterView> GenerateFilterViews(IEnumerable<IFilterDTO> filters, ILayer currentLayer = null);

        /// <summary>
        /// The views of the given filters, each with the model its type needs.
        /// </summary>
        protected IEnumerable<IFilterView> CreateFilterViews(IEnumerable<IFilterDTO> filters, ILayer currentLayer)
        {
            var document = CurrentDocument;
            return filters.Select(filter => _filtersFactory.CreateFilterView(filter, _filtersGroupModel, document, _effectsFactory)).ToList();
        }

        /// <summary>
        /// Makes the group's views again, for other filters or another layer.
        /// </summary>
        protected void ReinitFilters(IEnumerable<IFilterDTO> filters, ILayer currentLayer)
        {
            var views = GetDefaultFiltersViews();
            views.AddRange(GenerateFilterViews(filters, currentLayer));
            Filters = new ObservableCollection<IFilterView>(views);
            SelectDefaultFilter();
        }

        /// <summary>
        /// Hands each filter its description on the layer, where the layer has it.
        /// </summary>
        protected virtual void InitFilters(IFiltersGroupDTO filtersGroup, ILayer currentLayer)
        {
            foreach (var viewModel in GetFilterViewModels())
            {
                var filter = filtersGroup?.FindFilter(viewModel.GetModel().FilterType);
                if (filter != null)
                {
                    viewModel.GetModel().SetDocument(CurrentDocument);
                    viewModel.GetModel().SetDTO(filter);
                }

                viewModel.UpdateFilter();
            }
        }

        protected virtual void SelectDefaultFilter()
        {
            SelectedFilter = Filters.FirstOrDefault();
        }

        /// <summary>
        /// The layer's filters were added, removed or replaced (a look applied, a history step).
        /// </summary>
        protected virtual void OnFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter)
        {
            var layer = CurrentDocument?.CurrentLayer;
            if (layer != null && layer.ID == idLayer)
            {
                InitFilters(filtersGroup, layer);
            }
        }

        protected virtual void OnFilterUpdated(IFilterDTO filter)
        {
            foreach (var viewModel in GetFilterViewModels().Where(x => x.GetModel().GetDTO().ID == filter.ID))
            {
                viewModel.GetModel().SetDTO(filter);
                viewModel.UpdateFilter();
            }
        }

        protected virtual void OnEffectUpdated(uint idLayer, uint idFilter, IEffectDTO effect)
        {
            foreach (var viewModel in GetFilterViewModels().Where(x => x.GetModel().GetDTO().ID == idFilter))
            {
                viewModel.GetModel().UpdateEffect(effect);
                viewModel.UpdateFilter();
            }
        }

        /// <summary>
        /// A painted mask of a dodge and burn filter changed; true when a filter of the group has
        /// it.
        /// </summary>
        protected virtual bool UpdateDodgeBurnFilterMask(uint idFilter)
        {
            var viewModels = GetFilterViewModels().Where(x => x.GetModel().GetBrushFilter()?.ID == idFilter).ToList();
            viewModels.ForEach(x => x.UpdateFilter());
            return viewModels.Count > 0;
        }

        /// <summary>
        /// The white balance filter's view model of the group, when the group has one.
        /// </summary>
        protected virtual bool IsDevelopViewModel(object dataContext)
        {
            return false;
        }

        protected virtual void SetIsShowPickerChecked(BaseFilterViewModel viewModel, bool isShowPickerChecked)
        {
        }

        /// <summary>
        /// The colour picker command (menu, shortcut) works on the group's white balance filter.
        /// </summary>
        protected void SubscribeToColorPickerCommands()
        {
            var colorPicker = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ToolsCommands.ColorPicker;
            colorPicker.ActionExecute = ShowColorPicker;
            colorPicker.FunctionCanExecute = () => GetDevelopViewModel() != null;
        }

        private void ShowColorPicker()
        {
            var viewModel = GetDevelopViewModel();
            if (viewModel == null)
            {
                return;
            }

            var model = viewModel.GetModel();
            model.AddToDocumentIfNeed();
            EventContainer.EventInstance.EventAggregator.GetEvent<PickerFilterChanged>().Publish(model.GetDTO());
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Picker);
            SetIsShowPickerChecked(viewModel, true);
        }

        private BaseFilterViewModel GetDevelopViewModel()
        {
            return Filters.Select(x => x.Data).Where(IsDevelopViewModel).OfType<BaseFilterViewModel>().FirstOrDefault();
        }

        private IEnumerable<BaseFilterViewModel> GetFilterViewModels()
        {
            return Filters.Select(x => x.Data).OfType<BaseFilterViewModel>();
        }
    }
}
