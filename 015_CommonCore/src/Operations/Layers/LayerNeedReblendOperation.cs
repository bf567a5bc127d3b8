/*
 * Marks one layer as needing reblend through SetLayerNeedReblend. A null manager makes this a
 * no-op.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class LayerNeedReblendOperation : ProcessingOperation
    {
        private readonly uint _layerID;

        public LayerNeedReblendOperation(uint layerID)
        {
            _layerID = layerID;
        }

        /// <summary>
        /// Установка потребности в пересчете
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetLayerNeedReblend(_layerID);
        }
    }
}
