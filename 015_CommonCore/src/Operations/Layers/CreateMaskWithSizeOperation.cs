/*
 * Asks the manager to create a mask for an adjustment layer from a single float value. A null
 * manager makes the call a no-op.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class CreateMaskWithSizeOperation : ProcessingOperation
    {
        public uint AdjustmentLayerID { get; set; }
        public float Value { get; set; }

        /// <summary>
        /// Create Mask With Feather Value ..
        /// </summary>
        public CreateMaskWithSizeOperation(uint adjustmentLayerID, float value)
        {
            AdjustmentLayerID = adjustmentLayerID;
            Value = value;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.CreateMaskWithSize(AdjustmentLayerID, Value);
        }
    }
}
