namespace Common.Core.Helpers.OperationsHelper
{
    /// <summary>
    /// The file system calls NamingHelper needs, for files or for folders.
    /// </summary>
    public interface IFileSystemCommands
    {
        bool Exists(string path);

        bool HasExtension(string path);

        string GetExtension(string path);
    }
}
