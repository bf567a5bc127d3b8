using System.Collections.Generic;
using System.IO;

namespace Common.Infrastructure.Common.Document
{
    /// <summary>
    /// Reads the parts of a document (images, masks) from files.
    /// </summary>
    public static class LoadDocumentHelper
    {
        /// <summary>
        /// A missing file gives null.
        /// </summary>
        public static List<byte> ReadFile(string path)
        {
            return File.Exists(path) ? new List<byte>(File.ReadAllBytes(path)) : null;
        }
    }
}
