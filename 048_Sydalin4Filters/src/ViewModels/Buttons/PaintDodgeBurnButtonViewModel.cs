/*
 * Button that enters the dodge-and-burn paint view and publishes the current layer and filter DTO
 * so that painting applies to this filter.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Sydalin4.Filters.Models.Filters;

namespace Sydalin4.Filters.ViewModels.Buttons
{
	internal class PaintDodgeBurnButtonViewModel : PaintButtonViewModel
	{
		public PaintDodgeBurnButtonViewModel(FilterModel filterModel)
			: base(filterModel, "Start Painting".Translate(), NavigationToViewEnum.DodgeBurn)
		{
		}

		protected override void StartPaint()
		{
			// The parameters are captured after the base class has added the filter to the
			// document.
			var parameters = new DodgeBurnLayerFilterChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
			EventAggregator.GetEvent<DodgeBurnLayerFilterChanged>().Publish(parameters);
		}
	}
}
