using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class MoveLayerOperation : ProcessingOperation
    {
        #region Properties

        public uint LayerID { get; set; }

        /// <summary>
        /// Над каким слоем перетащить слой
        /// </summary>
        public uint MoveOverLayerID { get; set; }

        #endregion

        public MoveLayerOperation(uint layerID, uint moveOverLayerID)
        {
            LayerID = layerID;
            MoveOverLayerID = moveOverLayerID;
        }

        /// <summary>
        /// Смещает слой выше или ниже relativeLayerID слоя
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;

            // The manager decides whether the layer goes above or below MoveOverLayerID.
            processingManager.MoveLayer(LayerID, MoveOverLayerID);
        }
    }
}
