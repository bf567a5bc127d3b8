using System;
using System.IO;
using Common.Core.Interfaces.Filters;
using PListNet;
using PListNet.Nodes;

namespace Sydalin.Core.Providers
{
    /// <summary>
    /// The filter catalogue that ships beside the program (FiltersInfo.plist). Without the file
    /// the catalogue is empty, and the program offers no filter.
    /// </summary>
    public class FiltersInfoProvider : IFiltersInfoProvider
    {
        private const string FiltersInfoFileName = "FiltersInfo.plist";

        public byte[] GetFiltersInfo()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FiltersInfoFileName);
            if (File.Exists(path))
            {
                return File.ReadAllBytes(path);
            }

            using (var stream = new MemoryStream())
            {
                PList.Save(new DictionaryNode(), stream, PListFormat.Xml);
                return stream.ToArray();
            }
        }
    }
}
