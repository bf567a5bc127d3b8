namespace Sydalin.DAM.Core
{
    /// <summary>
    /// Registered for the catalog side's views; no member of it is called yet.
    /// </summary>
    public class DAMController
    {
    }
}
