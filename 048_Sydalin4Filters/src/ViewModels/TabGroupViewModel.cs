using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.MVVM;

namespace Sydalin4.Filters.ViewModels
{
	/// <summary>
	/// Holds a group of tabs as ObservableItem entries for generic item templates.
	/// </summary>
	public class TabGroupViewModel : ObservableItem
	{
		public ObservableCollection<ObservableItem> Tabs { get; }

		public TabGroupViewModel(List<TabViewModel> tabs)
		{
			Tabs = new ObservableCollection<ObservableItem>(tabs);
		}
	}
}
