/*
 * Starts a brush through the processing manager, and does nothing when the manager is null.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class StartBrushOperation : ProcessingOperation
	{
		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.StartBrush();
			}
		}
	}
}
