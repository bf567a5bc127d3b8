/*
 * Replaces the optional data of one effect parameter, identified by layer ID, effect ID and
 * parameter name. Unlike AddEffectOperation, it does not compare against a default or filter by
 * data type.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetOptionalDataParameterOperation : ProcessingOperation
    {
        #region Properties

        public uint AdjustmentLayerID { get; set; }

        public uint EffectID { get; set; }

        public string ParameterName { get; set; }

        /// <summary>
        /// The data is held as a plain object and forwarded as is. Any type checks are left to
        /// SetParameterOptionalData.
        /// </summary>
        public object NewOptionalData { get; set; }

        #endregion

        public SetOptionalDataParameterOperation(uint adjustmentLayerID, uint effectID, string parameterName,
            object newOptionalData)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            ParameterName = parameterName;
            NewOptionalData = newOptionalData;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if ((processingManager != null))
            {
                processingManager.SetParameterOptionalData(AdjustmentLayerID, EffectID, ParameterName, NewOptionalData);
            }
        }
    }
}
