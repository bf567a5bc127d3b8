// Stand-in for the native image engine's clone-and-stamp tool over a working image. It keeps the
// clone and stamp points and the area a stroke covers, and answers with views of the working
// image; no pixels are stamped.
using System;
using System.Windows.Media.Imaging;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Point = System.Windows.Point;

namespace MiplWrapper
{
    public class MiplCloneAndStampController : IDisposable
    {
        private readonly IResultFactory _resultFactory;
        private PixelBuffer _image;
        private float _radius;
        private Point _clonePoint;
        private Point _stampPoint;
        private Rectangle _strokeRect = Rectangle.Empty;
        private Rectangle _previewRect = Rectangle.Empty;

        public MiplCloneAndStampController(IResultFactory resultFactory, IMiplImage workingImage)
        {
            _resultFactory = resultFactory;
            _image = PixelBuffer.FromBitmapSource(workingImage.GetImage().GetData());
        }

        private PixelBuffer Image => _image ?? throw new ObjectDisposedException(nameof(MiplCloneAndStampController));

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _radius = brushSetting?.Radius ?? 0;
        }

        /// <summary>
        /// Nothing is stamped, so the mode changes nothing.
        /// </summary>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
        }

        public Point GetClonePoint()
        {
            return _clonePoint;
        }

        public void SetClonePoint(Point clonePoint)
        {
            _clonePoint = clonePoint;
        }

        public Point GetStampPoint()
        {
            return _stampPoint;
        }

        public void SetStampPoint(Point stampPoint)
        {
            _stampPoint = stampPoint;
        }

        public void StartStroke()
        {
            _strokeRect = Rectangle.Empty;
        }

        public void Stroke(Point point)
        {
            var dab = GetDab(point);
            _strokeRect = _strokeRect.IsEmpty ? dab : Rectangle.Union(_strokeRect, dab);
        }

        public void FinishStroke()
        {
        }

        public void CancelStroke()
        {
            _strokeRect = Rectangle.Empty;
        }

        /// <summary>
        /// The area the current stroke covers in the working image.
        /// </summary>
        public Rectangle GetWorkingImageUpdateRect()
        {
            return _strokeRect;
        }

        public void Preview(Point point)
        {
            _previewRect = GetDab(point);
        }

        public void CancelPreview()
        {
            _previewRect = Rectangle.Empty;
        }

        public Rectangle GetPreviewUpdateRect()
        {
            return _previewRect;
        }

        /// <summary>
        /// Maps a rectangle of the working image onto a view of the given size.
        /// </summary>
        public Rectangle GeVisualUpdateRect(Rectangle rect, Size size)
        {
            double scaleX = (double)size.Width / Image.Width;
            double scaleY = (double)size.Height / Image.Height;
            return Rectangle.FromLTRB((int)Math.Floor(rect.Left * scaleX), (int)Math.Floor(rect.Top * scaleY),
                (int)Math.Ceiling(rect.Right * scaleX), (int)Math.Ceiling(rect.Bottom * scaleY));
        }

        /// <summary>
        /// The region of interest of the working image scaled to the size; the final rectangle is
        /// not used.
        /// </summary>
        public IResult<BitmapSource> GetLastResult(Rectangle roi, Size size, Rectangle finalRect)
        {
            return CreateResult(Image.Crop(roi)?.Resize(size).ToBitmapSource());
        }

        public IResult<MiplGLImage> GetLastGLResult(Rectangle roi, Size size, Rectangle finalRect)
        {
            return CreateGLResult(Image.Crop(roi)?.Resize(size));
        }

        public IResult<BitmapSource> GetFullResultLowRes()
        {
            return CreateResult(GetLowResolution().ToBitmapSource());
        }

        public IResult<MiplGLImage> GetFullGLResultLowRes()
        {
            return CreateGLResult(GetLowResolution());
        }

        /// <summary>
        /// The source pixels the stamp would copy under the preview point: the preview area moved
        /// by the offset from the stamp point to the clone point. No image while nothing is
        /// previewed.
        /// </summary>
        public IResult<BitmapSource> GetPreview()
        {
            return CreateResult(GetPreviewSource()?.ToBitmapSource());
        }

        public IResult<MiplGLImage> GetGLPreview()
        {
            return CreateGLResult(GetPreviewSource());
        }

        public IMiplImage GetFullResult()
        {
            return new MiplImage(_resultFactory, Image, null);
        }

        public void Dispose()
        {
            _image = null;
        }

        private Rectangle GetDab(Point point)
        {
            int radius = (int)Math.Ceiling(_radius);
            return new Rectangle((int)Math.Floor(point.X) - radius, (int)Math.Floor(point.Y) - radius, 2 * radius + 1, 2 * radius + 1);
        }

        /// <summary>
        /// Half the working image on each side.
        /// </summary>
        private PixelBuffer GetLowResolution()
        {
            return Image.Resize(new Size(Math.Max(1, Image.Width / 2), Math.Max(1, Image.Height / 2)));
        }

        private PixelBuffer GetPreviewSource()
        {
            if (_previewRect.IsEmpty)
            {
                return null;
            }

            var source = _previewRect;
            source.Offset((int)Math.Round(_clonePoint.X - _stampPoint.X), (int)Math.Round(_clonePoint.Y - _stampPoint.Y));
            return Image.Crop(source);
        }

        private IResult<BitmapSource> CreateResult(BitmapSource source)
        {
            return _resultFactory.CreateResult<BitmapSource>().SetResult(source);
        }

        private IResult<MiplGLImage> CreateGLResult(PixelBuffer pixels)
        {
            return _resultFactory.CreateResult<MiplGLImage>().SetResult(pixels == null ? null : new MiplGLImage(pixels));
        }
    }
}
