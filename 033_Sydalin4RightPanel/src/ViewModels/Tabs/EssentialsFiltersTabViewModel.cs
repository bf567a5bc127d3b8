/*
 * Essentials filter tab that adds colour-picker handling to the shared filters tab. It subscribes
 * to colour-picker commands when it is built, treats the colour-temperature filter as the develop
 * view model only while the tab is selected, and sets the picker toggle on the first
 * ColorPickerViewModel among a filter's items.
 */
#region Usings

using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Sydalin.Core.Containers;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.ViewModels;
using Sydalin4.Filters.ViewModels;
using System.Linq;

#endregion

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
	public class EssentialsFiltersTabViewModel : FiltersTabViewModel
	{
		#region Constructors

		public EssentialsFiltersTabViewModel(
			SydalinContainer container,
			IFiltersDTOFactory filtersDTOFactory,
			IFiltersFactory filtersFactory,
			IEffectsFactory effectsFactory)
			: base(container, filtersDTOFactory, filtersFactory, effectsFactory, FilterGroupType.Essentials)
		{
			SubscribeToColorPickerCommands();
		}

		#endregion

		#region Overrides

		protected override bool IsDevelopViewModel(object dataContext)
		{
			if(IsSelected)
			{
				// A data context that is not a filter view model gives false, as does an
				// unselected tab.
				return (dataContext as BaseFilterViewModel)?.GetModel().FilterType == FilterType.ColorTemperature;
			}

			return false;
		}

		protected override void SetIsShowPickerChecked(BaseFilterViewModel vm, bool isShowPickerChecked)
		{
			if(vm is FilterViewModel filterViewModel)
			{
				var colorPickerViewModel =
					filterViewModel.Items.OfType<ColorPickerViewModel>().FirstOrDefault();
				// Filters without a colour picker are left unchanged.
				if(colorPickerViewModel != null)
				{
					colorPickerViewModel.IsShowPickerChecked = isShowPickerChecked;
				}
			}
		}

		#endregion
	}
}
