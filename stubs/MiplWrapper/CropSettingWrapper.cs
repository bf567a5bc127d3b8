// Stand-in for the native image engine's crop description.
using System.Drawing;

namespace MiplWrapper
{
    public class CropSettingWrapper
    {
        public float CropAngle { get; set; }

        public Point CropLocation { get; set; }

        public Size CropSize { get; set; }
    }
}
