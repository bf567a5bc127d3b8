// Stand-in for the native image engine's brush setting.
namespace MiplWrapper
{
    public class BrushSettingWrapper
    {
        public float Radius { get; set; }

        public float Softness { get; set; }

        public float Opacity { get; set; }
    }
}
