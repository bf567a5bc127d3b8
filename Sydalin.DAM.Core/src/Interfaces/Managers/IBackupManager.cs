namespace Sydalin.DAM.Core.Interfaces.Managers
{
    /// <summary>
    /// Backs the catalog up; no member of it is called yet.
    /// </summary>
    public interface IBackupManager
    {
    }
}
