/*
 * Answers the same questions as the directory variant but checks existence against files, for
 * finding free file names; it is internal to this assembly.
 */
using System.IO;

namespace Common.Core.Helpers.OperationsHelper
{
    internal class FileCommands : IFileSystemCommands
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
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
