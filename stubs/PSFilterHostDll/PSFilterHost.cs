// Stand-in for PSFilterHostDll's PSFilterHost: enumerates the Photoshop filters (.8bf files) in a
// folder. The filter resources are not read: a filter's title is its file name and its category
// the name of the folder it sits in, as filter vendors install them.
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace PSFilterHostDll
{
    public static class PSFilterHost
    {
        private const string FilterFilePattern = "*.8bf";

        public static IEnumerable<PluginData> EnumerateFilters(string directory, bool searchSubdirectories)
        {
            return EnumerateFilters(directory, searchSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public static IEnumerable<PluginData> EnumerateFilters(string directory, SearchOption searchOption)
        {
            foreach (var fileName in Directory.EnumerateFiles(directory, FilterFilePattern, searchOption))
            {
                var title = Path.GetFileNameWithoutExtension(fileName);
                var category = Path.GetFileName(Path.GetDirectoryName(fileName));
                yield return new PluginData(fileName, title, category);
            }
        }

        /// <summary>
        /// The filter itself cannot be run here: the image comes back as it went in.
        /// </summary>
        public static BitmapSource RunFilter(BitmapSource source, PluginData plugin)
        {
            return source;
        }
    }
}
