/*
 * Marks a file as the RAW or JPG side of a pair, or as not bound to one.
 */
namespace Sydalin.DAM.Infrastructure.Enums
{
    public enum RawJpgType
    {
        NotBound = 0,
        Raw = 1,
        Jpg = 2
    }
}
