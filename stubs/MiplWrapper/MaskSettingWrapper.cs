// Stand-in for the native image engine's mask setting.
namespace MiplWrapper
{
    public class MaskSettingWrapper
    {
        public float Feather { get; set; }

        public float Density { get; set; }
    }
}
