/*
 * Finishes the brush through the processing manager, then runs the optional callback; the callback
 * runs even when the manager is null.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class FinishBrushOperation : ProcessingOperation
	{
		private Action _onFinishBrush;

		public FinishBrushOperation(Action action)
		{
			_onFinishBrush = action;
		}

		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.FinishBrush();
			}

			_onFinishBrush?.Invoke();
		}
	}
}
