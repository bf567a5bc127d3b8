/*
 * Sets one float parameter of an effect on an adjustment layer, identified by layer ID, effect ID
 * and parameter name. The clearCache flag defaults to false. When it is true, the manager's cache
 * is cleared before the value is set.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetEffectParameterOperation : ProcessingOperation
    {
        #region Properties

        public uint AdjustmentLayerID { get; set; }

        public uint EffectID { get; set; }

        public string ParameterName { get; set; }

        public float NewValue { get; set; }

        public bool ClearCache { get; set; }

        #endregion

        public SetEffectParameterOperation(uint adjustmentLayerID, uint effectID, string parameterName, float newValue, bool clearCache = false)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            ParameterName = parameterName;
            NewValue = newValue;
            ClearCache = clearCache;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // ClearCache is called before SetEffectParameter, so the cache is already empty when
            // the new value arrives. This call has no null-conditional operator, unlike the call
            // that follows.
            if (ClearCache)
            {
                processingManager.ClearCache();
            }

            processingManager?.SetEffectParameter(AdjustmentLayerID, EffectID, ParameterName, NewValue);
        }
    }
}
