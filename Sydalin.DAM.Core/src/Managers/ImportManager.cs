namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Imports images into the catalog's folders; no member of it is called yet.
    /// </summary>
    public class ImportManager
    {
    }
}
