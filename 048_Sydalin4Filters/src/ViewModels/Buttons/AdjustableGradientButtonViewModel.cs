/*
 * Button that switches to the set-orientation view and publishes the current layer and filter DTO
 * so that the gradient orientation can be edited there.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Sydalin4.Filters.Models.Filters;

namespace Sydalin4.Filters.ViewModels.Buttons
{
	internal class AdjustableGradientButtonViewModel : PaintButtonViewModel
	{
		public AdjustableGradientButtonViewModel(FilterModel model)
			: base(model, "Set Orientation".Translate(), NavigationToViewEnum.SetOrientation)
		{
		}

		protected override void StartPaint()
		{
			// Both values are read when the button is pressed, so the view receives the layer that
			// is current at that moment.
			var parameters = new SetOrientationModeChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
			EventAggregator.GetEvent<SetOrientationModeChanged>().Publish(parameters);
		}
	}
}
