namespace Sydalin.DAM.Core.Interfaces.Managers
{
    /// <summary>
    /// The catalog's paths on disk; no member of it is called yet.
    /// </summary>
    public interface IPathManager
    {
    }
}
