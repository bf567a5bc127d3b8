/*
 * Holds a fixed set of tabs and the selected one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.MVVM;

namespace Sydalin4.Filters.ViewModels
{
	public class TabGroupViewModel : ObservableItem
	{
		private ObservableItem _selectedTab;

		public ObservableCollection<ObservableItem> Tabs { get; }

		/// <summary>
		/// The tab shown; the first one to begin with.
		/// </summary>
		public ObservableItem SelectedTab
		{
			get => _selectedTab;
			set
			{
				_selectedTab = value;
				// Raises on every set, even for the same tab or null.
				RaisePropertyChanged();
			}
		}

		public TabGroupViewModel(List<TabViewModel> tabs)
		{
			Tabs = new ObservableCollection<ObservableItem>(tabs);
			// Set through the field; an empty list leaves no tab selected.
			_selectedTab = tabs.Count > 0 ? tabs[0] : null;
		}
	}
}
