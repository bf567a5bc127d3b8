namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// The engine-side identity of a filter.
    /// </summary>
    public interface IFilterMIPL
    {
        uint ID { get; }
    }
}
