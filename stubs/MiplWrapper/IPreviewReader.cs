// Stand-in for the native image engine's preview and thumbnail reader.
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public interface IPreviewReader
    {
        IResult<BitmapFrame> GetPreview(string fileName, Size requestedSize, bool isFastPreview, MiplColorProfile colorProfile, ColorContext colorContext);

        IResult<BitmapFrame> GetResizedPreviewFromImageData(MiplImageData data, Size size, MiplColorProfile colorProfile, ColorContext colorContext);

        IResult<IMiplImage> GetThumbnail(string fileName, Size requestedSize);

        IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize);
    }
}
