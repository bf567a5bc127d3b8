using System.Collections.Generic;

namespace Sydalin4.Filters.ViewModels
{
	/// <summary>
	/// Tab group used for the HSL panel; it behaves the same as its base.
	/// </summary>
	public class HSLTabGroupViewModel : TabGroupViewModel
	{
		public HSLTabGroupViewModel(List<TabViewModel> tabs) : base(tabs)
		{
		}
	}
}
