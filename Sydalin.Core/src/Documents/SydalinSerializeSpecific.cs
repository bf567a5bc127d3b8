using System.Collections.Generic;
using Common.Core.Interfaces;
using PListNet.Nodes;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// Records the document's original image in a saved document, under the key the cache keeps
    /// it by (its file path); with the image saved, the cached copy goes into the package.
    /// </summary>
    public class SydalinSerializeSpecific : ISerializeSpecific
    {
        private readonly SydalinImageDocument _document;

        public SydalinSerializeSpecific(SydalinImageDocument document)
        {
            _document = document;
        }

        public List<string> CachedFilesNames { get; } = new List<string>();

        public void AdditionData(DictionaryNode rootNode, bool saveOriginalImage)
        {
            CachedFilesNames.Clear();
            rootNode.Add("MPOriginalImagePath", new StringNode(_document.ImagePath));
            if (saveOriginalImage)
            {
                CachedFilesNames.Add(_document.CacheManager.AddInitialImageFileToCache(_document.ImagePath));
            }
        }
    }
}
