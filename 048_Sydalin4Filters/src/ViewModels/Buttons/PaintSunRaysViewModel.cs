/*
 * Button that enters the sun-rays view and publishes the current layer and filter DTO so that the
 * sun center can be placed.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Sydalin4.Filters.Models.Filters;

namespace Sydalin4.Filters.ViewModels.Buttons
{
	public class PaintSunRaysViewModel : PaintButtonViewModel
	{
		public PaintSunRaysViewModel(FilterModel filterModel)
			: base(filterModel, "Place Sun Center".Translate(), NavigationToViewEnum.SunRays)
		{
		}

		protected override void StartPaint()
		{
			// The parameters are built at the time of the click from the filter's current state.
			var parameters = new SunLightRaysFilterChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
			EventAggregator.GetEvent<SunLightRaysFilterChanged>().Publish(parameters);
		}
	}
}
