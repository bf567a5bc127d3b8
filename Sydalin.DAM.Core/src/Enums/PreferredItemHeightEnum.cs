namespace Sydalin.DAM.Core.Enums
{
    /// <summary>
    /// The height of the gallery's thumbnails, smallest first, so GetNext zooms in and GetPrevious
    /// zooms out.
    /// </summary>
    public enum PreferredItemHeightEnum
    {
        Small,
        Medium,
        Large,
        Largest
    }
}
