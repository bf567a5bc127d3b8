/*
 * Inverts the mask of one layer through InvertMask. A null manager makes this a no-op.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    internal class InvertMaskOperation : ProcessingOperation
    {
        #region Properties

        private uint LayerID { get; set; }

        #endregion

        public InvertMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.InvertMask(LayerID);
        }
    }
}
