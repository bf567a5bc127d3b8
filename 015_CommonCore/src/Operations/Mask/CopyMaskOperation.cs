/*
 * Copies the mask of one layer through CopyMask, returning true even when a null manager skips the
 * call.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    internal class CopyMaskOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties

        private uint LayerID { get; set; }

        #endregion

        public CopyMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.CopyMask(LayerID);

            return true;
        }
    }
}
