/*
 * Asks the manager to prepare the erase selection for a rectangle inside an image of the given
 * size, passing true as the third argument. The prepared image is returned, or null for a null
 * manager.
 */
using System.Drawing;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    internal class PrepareEraseOperation : ProcessingOperationWaitable<MiplWrapper.IMiplImage>
    {
        private Size ImageSize { get; set; }

        private Rectangle ImageRect { get; set; }

        public PrepareEraseOperation(Rectangle imageRect, Size imageSize)
        {
            ImageSize = imageSize;
            ImageRect = imageRect;
        }

        /// <summary>
        /// Возвращает область выделения для стирания с границами для дальнейшего апдейта
        /// </summary>
        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.PrepareErase(ImageRect, ImageSize, true);
        }
    }
}
