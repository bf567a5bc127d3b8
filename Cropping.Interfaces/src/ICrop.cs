using System.Drawing;
using System.Windows.Media.Imaging;
using Cropping.Enums;

namespace Cropping.Interfaces
{
    /// <summary>
    /// The crop frame as the crop view model drives it. Sizes and points are in pixels of the
    /// image as it is shown (after flips and rotations).
    /// </summary>
    public interface ICrop
    {
        BitmapSource GetSourceImage();

        void SetImage(BitmapSource image, Size imageSize);

        void UpdateImage(BitmapSource image);

        void SetImageData(Size imageSize, Size cropSize, double angle, Point cropCenter);

        void ResetImageData();

        void SetCropRatio(CropRatioEnum cropRatio, double customWidth, double customHeight);

        void SetCropPixelWidth(int width);

        void SetCropPixelHeight(int height);

        void SetImageAngle(double angle);

        void SetImageAngleProcessing(double angle);

        void SetIsRotating(bool isRotating);

        void SetGoldenRatio(bool isGoldenRatio);
    }
}
