/*
 * Sets the clone-and-stamp brush mode given at construction, but only when the base class's
 * CanExecute accepts the manager; the result is true either way.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
	internal class SetCloneAndStampBrushModeOperation : CloneAndStampOperationBase<bool>
	{
		private BrushModeEnum BrushMode { get; }

		public SetCloneAndStampBrushModeOperation(BrushModeEnum brushMode)
		{
			this.BrushMode = brushMode;
		}
		protected override bool ExecuteOperation(IProcessingExtended processingManager)
		{
			if (CanExecute(processingManager))
			{
				processingManager.SetCloneAndStampBrushMode(BrushMode);
			}

			return true;
		}
	}
}
