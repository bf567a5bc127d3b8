namespace Sydalin.DAM.Gallery.MenuItems
{
    /// <summary>
    /// The filter menu of a gallery that filters by one setting at a time; no member of it is
    /// called yet.
    /// </summary>
    public class SingleFilterMenuItemsCreator : FilterMenuItemsCreator
    {
    }
}
