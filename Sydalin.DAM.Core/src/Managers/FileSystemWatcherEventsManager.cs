namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Follows the changes on disk in the catalog's folders; no member of it is called yet.
    /// </summary>
    public class FileSystemWatcherEventsManager
    {
    }
}
