// Stand-in for the native image engine's image handle.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public interface IMiplImage : IDisposable
    {
        bool GetIsRaw();

        Size GetSize();

        IResult<BitmapSource> GetImage();

        IResult<BitmapSource> GetImage(System.Windows.Media.ColorContext colorContext, MiplColorProfile colorProfile);

        IResult<BitmapSource> GetThumbnail();

        IResult<BitmapSource> GetThumbnail(Size size);

        IResult<BitmapSource> GetThumbnailWithRawDevelop(Size size);

        List<byte> GetCompressedData();

        MiplImageLoadStateEnum GetLoadState();

        MiplImageData GetImageData();

        ExifDataWrapper GetExifData();

        TemperatureTintData GetTemperatureTintForImage();

        TemperatureTintData GetTemperatureTintForImagePoint(Point point);

        TemperatureTintData GetTemperatureTintForImagePixel(PixelRGBFloat pixel);

        float GetImageSpecificDefaultParameter(string effectName, string parameterName);
    }
}
