/*
 * Answers existence and extension questions for directory paths, so NamingHelper can search for
 * free directory names; the extension checks only inspect the path text.
 */
using System.IO;

namespace Common.Core.Helpers.OperationsHelper
{
    public class DirectoryCommands : IFileSystemCommands
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public bool HasExtension(string path)
        {
            return Path.HasExtension(path);
        }

        public string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }
    }
}
