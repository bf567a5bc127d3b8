/*
 * Holds two waitable mask operations for one layer: RemoveMaskOperation calls RemoveMask and
 * ClearMaskOperation calls ClearMask. They are separate manager calls. Each returns true
 * regardless of outcome, and each does nothing with a null manager.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class RemoveMaskOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties

        private uint LayerID { get; set; }

        #endregion

        public RemoveMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.RemoveMask(LayerID);

            return true;
        }
    }

    public class ClearMaskOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties

        private uint LayerID { get; set; }

        #endregion

        public ClearMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.ClearMask(LayerID);

            return true;
        }
    }
}
