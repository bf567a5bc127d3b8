namespace Sydalin.DAM.Core.Models.Import
{
    /// <summary>
    /// Opens images outside the catalog's folders for a quick edit; no member of it is called yet.
    /// </summary>
    public class ImportForQuickEditsManager
    {
    }
}
