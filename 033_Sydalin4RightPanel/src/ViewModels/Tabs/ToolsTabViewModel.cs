/*
 * Filters tab for the Canvas group that also exposes a ToolsViewModel, created once per tab and
 * never replaced. All filter handling comes from FiltersTabViewModel with type Canvas, whose label
 * translates "Canvas".
 */
#region Usings

using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.UserControls.Controls.ViewModels;
using Sydalin.Core.Containers;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.ViewModels;
using Sydalin4.Filters.ViewModels;

#endregion

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
    public class ToolsTabViewModel : FiltersTabViewModel
    {
        public ToolsViewModel ToolsViewModel { get; }
		#region Constructors

		public ToolsTabViewModel(SydalinContainer container,
                                 IFiltersDTOFactory filtersDTOFactory,
                                 IFiltersFactory filtersFactory,
                                 IEffectsFactory effectsFactory)
               : base(container, filtersDTOFactory, filtersFactory, effectsFactory, FilterGroupType.Canvas)
        {
            ToolsViewModel = new ToolsViewModel();
		}
		#endregion
	}
}
