/*
 * Values follow declaration order from None at 0 to History at 10, so inserting a member shifts
 * later values.
 */
namespace Common.Infrastructure.Enums
{
    public enum FilterGroupType
    {
        None,        
        Canvas,
        Essentials,
        Creative,
        Portrait,
        Pro,
        Deprecated,
        Overlays,
        More,
        Layers,
        History
    }
}
