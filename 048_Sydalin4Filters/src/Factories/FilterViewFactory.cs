/*
 * Creates a new FilterView on every call from the filter type and its view model, and keeps no
 * reference to it.
 */
using Common.Infrastructure.Enums;
using Sydalin.Filters.Interfaces;
using Sydalin4.Filters.Interfaces;
using Sydalin4.Filters.ViewModels;
using Sydalin4.Filters.Views;

namespace Sydalin4.Filters.Factories
{
    public class FilterViewFactory : IFilterViewFactory
    {
        public IFilterView GetFilterView(FilterType filterType, FilterViewModel viewModel)
        {
            return new FilterView(filterType, viewModel);
        }
    }
}
