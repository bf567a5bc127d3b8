/*
 * Pastes a mask onto one layer through PasteMask, returning true even when a null manager skips
 * the call.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    internal class PasteMaskOperation : ProcessingOperationWaitable<bool>
    {
        #region Properties

        private uint LayerID { get; set; }

        #endregion

        public PasteMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.PasteMask(LayerID);

            return true;
        }
    }
}
