using Sydalin.DAM.Gallery.Interfaces;

namespace Sydalin.DAM.Gallery.MenuItems.GalleryHeader.Filtering
{
    /// <summary>
    /// The gallery header's filter menu items, one setting at a time; no member of it is called
    /// yet.
    /// </summary>
    public class SingleFilterSettingsMenuItemsCollection : IFilterMenuItemsCollection
    {
    }
}
