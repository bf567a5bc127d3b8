using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;

namespace Sydalin4.Filters.ViewModels
{
	/// <summary>
	/// Tab group used for the HSL panel; the panel commands of its hue, saturation and luminance
	/// parts show the tab of that name.
	/// </summary>
	public class HSLTabGroupViewModel : TabGroupViewModel
	{
		public HSLTabGroupViewModel(List<TabViewModel> tabs) : base(tabs)
		{
			var panels = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
			panels.HSLSetHueVisible.ActionExecute = () => ShowTab("Hue");
			panels.HSLSetSaturationVisible.ActionExecute = () => ShowTab("Saturation");
			panels.HSLSetLuminanceVisible.ActionExecute = () => ShowTab("Luminance");
		}

		private void ShowTab(string caption)
		{
			SelectedTab = Tabs.OfType<TabViewModel>().FirstOrDefault(x => x.Caption == caption.Translate()) ?? SelectedTab;
		}
	}
}
