namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Gives the filter catalogue plist.
    /// </summary>
    public interface IFiltersInfoProvider
    {
        byte[] GetFiltersInfo();
    }
}
