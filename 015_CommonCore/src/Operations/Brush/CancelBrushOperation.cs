/*
 * Cancels the current brush through the processing manager when one is given, and returns true in
 * every case.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class CancelBrushOperation : ProcessingOperationWaitable<bool>
	{
		protected override bool ExecuteOperation(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.CancelBrush();
			}

			return true;
		}
	}
}
