using System.Collections.Generic;
using System.IO;

namespace Common.Infrastructure.Common.Document
{
    /// <summary>
    /// Writes the parts of a document (images, masks) to files.
    /// </summary>
    public static class SaveDocumentHelper
    {
        /// <summary>
        /// Creates the folder when needed and replaces the file.
        /// </summary>
        public static void WriteFile(string path, List<byte> data)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllBytes(path, data.ToArray());
        }
    }
}
