namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Gives the shown names of the smart filters; no member of it is called yet.
    /// </summary>
    public interface ISmartFilterNameConverter
    {
    }
}
