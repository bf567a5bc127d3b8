/*
 * Stores one point and, when the manager is a ProcessingCloneAndStamp, passes it to
 * PreviewCloneAndStamp to show the stamp there. Other or null managers are skipped, and the result
 * is true regardless.
 */
using System.Windows;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class PreviewCloneAndStampOperation : CloneAndStampOperationBase<bool>
    {
        private Point Point { get; }

        public PreviewCloneAndStampOperation(Point point)
        {
            Point = point;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.PreviewCloneAndStamp(Point);
            }

            return true;
        }
    }
}
