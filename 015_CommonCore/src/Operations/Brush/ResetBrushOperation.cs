/*
 * Resets the brush through the processing manager when one is given, and returns true in every
 * case.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class ResetBrushOperation : ProcessingOperationWaitable<bool>
	{
		protected override bool ExecuteOperation(IProcessingExtended operationManager)
		{
			if (operationManager != null)
			{
				operationManager.ResetBrush();
			}

			return true;
		}
	}
}
