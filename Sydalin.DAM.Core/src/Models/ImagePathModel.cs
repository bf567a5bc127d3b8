namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// Where an image of the catalog is on disk.
    /// </summary>
    public class ImagePathModel
    {
        public ImagePathModel(string pathToFile)
        {
            PathToFile = pathToFile;
        }

        /// <summary>
        /// The image file's path in Windows form.
        /// </summary>
        public string PathToFile { get; }
    }
}
