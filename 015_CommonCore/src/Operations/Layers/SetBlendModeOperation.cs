/*
 * Applies a MiplBlendMode to one layer through SetBlendMode. A null manager skips the call.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
   public class SetBlendModeOperation : ProcessingOperation
   {
        #region Properties

        public uint LayerID { get; set; }

        public MiplBlendMode BlendMode { get; set; }

        #endregion

        public SetBlendModeOperation(uint layerID, MiplBlendMode blendMode)
        {
            LayerID = layerID;
            BlendMode = blendMode;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetBlendMode(LayerID, BlendMode);
        }
    }
}
