/*
 * Removes a layer by ID. As a waitable operation it returns true, including when a null manager
 * skips the removal.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
   public class RemoveLayerOperation : ProcessingOperationWaitable<bool>
   {
        #region Properties

        public uint LayerID { get; set; }

        #endregion

        public RemoveLayerOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.RemoveLayer(LayerID);

            return true;
        }
    }
}
