using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Models.Preview
{
    /// <summary>
    /// The catalog's previews kept on disk beside it; no member of it is called yet.
    /// </summary>
    public class DAMPreviewDiskCacheManager : IPreviewDiskCacheManager
    {
    }
}
