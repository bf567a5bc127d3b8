namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Copies, pastes and syncs adjustments between catalog images; no member of it is called yet.
    /// </summary>
    public class AdjustmentManager
    {
    }
}
