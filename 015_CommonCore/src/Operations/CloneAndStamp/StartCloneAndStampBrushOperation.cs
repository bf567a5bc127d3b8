/*
 * Starts the clone-and-stamp brush when CanExecute accepts the processing manager; the result is
 * true even when the call is skipped.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
	internal class StartCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
	{
		protected override bool ExecuteOperation(IProcessingExtended processingManager)
		{
			if (CanExecute(processingManager))
			{
				processingManager.StartCloneAndStampBrush();
			}

			return true;
		}
	}
}
