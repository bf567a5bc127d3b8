/*
 * Filters-tab button for the deprecated-filters tab. It passes the tab's highlight changes to
 * SetHighlight and mirrors the tab's visibility events in a bindable IsVisible, so IsVisible
 * follows whether the tab holds any filters.
 */
using Sydalin4.RightPanel.ViewModels.Tabs;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
	public class ModifiedTabButtonViewModel : FiltersTabButtonViewModel
	{
		private bool _isVisible;

		public bool IsVisible
		{
			get => _isVisible;
			set
			{
				_isVisible = value;
				RaisePropertyChanged();
			}
		}

		public ModifiedTabButtonViewModel(ModifiedFiltersTabViewModel tabViewModel) : base(tabViewModel)
		{
			tabViewModel.HighlightChanged += SetHighlight;
		    tabViewModel.VisibilityChanged += TabViewModelOnVisibilityChanged;
        }

	    private void TabViewModelOnVisibilityChanged(bool isVisible)
	    {
	        IsVisible = isVisible;
	    }
	}
}
