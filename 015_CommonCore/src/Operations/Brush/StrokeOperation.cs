/*
 * Sends one stroke point, fixed at construction, to the processing manager and returns true
 * whether or not a manager was given.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class StrokeOperation : ProcessingOperationWaitable<bool>
	{
		private Point Point { get; set; }

		public StrokeOperation(Point point)
		{
			Point = point;
		}

		protected override bool ExecuteOperation(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.Stroke(Point);
			}

			return true;
		}
	}
}
