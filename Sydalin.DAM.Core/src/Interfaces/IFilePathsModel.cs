namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The black list of image files: a file that was being opened when the program stopped is
    /// not opened again.
    /// </summary>
    public interface IFilePathsModel
    {
        /// <summary>
        /// True for a file on the list of the earlier sessions.
        /// </summary>
        bool Contains(string filePath);

        /// <summary>
        /// The file is being opened now.
        /// </summary>
        void AddFilePath(string filePath);

        /// <summary>
        /// The file was opened, or failed to open without stopping the program.
        /// </summary>
        void RemoveFilePath(string filePath);

        /// <summary>
        /// Writes the list with the files being opened now, as the program stops.
        /// </summary>
        void SaveHash();
    }
}
