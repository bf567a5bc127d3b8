using Common.Infrastructure.Enums;

namespace Sydalin.Filters.Interfaces
{
    /// <summary>
    /// A filter's panel view: the filter it shows and its view model.
    /// </summary>
    public interface IFilterView
    {
        FilterType FilterType { get; }

        object Data { get; }
    }
}
