/*
 * Holds a layer ID and, when the manager is a ProcessingCloneAndStamp, asks it to create the
 * clone-and-stamp controller for that layer. It returns true whether or not the call was made.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CreateCloneAndStampControllerOperation : CloneAndStampOperationBase<bool>
    {
        private uint LayerID { get; set; }

        public CreateCloneAndStampControllerOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.CreateMiplCloneAndStampController(LayerID);
            }

            return true;
        }
    }
}
