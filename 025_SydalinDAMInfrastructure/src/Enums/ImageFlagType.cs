/*
 * Pick state of an image: unmarked, flagged or rejected.
 */
namespace Sydalin.DAM.Infrastructure.Enums
{
    public enum ImageFlagType
    {
        Unmarked = 0,

        Flagged = 1,

        Rejected = 2
    }
}
