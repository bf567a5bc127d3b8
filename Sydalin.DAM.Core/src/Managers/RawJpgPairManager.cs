using Sydalin.DAM.Core.Interfaces.Managers;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Pairs a RAW file with the JPEG shot beside it; no member of it is called yet.
    /// </summary>
    public class RawJpgPairManager : IRawJpgPairManager
    {
    }
}
