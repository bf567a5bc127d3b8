namespace Sydalin.Filters.Interfaces
{
    /// <summary>
    /// Makes the filter models the right panel's tabs show; no member of it is called yet.
    /// </summary>
    public interface IFiltersFactory
    {
    }
}
