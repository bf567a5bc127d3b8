// Stand-in for the native image engine's images prepared for the transform tool.
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class TransformImages
    {
        public IResult<BitmapSource> Foreground { get; set; }

        public IResult<BitmapSource> Background { get; set; }
    }
}
