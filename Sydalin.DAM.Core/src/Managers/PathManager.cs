using Sydalin.DAM.Core.Interfaces.Managers;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The catalog's paths on disk; no member of it is called yet.
    /// </summary>
    public class PathManager : IPathManager
    {
    }
}
