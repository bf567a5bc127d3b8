/*
 * Observable item with no members; its type alone sets it apart.
 */
using Common.MVVM;

namespace Sydalin4.Filters.ViewModels
{
    public class FilterSeparatorViewModel : ObservableItem
	{
	}
}
