/*
 * Runs an erase on one layer with the chosen inpaint method and returns the resulting image. The
 * inpaint method is fixed at construction. A null manager returns null.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    internal class EraseOperation : ProcessingOperationWaitable<IMiplImage>
    {
        #region Fields

        private ImageInpaintMethodEnum _inpaintMethod;
        #endregion

        #region Properties

        private uint OperateOnLayerID { get; set; }

        #endregion

        #region Methods

        public EraseOperation(uint operateOnLayerID, ImageInpaintMethodEnum inpaintMethod)
        {
            OperateOnLayerID = operateOnLayerID;
            _inpaintMethod = inpaintMethod;
        }

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            // The third argument is always passed as null from this operation.
            return processingManager?.Erase(OperateOnLayerID, _inpaintMethod, null);
        }
        #endregion
    }
}
