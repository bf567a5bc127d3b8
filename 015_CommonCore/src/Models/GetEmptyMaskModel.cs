/*
 * Asks whether a layer's mask is empty by wrapping a GetMaskEmptyParameters call for the layer id
 * in a PauseOperation. The operation is enqueued through the processing manager's
 * EnqueueOperationZoomAsync, and the caller gets back the task that call returns.
 */
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Operations;
using MiplWrapper;

namespace Common.Core.Models
{
    public class GetEmptyMaskModel
    {
        public Task<MiplMaskEmptyParameters> MaskGetIsEmptyAsync(IProcessingManager processingManager, uint idLayer)
        {           
            return GetIsMaskEmptyAsync(processingManager, idLayer);
        }

        private static Task<MiplMaskEmptyParameters> GetIsMaskEmptyAsync(IProcessingManager processingManager, uint idLayer)
        {
            var getEmptyMaskOperation = new PauseOperation<MiplMaskEmptyParameters>(processing =>
            {
                // The layer id is captured by the lambda and read only when the manager runs the
                // operation.
                return processing.GetMaskEmptyParameters(idLayer);
            });
            return processingManager.EnqueueOperationZoomAsync(getEmptyMaskOperation);
        }
    }
}
