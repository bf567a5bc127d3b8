/*
 * Sets the opacity of one layer through SetLayerOpacity. The stored double is narrowed to float at
 * execution, e.g. 0.5 becomes 0.5f, and a null manager skips the call.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
   public class SetLayerOpacityOperation : ProcessingOperation
   {
        #region Properties

        public uint LayerID { get; set; }

        public double Opacity { get; set; }

        #endregion

        public SetLayerOpacityOperation(uint id, double opacity)
        {
            LayerID = id;
            Opacity = opacity;
        }

        /// <summary>
        /// Ставит прозраность корректировочного слоя
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetLayerOpacity(LayerID, (float)Opacity);
        }
    }
}
