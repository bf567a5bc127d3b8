// Stand-in for the native image engine's mask brush on one layer (or filter) of a processor. It
// paints the layer's mask: a stroke lays hard round dabs (paint towards white, erase towards
// black, at the brush opacity), the gradients set each pixel from its place against the gradient,
// clear, fill and invert change the whole mask. Points are on the whole image laid out at the
// scale of the view the processor rendered last, the radius a share of the image's shorter side;
// softness, density and feather are taken and not applied.
using System;
using System.Drawing;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;

namespace MiplWrapper
{
    public class MiplBrushController : IDisposable
    {
        private readonly MiplImageProcessor _processor;
        private readonly uint _layerId;
        private BrushSettingWrapper _brushSetting = new BrushSettingWrapper { Radius = 0.05f, Opacity = 1 };
        private BrushModeEnum _brushMode;
        private PixelBuffer _strokeStart;
        private bool _isStroke;

        public MiplBrushController(MiplImageProcessor processor, uint layerId)
        {
            _processor = processor;
            _layerId = layerId;
        }

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _brushSetting = brushSetting ?? _brushSetting;
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
        }

        public void ForceDensityFeatherApplying()
        {
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
        }

        public void SetImageOrientation(ImageOrientationEnum imageOrientation)
        {
        }

        /// <summary>
        /// The mask as it is now (none, or a copy) is kept, so the stroke can be cancelled and the
        /// gradients laid over it; the mask to paint is made now, so the processor's copies share
        /// it.
        /// </summary>
        public void StartStroke()
        {
            var mask = _processor.GetPaintMask(_layerId, false);
            _strokeStart = mask?.Crop(new Rectangle(System.Drawing.Point.Empty, mask.Size));
            _processor.GetPaintMask(_layerId);
            _isStroke = true;
        }

        public void Stroke(Point point)
        {
            var mask = _processor.GetPaintMask(_layerId);
            if (mask == null)
            {
                return;
            }

            var roi = _processor.GetViewRegion(out var viewSize);
            double scale = (double)roi.Width / viewSize.Width;
            double x = point.X * scale;
            double y = point.Y * scale;
            double radius = Math.Max(0.5, _brushSetting.Radius * Math.Min(mask.Size.Width, mask.Size.Height));
            var dab = Rectangle.Intersect(new Rectangle(Floor(x - radius), Floor(y - radius), Floor(2 * radius) + 2, Floor(2 * radius) + 2), new Rectangle(System.Drawing.Point.Empty, mask.Size));
            float target = _brushMode == BrushModeEnum.ERASER ? 0 : 1;
            for (int py = dab.Top; py < dab.Bottom; py++)
            {
                for (int px = dab.Left; px < dab.Right; px++)
                {
                    if ((px + 0.5 - x) * (px + 0.5 - x) + (py + 0.5 - y) * (py + 0.5 - y) <= radius * radius)
                    {
                        float value = Get(mask, px, py);
                        Set(mask, px, py, value + (target - value) * _brushSetting.Opacity);
                    }
                }
            }

            _processor.MaskPainted(_layerId, dab);
        }

        public void FinishStroke()
        {
            _strokeStart = null;
            _isStroke = false;
        }

        public void CancelStroke()
        {
            if (_isStroke)
            {
                _processor.RestoreMask(_layerId, _strokeStart);
            }

            FinishStroke();
        }

        public void Clear()
        {
            Paint((mask, x, y) => 0);
        }

        public void SetFill()
        {
            Paint((mask, x, y) => 1);
        }

        public void Invert()
        {
            Paint((mask, x, y) => 1 - Get(mask, x, y));
        }

        /// <summary>
        /// White on the side of the line through the centre that the angle turns up, black on the
        /// other, blended over the blend distance (a share of the height) across the line; the
        /// centre is a share of the width and the height. Laid over the mask the stroke started
        /// with; subtracting takes the gradient out of it instead.
        /// </summary>
        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            ApplyGradient((width, height, x, y) =>
            {
                double distance = -(x - setting.CenterPoint.X * width) * Math.Sin(setting.RotationRadians)
                    + (y - setting.CenterPoint.Y * height) * Math.Cos(setting.RotationRadians);
                double blend = setting.BlendDistance * height;
                return blend <= 0 ? (distance < 0 ? 1 : 0) : 0.5 - distance / (2 * blend);
            }, setting.DoSubtract);
        }

        /// <summary>
        /// White inside the inner ellipse, black outside the outer one, blended between; the
        /// centre is a share of the width and the height, the radii shares of the width, the
        /// aspect ratio the ellipse's height by its width. Inverted, white outside.
        /// </summary>
        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            ApplyGradient((width, height, x, y) =>
            {
                double dx = x - setting.CenterPoint.X * width;
                double dy = y - setting.CenterPoint.Y * height;
                double u = dx * Math.Cos(setting.RotationRadians) + dy * Math.Sin(setting.RotationRadians);
                double v = (dy * Math.Cos(setting.RotationRadians) - dx * Math.Sin(setting.RotationRadians)) / (setting.AxesAspectRatio > 0 ? setting.AxesAspectRatio : 1);
                double distance = Math.Sqrt(u * u + v * v);
                double inner = setting.InnerRadius * width;
                double outer = Math.Max(inner, setting.OuterRadius * width);
                double value = distance <= inner ? 1 : distance >= outer ? 0 : (outer - distance) / (outer - inner);
                return setting.DoInvert ? 1 - value : value;
            }, false);
        }

        public void Dispose()
        {
        }

        private void ApplyGradient(Func<int, int, double, double, double> gradient, bool isSubtract)
        {
            var start = _strokeStart;
            Paint((mask, x, y) =>
            {
                float value = (float)Math.Max(0, Math.Min(1, gradient(mask.Width, mask.Height, x + 0.5, y + 0.5)));
                float before = start == null ? 0 : Get(start, x, y);
                return isSubtract ? before * (1 - value) : Math.Max(before, value);
            });
        }

        private void Paint(Func<PixelBuffer, int, int, float> value)
        {
            var mask = _processor.GetPaintMask(_layerId);
            if (mask == null)
            {
                return;
            }

            for (int y = 0; y < mask.Height; y++)
            {
                for (int x = 0; x < mask.Width; x++)
                {
                    Set(mask, x, y, value(mask, x, y));
                }
            }

            _processor.MaskPainted(_layerId, new Rectangle(System.Drawing.Point.Empty, mask.Size));
        }

        private static int Floor(double value)
        {
            return (int)Math.Floor(value);
        }

        private static float Get(PixelBuffer mask, int x, int y)
        {
            return mask.Pixels[y * mask.Stride + x * 4] / 255f;
        }

        private static void Set(PixelBuffer mask, int x, int y, float value)
        {
            int offset = y * mask.Stride + x * 4;
            mask.Pixels[offset] = mask.Pixels[offset + 1] = mask.Pixels[offset + 2] = (byte)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
            mask.Pixels[offset + 3] = 255;
        }
    }
}
