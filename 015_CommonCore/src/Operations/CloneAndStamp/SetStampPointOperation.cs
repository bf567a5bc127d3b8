/*
 * Sets the stamp point given at construction when the base class's CanExecute accepts the manager,
 * and returns true whether or not the call ran.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
	internal class SetStampPointOperation : CloneAndStampOperationBase<bool>
	{
		private Point Point { get; }

		public SetStampPointOperation(Point point)
		{
			this.Point = point;
		}
		protected override bool ExecuteOperation(IProcessingExtended processingManager)
		{
			if (CanExecute(processingManager))
			{
				processingManager.SetStampPoint(Point);
			}

			return true;
		}
	}
}
