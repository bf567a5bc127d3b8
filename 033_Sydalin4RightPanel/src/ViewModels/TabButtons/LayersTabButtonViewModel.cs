/*
 * Tab button for the layers tab; its checked state is copied into the tab's IsSelected flag.
 */
using Sydalin4.RightPanel.ViewModels.Tabs;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
	public class LayersTabButtonViewModel : TabButtonViewModel<LayersTabViewModel>
	{
		#region Constructors

		public LayersTabButtonViewModel(LayersTabViewModel tabViewModel) : base(tabViewModel)
		{
		}

		#endregion

		protected override void SetTabIsChecked(bool value)
		{
			TabViewModel.IsSelected = value;
		}
	}
}
