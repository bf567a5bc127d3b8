/*
 * Tab button for the history-steps tab; checking or unchecking it sets the tab's IsSelected to the
 * same value.
 */
using Sydalin4.RightPanel.ViewModels.Tabs;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
	public class HistoryTabButtonViewModel : TabButtonViewModel<HistoryStepsTabViewModel>
	{
		#region Constructors

		public HistoryTabButtonViewModel(HistoryStepsTabViewModel tabViewModel) : base(tabViewModel)
		{
		}

		#endregion

		protected override void SetTabIsChecked(bool value)
		{
			TabViewModel.IsSelected = value;
		}
	}
}
