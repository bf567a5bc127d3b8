// Stand-in for the native image engine's metadata record: the camera make and model from EXIF.
using System.Drawing;

namespace MiplWrapper
{
    public class ExifDataWrapper
    {
        private const int MakeTag = 0x010F;
        private const int ModelTag = 0x0110;

        public string CameraName { get; private set; }

        public string CameraModel { get; private set; }

        internal static ExifDataWrapper FromImage(Image image)
        {
            return new ExifDataWrapper
            {
                CameraName = MiplExifReader.GetText(image, MakeTag),
                CameraModel = MiplExifReader.GetText(image, ModelTag)
            };
        }
    }
}
