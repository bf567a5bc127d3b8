/*
 * Base for right-panel tabs that list the filters of one group. SetCurrentLayer refreshes the
 * layer name and raw flag, asks the DTO factory for the group's filters and rebuilds the views. It
 * then binds each filter model to the layer's stored DTO or to a fresh default, and raises
 * HighlightChanged. That event also fires after filter, effect, group and dodge-and-burn mask
 * updates, so listeners can read IsHighlighted again. VisibilityChanged is raised only through
 * ChangeVisibility, which subclasses can call.
 */
#region Using Directives

using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Sydalin.Core.Containers;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.Models;
using Sydalin.Filters.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Sydalin.Core.Documents;

#endregion

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
	public class FiltersTabViewModel : BaseFiltersGroupViewModel, ITabViewModel
    {
		protected readonly SydalinContainer _container;
        protected readonly IFiltersDTOFactory FiltersDTOFactory;
        private string _layerName;
		private bool _isRawLayer;

        #region Public Properties

        public event Action HighlightChanged;
        public event Action<bool> VisibilityChanged;
        public FilterGroupType Type { get; }
        public string TypeName { get; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// True when at least one filter is both changed and enabled; a filter that is changed but
        /// switched off leaves it false.
        /// </summary>
        public bool IsHighlighted => GetFiltersViewModels().Any(x => x.IsFilterChanged && x.IsFilterEnabled);

        public bool IsRawLayer
		{
			get => _isRawLayer;
			set
			{
				_isRawLayer = value;
				RaisePropertyChanged();
			}
		}

		private bool _isEdited = true;
		public bool IsEdited
		{
			get => _isEdited;
			set
			{
				_isEdited = value;
				RaisePropertyChanged();
			}
		}

		public string LayerName
		{
			get => _layerName;
			set
			{
				_layerName = value;
				RaisePropertyChanged();
			}
		}

		#endregion Public Properties

		public FiltersTabViewModel(SydalinContainer container,
			IFiltersDTOFactory filtersDTOFactory,
			IFiltersFactory filtersFactory,
			IEffectsFactory effectsFactory,
			FilterGroupType type)
			: base(container, filtersFactory, effectsFactory)
		{
			Type = type;
			TypeName = GetTypeName(type);
			_container = container;
            FiltersDTOFactory = filtersDTOFactory;
        }

		#region Protected Methods

		protected override void OnFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup,
			IFilterDTO scrollToFilter)
		{
			base.OnFiltersGroupChanged(idLayer, filtersGroup, scrollToFilter);
			HighlightChanged?.Invoke();
		}

        protected virtual void ChangeVisibility(bool isVisible)
        {
            VisibilityChanged?.Invoke(isVisible);
        }

		protected override void OnFilterUpdated(IFilterDTO filter)
		{
			base.OnFilterUpdated(filter);
			HighlightChanged?.Invoke();
		}

		protected override void OnEffectUpdated(uint idLayer, uint idFilter, IEffectDTO effect)
		{
			base.OnEffectUpdated(idLayer, idFilter, effect);
			HighlightChanged?.Invoke();
		}

		protected override bool UpdateDodgeBurnFilterMask(uint idFilter)
		{
			var result = base.UpdateDodgeBurnFilterMask(idFilter);
			if(result)
			{
				// Raised only when the base reports that a mask was updated.
				HighlightChanged?.Invoke();
			}

			return result;
		}

		protected override List<IFilterView> GetDefaultFiltersViews()
		{
			// Returns an empty list, so the tab has no default views of its own; its views are
			// built for each layer.
			return new List<IFilterView>();
		}

		#endregion

		#region Public Methods

		public virtual void SetCurrentLayer(ILayer currentLayer)
		{
			UpdateLayerInfo(currentLayer);
			// The steps run in this order because the views must be rebuilt for this group and
			// layer before InitFilters binds DTOs to them. currentLayer must not be null here,
			// unlike in UpdateLayerInfo.
			var filters = FiltersDTOFactory.CreateFilters(Type, currentLayer);
			ReinitFilters(filters, currentLayer);
            InitFilters(currentLayer.FiltersGroup, currentLayer);
			HighlightChanged?.Invoke();
		}

		public void UpdateLayerInfo(ILayer currentLayer)
		{
			LayerName = currentLayer?.Name ?? string.Empty;
			IsRawLayer = currentLayer?.IsRaw ?? false;
		}

		protected override void InitFilters(IFiltersGroupDTO filtersGroup, ILayer currentLayer)
		{
			var document = _container.CurrentImageDocument;
			foreach(var filterViewModel in GetFiltersViewModels())
			{
				var filter = filterViewModel.GetModel();
				// The layer's stored DTO of this filter type wins; if the group is null or lacks
				// that type, a new default DTO is made instead.
				IFilterDTO resultFilterDTO = filtersGroup?.FindFilter(filter.FilterType) ?? GetDefaultDTO(filter);
				// Order for each filter: document, DTO, enable check against the document, then
				// the view model refresh.
				filter.SetDocument(document);
				filter.SetDTO(resultFilterDTO);
				filter.CheckFilterEnable(document);
				filterViewModel.UpdateFilter();
			}
		}

        protected override void SelectDefaultFilter()
        {
            // Selects no filter when the list is built.
            return;
        }

        private IEnumerable<BaseFilterViewModel> GetFiltersViewModels() => Filters.Select(x => x.Data).OfType<BaseFilterViewModel>();

		protected override IEnumerable<IFilterView> GenerateFilterViews(IEnumerable<IFilterDTO> filters, ILayer currentLayer = null) => CreateFilterViews(filters, currentLayer);

		private IFilterDTO GetDefaultDTO(FilterModel filter)
        {
            // Only the filter type of the old DTO is kept. The new DTO is made for the current
            // document's layer, which is null when no document is open.
            var oldDTO = filter.GetDTO();
            var currentLayer = _container?.CurrentImageDocument?.CurrentLayer;
            return FiltersDTOFactory.CreateFilter(currentLayer, oldDTO.FilterType);
        }

        /// <summary>
        /// Most groups map to a fixed key before translation, and Pro becomes "Professional". None
        /// gives an empty string without translation. Any other group translates its enum name, so
        /// Overlays goes through Translate as "Overlays".
        /// </summary>
        private string GetTypeName(FilterGroupType type)
		{
			var result = string.Empty;
			switch(type)
			{
				case FilterGroupType.None:
					return string.Empty;
				case FilterGroupType.Canvas:
					result = "Canvas";
					break;
				case FilterGroupType.Essentials:
					result = "Essentials";
					break;
				case FilterGroupType.Creative:
					result = "Creative";
					break;
				case FilterGroupType.Portrait:
					result = "Portrait";
					break;
				case FilterGroupType.Pro:
					result = "Professional";
					break;
				case FilterGroupType.Deprecated:
					result = "Deprecated";
					break;
				default:
					return type.ToString().Translate();
			}

			return result.Translate();
		}

		#endregion
	}
}
