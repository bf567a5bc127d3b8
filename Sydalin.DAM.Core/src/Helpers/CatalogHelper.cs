namespace Sydalin.DAM.Core.Helpers
{
    /// <summary>
    /// Helps with catalog files; no member of it is called yet.
    /// </summary>
    public class CatalogHelper
    {
    }
}
