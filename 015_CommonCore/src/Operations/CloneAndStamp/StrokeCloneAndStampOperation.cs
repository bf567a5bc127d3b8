/*
 * Sends one point, fixed at construction, as a clone-and-stamp stroke when CanExecute accepts the
 * manager, and returns true either way.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
	internal class StrokeCloneAndStampOperation : CloneAndStampOperationBase<bool>
	{
		private Point Point { get; }

		public StrokeCloneAndStampOperation(Point point)
		{
			this.Point = point;
		}
		protected override bool ExecuteOperation(IProcessingExtended processingManager)
		{
			if (CanExecute(processingManager))
			{
				processingManager.StrokeCloneAndStamp(Point);
			}

			return true;
		}
	}
}
