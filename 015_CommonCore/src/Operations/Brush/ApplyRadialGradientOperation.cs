/*
 * Operation that applies a radial gradient using a copy of all six settings taken at construction,
 * so reassigning the caller's setting properties afterwards has no effect. With a null processing
 * manager Execute does nothing.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.Brush
{
	internal class ApplyRadialGradientOperation : ProcessingOperation
	{
		private bool IsPreview { get; set; }
		private RadialGradientSettingWrapper Setting { get; set; }

		public ApplyRadialGradientOperation(RadialGradientSettingWrapper setting, bool isPreview)
		{
			Setting = new RadialGradientSettingWrapper
			{
				AxesAspectRatio = setting.AxesAspectRatio,
				CenterPoint = setting.CenterPoint,
				DoInvert = setting.DoInvert,
				InnerRadius = setting.InnerRadius,
				OuterRadius = setting.OuterRadius,
				RotationRadians = setting.RotationRadians
			};

			IsPreview = isPreview;
		}

		public override void Execute(IProcessingExtended processingManager)
		{
			if (processingManager != null)
			{
				processingManager.ApplyRadialGradient(Setting, IsPreview);
			}
		}
	}
}
