using Common.Core.Interfaces;
using Common.Native.Models;
using MiplWrapper;

namespace Common.Brush.Models
{
    /// <summary>
    /// A brush as the toolbar sets it: size is the diameter on screen in pixels; softness,
    /// opacity, feather and density run 0 to 100.
    /// </summary>
    public class BrushPresetModel
    {
        public int Size { get; set; }

        public int Softness { get; set; }

        public int Opacity { get; set; }

        public int Feather { get; set; }

        public int Density { get; set; } = 100;

        /// <summary>
        /// The engine takes the radius as a share of the shorter side of the rendered part, in
        /// image pixels: diameter 40 at scale 0.5 on a 1000-pixel side gives 20 / 0.5 / 1000 = 0.04.
        /// </summary>
        public BrushSettingWrapper ToMiplType(IRenderManager renderManager)
        {
            var rect = renderManager.GetImageCurrent()?.ProcessedRect ?? System.Drawing.Rectangle.Empty;
            var minSide = System.Math.Min(rect.Width, rect.Height);
            var scale = renderManager.ImageState.ImageStateInfo.Scale;
            var radius = minSide > 0 && scale > 0 ? Size / 2.0 / scale / minSide * MonitorInfo.ScaleDpi : 0;
            return new BrushSettingWrapper
            {
                Radius = (float)radius,
                Softness = Softness / 100f,
                Opacity = Opacity / 100f
            };
        }

        public MaskSettingWrapper MaskToMiplType()
        {
            return new MaskSettingWrapper
            {
                Feather = Feather,
                Density = Density
            };
        }
    }
}
