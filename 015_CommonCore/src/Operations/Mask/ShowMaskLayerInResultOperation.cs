using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    /// <summary>
    /// Показывает видимый код маски на общем изображении
    /// </summary>
   public class ShowMaskLayerInResultOperation : ProcessingOperation
    {
        #region Properties

        private uint LayerID { get; set; }

        #endregion

        public ShowMaskLayerInResultOperation(uint layerID)
        {
            LayerID = layerID;
        }
        /// <summary>
        /// Показывает видимый код маски на общем изображении
        /// </summary>
        /// <param name="processingManager"></param>
        public override void Execute(IProcessingExtended processingManager)
        {
            // Fire-and-forget: derives from ProcessingOperation, so callers cannot wait for the
            // mask to appear.
            processingManager?.ShowMaskLayerInResult(LayerID);
        }
    }
}
