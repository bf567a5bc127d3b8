using Sydalin.Filters.Interfaces;

namespace Sydalin4.Filters.Factories
{
    /// <summary>
    /// Makes the filter models of this edition for the right panel's tabs; no member of it is
    /// called yet.
    /// </summary>
    public class FiltersFactory : IFiltersFactory
    {
    }
}
