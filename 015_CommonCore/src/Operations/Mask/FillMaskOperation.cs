/*
 * Asks the manager to fill the mask of one layer by ID. A null manager does nothing.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    internal class FillMaskOperation : ProcessingOperation
    {
        #region Properties

        private uint LayerID { get; set; }

        #endregion

        public FillMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.FillMask(LayerID);
        }
    }
}
