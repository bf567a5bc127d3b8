/*
 * One tab: a translated caption, a colour string kept as given, and its items copied into a new
 * collection. HSLTabGroupViewModel finds tabs by this translated caption.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Sydalin4.Filters.ViewModels
{
	public class TabViewModel : ObservableItem
	{
		public string Caption { get; }
		public string Color { get; }
		public ObservableCollection<ObservableItem> Items { get; }

		public TabViewModel(string caption, string color, IEnumerable<ObservableItem> items)
		{
			Caption = caption.Translate();
			Color = color;
			Items = new ObservableCollection<ObservableItem>(items);
		}
	}
}
