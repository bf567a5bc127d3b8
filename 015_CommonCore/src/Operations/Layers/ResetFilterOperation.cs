/*
 * Asks the manager to reset the parameters of one filter to their defaults by ID. A null manager
 * does nothing.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
   public class ResetFilterOperation : ProcessingOperation
   {
        #region Properties

        public uint FilterID { get; set; }

        #endregion

        public ResetFilterOperation(uint filterID)
        {
            FilterID = filterID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ResetFilterParameters(FilterID);
        }
    }
}
