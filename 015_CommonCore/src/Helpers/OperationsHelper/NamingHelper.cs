/*
 * Finds an unused numbered variant of a path, such as a (2).txt, by asking an IFileSystemCommands
 * whether candidates exist. It also cleans preset names of characters that paths cannot hold. The
 * commands object decides whether files or directories are checked.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Common.Core.Helpers.OperationsHelper
{
    public class NamingHelper
    {
        private static readonly string NumberFormattingPattern = " ({0})";
        private readonly IFileSystemCommands _fileSystemCommands;

        public NamingHelper(IFileSystemCommands fileSystemCommands)
        {
            _fileSystemCommands = fileSystemCommands;
        }

        public string NextAvailablePath(string path)
        {
            string resultPath;
            if (!_fileSystemCommands.Exists(path))
            {
                resultPath = path;
            }
            else
            {
                // Braces in the path are doubled, so string.Format keeps them as text.
                var escapedPath = path.Replace("{", "{{").Replace("}", "}}");
                if (_fileSystemCommands.HasExtension(path))
                {
                    // The counter goes before the last occurrence of the extension, e.g.
                    // C:\P\a.txt becomes the pattern C:\P\a ({0}).txt.
                    var extensionIndex = escapedPath.LastIndexOf(_fileSystemCommands.GetExtension(path));
                    resultPath = GetNextFilename(escapedPath.Insert(extensionIndex, NumberFormattingPattern));
                }
                else
                {
                    resultPath = GetNextFilename(escapedPath + NumberFormattingPattern);
                }
            }
            return resultPath;
        }

        private string GetNextFilename(string pattern)
        {
            string tmp = string.Format(pattern, 1);
            string resultPath;
            if (!_fileSystemCommands.Exists(tmp))
            {
                resultPath = tmp;
            }
            else
            {
                // Doubles max until a number is free, then binary-searches with min taken and max
                // free until they are adjacent. Example: with (1) to (3) taken, max goes 2 then 4,
                // pivot 3 is taken, so (4) is returned. With gaps in the numbering, the result may
                // not be the lowest free number.
                int min = 1;
                int max = 2;

                while (_fileSystemCommands.Exists(string.Format(pattern, max)))
                {
                    min = max;
                    max *= 2;
                }

                while (max != min + 1)
                {
                    int pivot = (max + min) / 2;
                    if (_fileSystemCommands.Exists(string.Format(pattern, pivot)))
                    {
                        min = pivot;
                    }
                    else
                    {
                        max = pivot;
                    }
                }
                resultPath = string.Format(pattern, max);
            }
            return resultPath;
        }

        /// <summary>
        /// Replaces each character that is invalid in paths or file names, plus ? and :, with an
        /// underscore, e.g. a:b? becomes a_b_.
        /// </summary>
        public static string ReplaceIllegalChartersInPresetName(string presetName)
        {
            string invalidChars = "?:" + new string(Path.GetInvalidPathChars()) + new string(Path.GetInvalidFileNameChars());
            var r = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
            presetName = r.Replace(presetName, "_");
            return presetName;
        }
    }
}
