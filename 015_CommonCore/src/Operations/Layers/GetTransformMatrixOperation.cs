/*
 * Returns the transform matrix of one layer as a nullable WPF Matrix. MatrixForDoc is forwarded
 * unchanged as the second argument and chooses which matrix the manager computes.
 */
using Common.Core.Interfaces;
using System.Windows.Media;

namespace Common.Core.Operations.Layers
{
    // <summary>
    // Возращает матрицу трансформаций для конкретного слоя
    // </summary>
   public class GetTransformMatrixOperation : ProcessingOperationWaitable<Matrix?>
    {
        #region Properties

        public uint LayerID { get; set; }

        private bool MatrixForDoc { get; set; }
        #endregion

        #region Methods

        public GetTransformMatrixOperation(uint id, bool matrixForDoc)
        {
            LayerID = id;
            MatrixForDoc = matrixForDoc;
        }

        protected override Matrix? ExecuteOperation(IProcessingExtended processingManager)
        {
            // Unlike most operations here, the manager is used without a null-conditional call.
            return processingManager.GetTransformMatrix(LayerID, MatrixForDoc);
        }

        #endregion
    }
}
