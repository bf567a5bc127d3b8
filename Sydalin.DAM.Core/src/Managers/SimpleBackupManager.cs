using Sydalin.DAM.Core.Interfaces.Managers;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The catalog's backup; no member of it is called yet.
    /// </summary>
    public class SimpleBackupManager : IBackupManager
    {
    }
}
