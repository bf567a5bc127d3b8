namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// The identifiers a filter group (preset) is saved under.
    /// </summary>
    public interface IFiltersGroupMIPL
    {
        string GroupIdentifier { get; }

        string Uuid { get; }
    }
}
