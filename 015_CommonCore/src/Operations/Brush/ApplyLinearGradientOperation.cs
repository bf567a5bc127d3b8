/*
 * Operation that applies a linear gradient using a copy of the settings taken at construction, so
 * reassigning the caller's setting properties later does not change what Execute sends. With a
 * null processing manager Execute does nothing.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class ApplyLinearGradientOperation : ProcessingOperation
	{
		private bool IsPreview { get; set; }
		private LinearGradientSettingWrapper Setting { get; set; }

		public ApplyLinearGradientOperation(LinearGradientSettingWrapper setting, bool isPreview)
		{
			Setting = new LinearGradientSettingWrapper
			{
				BlendDistance = setting.BlendDistance,
				CenterPoint = setting.CenterPoint,
				DoSubtract = setting.DoSubtract,
				RotationRadians = setting.RotationRadians
			};

			IsPreview = isPreview;
		}

		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.ApplyLinearGradient(Setting, IsPreview);
			}
		}
	}
}
