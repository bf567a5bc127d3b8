/*
 * Turns one layer's enabled state on or off through SetLayerEnabled. A null manager returns early
 * without a call. IsLayerEnable is forwarded unchanged, so false disables the layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers 
{
    public class SetLayerEnableOperation : ProcessingOperation
    {
        #region Properties

        public uint LayerID { get; set; }

        public bool IsLayerEnable { get; set; }

        #endregion

        public SetLayerEnableOperation(uint layerID, bool isLayerEnable)
        {
            LayerID = layerID;
            IsLayerEnable = isLayerEnable;
        }

        /// <summary>
        /// Ставит показ корректировочного слоя
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;

            processingManager.SetLayerEnabled(LayerID, IsLayerEnable);
        }
    }
}
