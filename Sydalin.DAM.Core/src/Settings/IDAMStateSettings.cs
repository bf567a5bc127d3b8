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
    }
}
