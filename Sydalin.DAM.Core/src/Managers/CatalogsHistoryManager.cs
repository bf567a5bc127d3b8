namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The catalogs opened before; no member of it is called yet.
    /// </summary>
    public class CatalogsHistoryManager
    {
    }
}
