// Stand-in for the native image engine's radial gradient mask setting.
using System.Windows;

namespace MiplWrapper
{
    public class RadialGradientSettingWrapper
    {
        public float AxesAspectRatio { get; set; }

        public Point CenterPoint { get; set; }

        public bool DoInvert { get; set; }

        public float InnerRadius { get; set; }

        public float OuterRadius { get; set; }

        public float RotationRadians { get; set; }
    }
}
