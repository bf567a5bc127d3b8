namespace Sydalin.DAM.Core.Interfaces.Managers
{
    /// <summary>
    /// The images of the open catalog as a whole.
    /// </summary>
    public interface IImagesManager
    {
        bool HasImages();

        /// <summary>
        /// Every image of the catalog, those in the trash too.
        /// </summary>
        int GetTotalImagesCount();
    }
}
