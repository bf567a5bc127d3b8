using PListNet.Nodes;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Reads the document information of type T from a document's root node.
    /// </summary>
    public interface IDocumentInfoFactory<T>
    {
        T CreateDocumentInfo(DictionaryNode rootNode);
    }
}
