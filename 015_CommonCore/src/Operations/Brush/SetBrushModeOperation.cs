/*
 * Sets the brush mode captured at construction on the processing manager, and does nothing when
 * the manager is null.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class SetBrushModeOperation : ProcessingOperation
	{
		private BrushModeEnum BrushMode { get; set; }

		public SetBrushModeOperation(BrushModeEnum brushMode)
		{
			BrushMode = brushMode;
		}

		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.SetBrushMode(BrushMode);
			}
		}
	}
}
