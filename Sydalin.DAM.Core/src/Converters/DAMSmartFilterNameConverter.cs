using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Converters
{
    /// <summary>
    /// Gives the shown names of the smart filters; no member of it is called yet.
    /// </summary>
    public class DAMSmartFilterNameConverter : ISmartFilterNameConverter
    {
    }
}
