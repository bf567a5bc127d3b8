// Stand-in for the native image engine's clone-and-stamp tool over a working image. A stroke
// copies hard round dabs of the working image from the clone point's side (the stroke point moved
// by the offset from the stamp point to the clone point) onto the stroke point; it keeps the area
// a stroke covers and answers with views of the working image. Points are on the whole image laid
// out at the scale of the view last drawn, the radius a share of the image's shorter side. In
// erase mode a stroke puts back the working image as it was made.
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
        private readonly PixelBuffer _original;
        private PixelBuffer _image;
        private PixelBuffer _strokeStart;
        private BrushModeEnum _brushMode;
        private Rectangle _viewRegion;
        private Size _viewSize;
        private float _radius;
        private Point _clonePoint;
        private Point _stampPoint;
        private Rectangle _strokeRect = Rectangle.Empty;
        private Rectangle _previewRect = Rectangle.Empty;

        public MiplCloneAndStampController(IResultFactory resultFactory, IMiplImage workingImage)
        {
            _resultFactory = resultFactory;
            _original = PixelBuffer.FromBitmapSource(workingImage.GetImage().GetData());
            _image = _original.Crop(new Rectangle(System.Drawing.Point.Empty, _original.Size));
            _viewRegion = new Rectangle(System.Drawing.Point.Empty, _image.Size);
            _viewSize = _image.Size;
        }

        private PixelBuffer Image => _image ?? throw new ObjectDisposedException(nameof(MiplCloneAndStampController));

        /// <summary>
        /// Working image pixels a view pixel.
        /// </summary>
        private double ViewScale => (double)_viewRegion.Width / _viewSize.Width;

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _radius = brushSetting?.Radius ?? 0;
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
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
            _strokeStart = Image.Crop(new Rectangle(System.Drawing.Point.Empty, Image.Size));
        }

        public void Stroke(Point point)
        {
            var dab = GetDab(point);
            _strokeRect = _strokeRect.IsEmpty ? dab : Rectangle.Union(_strokeRect, dab);
            bool isErase = _brushMode == BrushModeEnum.ERASER;
            var source = isErase ? _original : _strokeStart ?? Image;
            int offsetX = isErase ? 0 : (int)Math.Round((_clonePoint.X - _stampPoint.X) * ViewScale);
            int offsetY = isErase ? 0 : (int)Math.Round((_clonePoint.Y - _stampPoint.Y) * ViewScale);
            double radius = dab.Width / 2.0;
            for (int y = Math.Max(0, dab.Top); y < Math.Min(Image.Height, dab.Bottom); y++)
            {
                for (int x = Math.Max(0, dab.Left); x < Math.Min(Image.Width, dab.Right); x++)
                {
                    int sourceX = x + offsetX, sourceY = y + offsetY;
                    bool isInDab = (x + 0.5 - dab.X - radius) * (x + 0.5 - dab.X - radius) + (y + 0.5 - dab.Y - radius) * (y + 0.5 - dab.Y - radius) <= radius * radius;
                    if (isInDab && sourceX >= 0 && sourceY >= 0 && sourceX < source.Width && sourceY < source.Height)
                    {
                        Buffer.BlockCopy(source.Pixels, sourceY * source.Stride + sourceX * 4, Image.Pixels, y * Image.Stride + x * 4, 4);
                    }
                }
            }
        }

        public void FinishStroke()
        {
            _strokeStart = null;
        }

        public void CancelStroke()
        {
            if (_strokeStart != null)
            {
                _image = _strokeStart;
            }

            _strokeStart = null;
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
            _viewRegion = roi.IsEmpty ? _viewRegion : roi;
            _viewSize = size.IsEmpty ? _viewRegion.Size : size;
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

        /// <summary>
        /// The square around the point, in working image pixels.
        /// </summary>
        private Rectangle GetDab(Point point)
        {
            double scale = ViewScale;
            int radius = (int)Math.Ceiling(_radius * Math.Min(Image.Width, Image.Height));
            return new Rectangle((int)Math.Floor(point.X * scale) - radius, (int)Math.Floor(point.Y * scale) - radius, 2 * radius + 1, 2 * radius + 1);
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
            source.Offset((int)Math.Round((_clonePoint.X - _stampPoint.X) * ViewScale), (int)Math.Round((_clonePoint.Y - _stampPoint.Y) * ViewScale));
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
