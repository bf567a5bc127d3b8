/*
 * Asks the manager to remove every layer above the given layer ID. A null manager does nothing.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class RemoveAllAboveLayerOperation : ProcessingOperation
    {
        #region Properties

        public uint LayerID { get; set; }

        #endregion

        public RemoveAllAboveLayerOperation(uint id)
        {
            LayerID = id;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.RemoveAllAboveLayer(LayerID);
        }
    }
}
