namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// Where the catalog side was left at the end of the last session.
    /// </summary>
    public interface IDAMStateSettings
    {
        /// <summary>
        /// The folder path of the node selected last; null when All Photos or no folder was.
        /// </summary>
        string SelectedFolderPath { get; set; }

        /// <summary>
        /// The file path of the image selected last; null until an image has been selected.
        /// </summary>
        string SelectedImagePath { get; set; }
    }
}
