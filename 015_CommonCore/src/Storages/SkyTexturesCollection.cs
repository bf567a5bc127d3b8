/*
 * Lists every file in Profiles\SkyTextures under the application base directory. The folder is
 * read once, when the class is first used, so files added later are not picked up.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Common.Core.Storages
{
    /// <summary>
    /// Represents available sky textures
    /// </summary>
    public static class SkyTexturesCollection
    {
        static SkyTexturesCollection()
        {
            Init();
        }

        private static void Init()
        {
            var basePath = Path.Combine(
                System.AppDomain.CurrentDomain.BaseDirectory
                , @"Profiles\SkyTextures\"
                );

            var currentDirectory = new DirectoryInfo(basePath);
            _skyTextures=new List<string>();

            // A missing folder leaves the list empty instead of throwing.
            if (currentDirectory.Exists)
            {
                _skyTextures.AddRange(GetTexturesFromFolder(basePath));
            }
        }

        private static List<string> GetTexturesFromFolder(string directoryPath)
        {
            var result =new List<string>();
            // Returns full paths of top-level files only, with no filter by extension.
            var allFiles = Directory.GetFiles(directoryPath);
            foreach (var file in allFiles)
            {
                result.Add(file);
            }
            
            return result;
        }

        /// <summary>
        /// Gets available sky textures
        /// </summary>
        public static ReadOnlyCollection<string> GetSkyTextures() => _skyTextures.AsReadOnly();

        #region Private fields

        /// <summary>
        /// Set by the static constructor before any member runs, so GetSkyTextures never sees null.
        /// </summary>
        private static List<string> _skyTextures;

        #endregion
    }
}
