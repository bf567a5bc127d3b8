// Stand-in for the native image engine's HDR merge: it orders exposures by their EXIF exposure
// value and, with no merging maths, gives the middle exposure as the result.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MiplWrapper
{
    public class MiplHDR : IDisposable
    {
        private const int ExposureTimeTag = 0x829A;
        private const int FNumberTag = 0x829D;
        private const int IsoTag = 0x8827;

        /// <summary>
        /// In rising exposure value, so from the brightest frame to the darkest. A file without the
        /// EXIF values gets 0.
        /// </summary>
        public List<KeyValuePair<string, float>> SortPathsByEV(List<string> pathToFiles)
        {
            return pathToFiles
                .Select(path => new KeyValuePair<string, float>(path, MiplExifReader.ReadHeader(path, GetExposureValue, 0f)))
                .OrderBy(pair => pair.Value)
                .ToList();
        }

        /// <summary>
        /// Reports phase 0 before the exposures are read and 1 when the result is ready. A
        /// cancelled setting gives no images.
        /// </summary>
        public Tuple<IMiplImage, MiplImageData> MakeHDR(IResultFactory resultFactory, IConvertImageHelper convertImageHelper, List<string> pathToFiles,
            HDRSettingWrapper settings, Action<int> statusCallback)
        {
            statusCallback?.Invoke(0);
            if (settings?.Cancel == true || pathToFiles.Count == 0)
            {
                return Tuple.Create<IMiplImage, MiplImageData>(null, null);
            }

            var sorted = SortPathsByEV(pathToFiles);
            PixelBuffer pixels;
            ExifDataWrapper exifData;
            using (var bitmap = PixelBuffer.OpenBitmap(sorted[sorted.Count / 2].Key))
            {
                pixels = PixelBuffer.FromBitmap(bitmap);
                exifData = ExifDataWrapper.FromImage(bitmap);
            }

            statusCallback?.Invoke(1);
            return Tuple.Create<IMiplImage, MiplImageData>(new MiplImage(resultFactory, pixels, exifData), new MiplImageData(resultFactory, pixels));
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// EV at ISO 100: log2(N^2 / t) - log2(ISO / 100). f/8 at 1/125 s and ISO 100 gives
        /// about 13; a darker frame has a higher value.
        /// </summary>
        private static float GetExposureValue(Image image)
        {
            var exposureTime = MiplExifReader.GetNumber(image, ExposureTimeTag);
            var fNumber = MiplExifReader.GetNumber(image, FNumberTag);
            if (exposureTime == null || fNumber == null || exposureTime <= 0)
            {
                return 0;
            }

            var iso = MiplExifReader.GetNumber(image, IsoTag) ?? 100;
            return (float)(Math.Log(fNumber.Value * fNumber.Value / exposureTime.Value, 2) - Math.Log(iso / 100, 2));
        }
    }
}
