/*
 * Button that switches the editor into the place-center view and, when turned on, publishes the
 * current layer and filter data so that view can place the subject. Pressing it again returns to
 * no view, as handled by PaintButtonViewModel.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Sydalin4.Filters.Models.Filters;
using Sydalin4.Filters.ViewModels.Buttons;
using System;

namespace Sydalin4.Filters.Models.Effects
{
	public class PlaceCenterViewModel : PaintButtonViewModel
	{
		public PlaceCenterViewModel(FilterModel model, Action<ILayout> layoutChanged)
			: base(model, "Choose Subject".Translate(), NavigationToViewEnum.PlaceCenter)
		{
		}

		protected override void StartPaint()
		{
			// The current layer and a snapshot of the filter are read at press time, so the view
			// works on the layer that was active then.
			var parameters = new PlaceCenterModeChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
			EventAggregator.GetEvent<PlaceCenterModeChanged>().Publish(parameters);
		}
	}
}
