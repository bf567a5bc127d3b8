/*
 * Applies an AffineTransformWrapper to one layer through SetTransformMatrix. It pairs with
 * GetTransformMatrixOperation, which reads a layer's matrix. A null manager skips the call.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetTransformMatrixOperation : ProcessingOperation
    {
        #region Properties

        public uint LayerID { get; set; }

        public AffineTransformWrapper TransformWrapper { get; set; }

        #endregion

        public SetTransformMatrixOperation(uint id, AffineTransformWrapper transformWrapper)
        {
            LayerID = id;
            TransformWrapper = transformWrapper;
        }

        /// <summary>
        /// Устанавливает матрицу трансформации для конкретного слоя
        /// </summary>
        /// <param name="processingManager"></param>
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetTransformMatrix(LayerID, TransformWrapper);
        }
    }
}
