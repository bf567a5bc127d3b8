using System.Collections.Generic;
using PListNet.Nodes;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The parts of saving a document that depend on the kind of document.
    /// </summary>
    public interface ISerializeSpecific
    {
        /// <summary>
        /// The cache files written while adding the extra data.
        /// </summary>
        List<string> CachedFilesNames { get; }

        void AdditionData(DictionaryNode rootNode, bool saveOriginalImage);
    }
}
