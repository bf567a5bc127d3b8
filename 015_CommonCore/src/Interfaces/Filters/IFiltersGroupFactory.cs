namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Creates the empty filters group of a new layer.
    /// </summary>
    public interface IFiltersGroupFactory
    {
        IFiltersGroupDTO CreateFiltersGroupDTO();

        IFiltersGroupDTO CreateFiltersGroupDTO(uint id);
    }
}
