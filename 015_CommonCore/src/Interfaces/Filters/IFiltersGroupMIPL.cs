namespace Common.Core.Interfaces.Filters
{
    public interface IFiltersGroupMIPL
    {
    }
}
