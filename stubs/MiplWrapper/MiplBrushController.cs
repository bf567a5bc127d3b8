// Stand-in for the native image engine's mask brush. The stand-in keeps no mask pixels, so
// strokes, fills, inversions and gradients are taken and have no effect.
using System;
using System.Windows;

namespace MiplWrapper
{
    public class MiplBrushController : IDisposable
    {
        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
        }

        public void ForceDensityFeatherApplying()
        {
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
        }

        public void SetImageOrientation(ImageOrientationEnum imageOrientation)
        {
        }

        public void StartStroke()
        {
        }

        public void Stroke(Point point)
        {
        }

        public void FinishStroke()
        {
        }

        public void CancelStroke()
        {
        }

        public void Clear()
        {
        }

        public void SetFill()
        {
        }

        public void Invert()
        {
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
        }

        public void Dispose()
        {
        }
    }
}
