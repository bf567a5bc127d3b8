using Common.Infrastructure.Enums;
using Sydalin.Filters.Interfaces;
using Sydalin4.Filters.ViewModels;

namespace Sydalin4.Filters.Interfaces
{
    /// <summary>
    /// Makes the panel view of a filter for its view model.
    /// </summary>
    public interface IFilterViewFactory
    {
        IFilterView GetFilterView(FilterType filterType, FilterViewModel viewModel);
    }
}
