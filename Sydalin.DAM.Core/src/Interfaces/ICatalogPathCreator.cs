using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Decides the file path of the catalog to open at start.
    /// </summary>
    public interface ICatalogPathCreator
    {
        /// <summary>
        /// The catalog file path, made the paths provider's current catalog and the settings' last
        /// one; its folder exists afterwards.
        /// </summary>
        Task<string> CreateCatalogPathAsync();
    }
}
