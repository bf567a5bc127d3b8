namespace Sydalin.DAM.Core.Interfaces.Managers
{
    /// <summary>
    /// Pairs a RAW file with the JPEG shot beside it; no member of it is called yet.
    /// </summary>
    public interface IRawJpgPairManager
    {
    }
}
