/*
 * Asks the manager to prepare the clone-and-stamp selection for a rectangle inside an image of the
 * given size, passing true as the third argument. It derives from ProcessingOperationWaitable
 * directly, so there is no ProcessingCloneAndStamp type check. A null manager yields null instead
 * of an image.
 */
using Common.Core.Interfaces;
using System.Drawing;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    public class PrepareCloneAndStampOperation : ProcessingOperationWaitable<IMiplImage>
    {
        private Size ImageSize { get; }

        private Rectangle ImageRect { get; }

        public PrepareCloneAndStampOperation(Rectangle imageRect, Size imageSize)
        {
            ImageSize = imageSize;
            ImageRect = imageRect;
        }

        /// <summary>
        /// Возвращает область выделения для Clone&amp;Stamp
        /// </summary>
        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.PrepareCloneAndStamp(ImageRect, ImageSize, true);
        }
    }

}
