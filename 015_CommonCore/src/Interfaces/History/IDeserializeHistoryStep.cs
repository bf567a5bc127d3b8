using System.Threading;
using System.Threading.Tasks;
using PListNet.Nodes;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Applies a saved history step, read from its file or given as a node, to a document.
    /// </summary>
    public interface IDeserializeHistoryStep
    {
        Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager,
            ILayersManager layersManager, string pathToStep, CancellationToken cancellationToken, bool canSetDocumentLoading = true)
            where T : IImageDocument;

        Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, IRenderManager renderManager,
            ILayersManager layersManager, DictionaryNode rootNode, CancellationToken cancellationToken, bool canSetDocumentLoading = true)
            where T : IImageDocument;
    }
}
