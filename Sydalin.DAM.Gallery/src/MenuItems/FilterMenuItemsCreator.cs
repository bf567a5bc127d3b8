namespace Sydalin.DAM.Gallery.MenuItems
{
    /// <summary>
    /// Builds the items of the gallery header's filter menu; no member of it is called yet.
    /// </summary>
    public abstract class FilterMenuItemsCreator
    {
    }
}
