/*
 * Applies a copy of opacity, radius and softness taken at construction to the clone-and-stamp
 * brush when CanExecute accepts the manager; later reassignment on the caller's object has no
 * effect, and the result is always true.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
	internal class SetCloneAndStampBrushSettingOperation : CloneAndStampOperationBase<bool>
	{
		private BrushSettingWrapper Setting { get; }

		public SetCloneAndStampBrushSettingOperation(BrushSettingWrapper setting)
		{
			Setting = new BrushSettingWrapper
			{
				Opacity = setting.Opacity,
				Radius = setting.Radius,
				Softness = setting.Softness
			};
		}

		protected override bool ExecuteOperation(IProcessingExtended processingManager)
		{
			if (CanExecute(processingManager))
			{
				processingManager.SetCloneAndStampBrushSetting(Setting);
			}

			return true;
		}
	}
}
