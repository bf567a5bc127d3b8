namespace Sydalin.DAM.Gallery.Interfaces
{
    /// <summary>
    /// The items of the gallery header's filter menu (which images the gallery shows); no member
    /// of it is called yet.
    /// </summary>
    public interface IFilterMenuItemsCollection
    {
    }
}
