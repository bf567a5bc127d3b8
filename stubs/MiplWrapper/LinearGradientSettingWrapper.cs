// Stand-in for the native image engine's linear gradient mask setting.
using System.Windows;

namespace MiplWrapper
{
    public class LinearGradientSettingWrapper
    {
        public float BlendDistance { get; set; }

        public Point CenterPoint { get; set; }

        public bool DoSubtract { get; set; }

        public float RotationRadians { get; set; }
    }
}
