namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Moves, renames and deletes the catalog's files and folders on disk; no member of it is called yet.
    /// </summary>
    public class FileSystemManager
    {
    }
}
