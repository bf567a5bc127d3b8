namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The paths the catalog side leaves out; no member of it is called yet.
    /// </summary>
    public interface IIgnorePathsProvider
    {
    }
}
