/*
 * Applies a copy of opacity, radius and softness taken at construction, so reassigning those on
 * the caller's object afterwards has no effect; a null manager skips the call.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class SetBrushSettingOperation : ProcessingOperation
	{
		private BrushSettingWrapper Setting { get; set; }

		public SetBrushSettingOperation(BrushSettingWrapper setting)
		{
			Setting = new BrushSettingWrapper
			{
				Opacity = setting.Opacity,
				Radius = setting.Radius,
				Softness = setting.Softness
			};
		}

		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.SetBrushSetting(Setting);
			}
		}
	}
}
