using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using System;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Common.Core.Models.Presets
{
    /// <summary>
    /// Preview preset size model
    /// </summary>
    public class PreviewPresetSizeModel
    {
        /// <summary>
        /// Gets the preset settings helper.
        /// </summary>
        /// <value>
        /// The preset settings helper.
        /// </value>
        private PresetSettingsHelper _presetSettingsHelper { get; }

        /// <summary>
        /// Gets the size of the preview.
        /// </summary>
        /// <value>
        /// The size of the preview.
        /// </value>
        private Size _previewSize { get; } = new Size(272, 170);

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewPresetSizeModel"/> class.
        /// </summary>
        public PreviewPresetSizeModel()
        {
            _presetSettingsHelper = new PresetSettingsHelper();
        }

        /// <summary>
        /// Gets the render settings.
        /// </summary>
        /// <param name="flipRotateInfo">The flip rotate information.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <returns></returns>
        public RenderSetting GetRenderSettings(FlipRotateInfo flipRotateInfo, Size imageSize)
        {
            // The crop area keeps the preview's 272x170 aspect and is centred in the image, so the
            // render covers the same region the cropped thumbnail shows.
            Rectangle processingRectangle = GetProcessingRectangle(imageSize, _previewSize);
            return _presetSettingsHelper.CreateRenderSettingForPreset(flipRotateInfo, processingRectangle, _previewSize);
        }

        /// <summary>
        /// Gets image crooped to preview.
        /// </summary>
        /// <param name="miplImage">The mipl image.</param>
        /// <returns></returns>
        public BitmapSource GetImageCroppedToPreview(IMiplImage miplImage)
        {
            BitmapSource bitmapSource = null;

            if (miplImage != null)
            {
                // The rectangle is computed from the full image size but applied to the thumbnail,
                // so the crop matches only when the thumbnail has the same pixel dimensions as
                // GetSize reports.
                Rectangle processingRectangle = GetProcessingRectangle(miplImage.GetSize(), _previewSize);
                IResult<BitmapSource> result = miplImage?.GetThumbnail();
                bitmapSource = GetCropImage(result?.GetData(), processingRectangle);
            }

            return bitmapSource;
        }

        /// <summary>
        /// Gets the crop image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="rect">The rect.</param>
        /// <returns></returns>
        private BitmapSource GetCropImage(BitmapSource image, Rectangle rect)
        {
            CroppedBitmap bitmapSource = new CroppedBitmap(image, new System.Windows.Int32Rect(rect.X, rect.Y, rect.Width, rect.Height));
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it; a bitmap that cannot freeze is returned unfrozen.
            if (bitmapSource.CanFreeze)
            {
                bitmapSource.Freeze();
            }

            return bitmapSource;
        }

        /// <summary>
        /// Gets the processing rectangle.
        /// </summary>
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="previewSize">Size of the preview.</param>
        /// <returns></returns>
        private Rectangle GetProcessingRectangle(Size imageSize, Size previewSize)
        {
            double widthResizeFactor = (double)previewSize.Width / imageSize.Width;
            double heightResizeFactor = (double)previewSize.Height / imageSize.Height;

            // The larger factor scales the image so it fully covers the preview, and the crop
            // trims the overflow on one axis. Example: 1000x500 gives factors 0.272 and 0.34, so
            // 0.34 is used and the crop is 800x500 at (100, 0).
            double resizeFactor = Math.Max(widthResizeFactor, heightResizeFactor);

            // A zero image width or height makes a factor infinite and the crop size zero; nothing
            // here guards against that.
            Size sizeOfCropArea = new Size((int)Math.Round(previewSize.Width / resizeFactor), (int)Math.Round(previewSize.Height / resizeFactor));

            // Integer division centres the crop, with any odd pixel left on the right or bottom.
            Rectangle rect = new Rectangle(new Point((imageSize.Width - sizeOfCropArea.Width) / 2, (imageSize.Height - sizeOfCropArea.Height) / 2), sizeOfCropArea);

            return rect;
        }
    }
}
