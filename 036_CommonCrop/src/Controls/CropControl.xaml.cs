/*
 * Keeps a crop frame as a centre, width, height and turn angle in image pixels, and shows it over
 * the image scaled to fit the layout grid. Each ICrop setter changes that state, refits it with
 * FitCrop (directly or through SetLargestCrop), and then calls PublishAngle and PublishCrop. These
 * write rounded values to the dependency properties and redraw through UpdateView. Fits is the
 * shared test used by both the fitting and the drag handlers. A thumb drag records a snapshot at
 * DragStarted, measures every DragDelta from that snapshot, and clears the handle at
 * DragCompleted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cropping.Enums;
using Cropping.Interfaces;

namespace Common.Crop.Controls
{
    /// <summary>
    /// The crop frame over the image. Sizes and points are kept in pixels of the shown image; the
    /// frame stays upright while the image turns under it by the straighten angle, and the frame
    /// is always kept inside the turned image.
    /// </summary>
    public partial class CropControl : UserControl, ICrop
    {
        /// <summary>
        /// Smallest side, in image pixels, taken by the pixel setters; a resize drag that would go
        /// below it is ignored. FitCrop may still shrink a frame below it.
        /// </summary>
        private const double MinCropSize = 8;

        private BitmapSource _image;
        private double _imageWidth;
        private double _imageHeight;
        /// <summary>
        /// Frame centre in image pixels, kept as a double and rounded only when published.
        /// </summary>
        private Point _center;
        private double _cropWidth;
        private double _cropHeight;
        /// <summary>
        /// Turn of the image in degrees, also written to ImageRotate.Angle.
        /// </summary>
        private double _angle;
        /// <summary>
        /// Width divided by height; NaN leaves the frame's proportions free.
        /// </summary>
        private double _ratio = double.NaN;
        private CropRatioEnum _cropRatio = CropRatioEnum.Free;
        /// <summary>
        /// Last custom numbers given to SetCropRatio, or the frame's size when the lock case copied
        /// it.
        /// </summary>
        private double _customWidth = double.NaN;
        private double _customHeight = double.NaN;
        /// <summary>
        /// Only affects whether the guides show.
        /// </summary>
        private bool _isRotating;

        /// <summary>
        /// Screen units per image pixel, set by UpdateView; drag deltas are divided by it. It stays
        /// 1 until the first layout with an image.
        /// </summary>
        private double _scale = 1;
        /// <summary>
        /// Top-left of the shown image inside LayoutGrid, centring it in the spare space.
        /// </summary>
        private Point _offset;
        /// <summary>
        /// Handle being dragged; the move thumb and the idle state both use Outside.
        /// </summary>
        private PointPositionEnum _dragPosition;
        /// <summary>
        /// Snapshot taken at drag start, so each delta is applied to the starting frame rather than
        /// added up.
        /// </summary>
        private Point _dragStartMouse;
        private Point _dragStartCenter;
        private double _dragStartWidth;
        private double _dragStartHeight;

        /// <summary>
        /// The control only writes these with SetCurrentValue, which keeps any bindings in place.
        /// No change callbacks are registered, so setting them from outside does not move the
        /// frame.
        /// </summary>
        public static readonly DependencyProperty CropWidthInPixelProperty = DependencyProperty.Register("CropWidthInPixel", typeof(int), typeof(CropControl), new PropertyMetadata(0));
        public static readonly DependencyProperty CropHeightInPixelProperty = DependencyProperty.Register("CropHeightInPixel", typeof(int), typeof(CropControl), new PropertyMetadata(0));
        public static readonly DependencyProperty CropCenterInPixelProperty = DependencyProperty.Register("CropCenterInPixel", typeof(System.Drawing.Point), typeof(CropControl), new PropertyMetadata(default(System.Drawing.Point)));
        /// <summary>
        /// Top-left of the frame, rounded separately from the centre.
        /// </summary>
        public static readonly DependencyProperty CropLocationInPixelProperty = DependencyProperty.Register("CropLocationInPixel", typeof(System.Drawing.Point), typeof(CropControl), new PropertyMetadata(default(System.Drawing.Point)));
        public static readonly DependencyProperty CropAngleProperty = DependencyProperty.Register("CropAngle", typeof(double), typeof(CropControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty ImageAngleProperty = DependencyProperty.Register("ImageAngle", typeof(double), typeof(CropControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty CropRatioProperty = DependencyProperty.Register("CropRatio", typeof(CropRatioEnum), typeof(CropControl), new PropertyMetadata(CropRatioEnum.Free));
        public static readonly DependencyProperty CustomRatioWidthProperty = DependencyProperty.Register("CustomRatioWidth", typeof(double), typeof(CropControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty CustomRatioHeightProperty = DependencyProperty.Register("CustomRatioHeight", typeof(double), typeof(CropControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty IsGoldenRatioProperty = DependencyProperty.Register("IsGoldenRatio", typeof(bool), typeof(CropControl), new PropertyMetadata(false));
        public static readonly DependencyProperty CurrentPositionProperty = DependencyProperty.Register("CurrentPosition", typeof(PointPositionEnum), typeof(CropControl), new PropertyMetadata(PointPositionEnum.Outside));
        /// <summary>
        /// Pointer position in LayoutGrid coordinates, not image pixels.
        /// </summary>
        public static readonly DependencyProperty CurrentMousePositionProperty = DependencyProperty.Register("CurrentMousePosition", typeof(Point), typeof(CropControl), new PropertyMetadata(default(Point)));

        public CropControl()
        {
            InitializeComponent();
            // IsGoldenRatio starts false, so the guide rows and columns start in thirds.
            UpdateGuides();
        }

        public int CropWidthInPixel
        {
            get { return (int)GetValue(CropWidthInPixelProperty); }
            set { SetValue(CropWidthInPixelProperty, value); }
        }

        public int CropHeightInPixel
        {
            get { return (int)GetValue(CropHeightInPixelProperty); }
            set { SetValue(CropHeightInPixelProperty, value); }
        }

        public System.Drawing.Point CropCenterInPixel
        {
            get { return (System.Drawing.Point)GetValue(CropCenterInPixelProperty); }
            set { SetValue(CropCenterInPixelProperty, value); }
        }

        public System.Drawing.Point CropLocationInPixel
        {
            get { return (System.Drawing.Point)GetValue(CropLocationInPixelProperty); }
            set { SetValue(CropLocationInPixelProperty, value); }
        }

        public double CropAngle
        {
            get { return (double)GetValue(CropAngleProperty); }
            set { SetValue(CropAngleProperty, value); }
        }

        public double ImageAngle
        {
            get { return (double)GetValue(ImageAngleProperty); }
            set { SetValue(ImageAngleProperty, value); }
        }

        public CropRatioEnum CropRatio
        {
            get { return (CropRatioEnum)GetValue(CropRatioProperty); }
            set { SetValue(CropRatioProperty, value); }
        }

        public double CustomRatioWidth
        {
            get { return (double)GetValue(CustomRatioWidthProperty); }
            set { SetValue(CustomRatioWidthProperty, value); }
        }

        public double CustomRatioHeight
        {
            get { return (double)GetValue(CustomRatioHeightProperty); }
            set { SetValue(CustomRatioHeightProperty, value); }
        }

        public bool IsGoldenRatio
        {
            get { return (bool)GetValue(IsGoldenRatioProperty); }
            set { SetValue(IsGoldenRatioProperty, value); }
        }

        public PointPositionEnum CurrentPosition
        {
            get { return (PointPositionEnum)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }

        public Point CurrentMousePosition
        {
            get { return (Point)GetValue(CurrentMousePositionProperty); }
            set { SetValue(CurrentMousePositionProperty, value); }
        }

        #region ICrop

        public BitmapSource GetSourceImage()
        {
            return _image;
        }

        /// <summary>
        /// A new image starts upright with the largest frame the ratio allows.
        /// </summary>
        public void SetImage(BitmapSource image, System.Drawing.Size imageSize)
        {
            _image = image;
            _imageWidth = imageSize.Width;
            _imageHeight = imageSize.Height;
            // The angle is reset before SetLargestCrop so the frame is fitted to the upright
            // image.
            _angle = 0;
            // Recomputed because Original depends on the new size. For example, 4000 by 3000 with
            // Square gives 1, so the frame becomes 3000 by 3000 in the middle.
            _ratio = GetRatio(_cropRatio, _customWidth, _customHeight);
            SetLargestCrop(new Point(_imageWidth / 2, _imageHeight / 2));
            PublishAngle();
            PublishCrop();
        }

        public void UpdateImage(BitmapSource image)
        {
            // Only the bitmap changes; it is drawn at the stored pixel size, with the frame and
            // angle unchanged.
            _image = image;
            UpdateView();
        }

        /// <summary>
        /// Restores a saved frame. _ratio is left as it is and the restored size is not forced to
        /// it, but FitCrop shrinks or moves the frame if it no longer fits.
        /// </summary>
        public void SetImageData(System.Drawing.Size imageSize, System.Drawing.Size cropSize, double angle, System.Drawing.Point cropCenter)
        {
            _imageWidth = imageSize.Width;
            _imageHeight = imageSize.Height;
            _cropWidth = cropSize.Width;
            _cropHeight = cropSize.Height;
            _center = new Point(cropCenter.X, cropCenter.Y);
            _angle = angle;
            FitCrop();
            PublishAngle();
            PublishCrop();
        }

        public void ResetImageData()
        {
            // Keeps the present ratio and returns to an upright image with the largest frame
            // around the image centre.
            _angle = 0;
            SetLargestCrop(new Point(_imageWidth / 2, _imageHeight / 2));
            PublishAngle();
            PublishCrop();
        }

        /// <summary>
        /// A custom ratio without numbers (the lock button) keeps the frame's present proportions.
        /// </summary>
        public void SetCropRatio(CropRatioEnum cropRatio, double customWidth, double customHeight)
        {
            // Custom with zero, negative or NaN numbers copies the frame. For example, a 3000 by
            // 2000 frame gives ratio 1.5 and stays exactly as it is.
            var isKeepFrame = cropRatio == CropRatioEnum.Custom && !(customWidth > 0 && customHeight > 0);
            if (isKeepFrame)
            {
                customWidth = _cropWidth;
                customHeight = _cropHeight;
            }

            _cropRatio = cropRatio;
            _customWidth = customWidth;
            _customHeight = customHeight;
            _ratio = GetRatio(cropRatio, customWidth, customHeight);
            // A new ratio rebuilds the largest frame around the present centre. Free, or the lock
            // case, leaves the frame untouched.
            if (!double.IsNaN(_ratio) && !isKeepFrame)
            {
                SetLargestCrop(_center);
            }

            // Written back so the lock case shows the frame's own numbers.
            SetCurrentValue(CustomRatioWidthProperty, customWidth);
            SetCurrentValue(CustomRatioHeightProperty, customHeight);
            SetCurrentValue(CropRatioProperty, cropRatio);
            PublishCrop();
        }

        public void SetCropPixelWidth(int width)
        {
            // With ratio 1.5, width 300 gives height 200. Width 5 becomes 8 and gives height 5.33,
            // before FitCrop may shrink both.
            _cropWidth = Math.Max(MinCropSize, width);
            if (!double.IsNaN(_ratio))
            {
                _cropHeight = _cropWidth / _ratio;
            }

            FitCrop();
            PublishCrop();
        }

        public void SetCropPixelHeight(int height)
        {
            // Width follows as height times the ratio; with a free frame only the height changes.
            _cropHeight = Math.Max(MinCropSize, height);
            if (!double.IsNaN(_ratio))
            {
                _cropWidth = _cropHeight * _ratio;
            }

            FitCrop();
            PublishCrop();
        }

        public void SetImageAngle(double angle)
        {
            // Turning can push corners off the image; FitCrop shrinks or moves the frame back.
            _angle = angle;
            FitCrop();
            PublishAngle();
            PublishCrop();
        }

        /// <summary>
        /// While the angle slider is dragged only the view follows; the frame is refitted when
        /// the final angle arrives through SetImageAngle.
        /// </summary>
        public void SetImageAngleProcessing(double angle)
        {
            // _angle is kept so a later UpdateView draws the same turn; nothing is published here.
            _angle = angle;
            ImageRotate.Angle = angle;
        }

        public void SetIsRotating(bool isRotating)
        {
            _isRotating = isRotating;
            UpdateGuides();
        }

        public void SetGoldenRatio(bool isGoldenRatio)
        {
            SetCurrentValue(IsGoldenRatioProperty, isGoldenRatio);
            UpdateGuides();
        }

        #endregion ICrop

        /// <summary>
        /// Width by height of the named ratio; NaN leaves the frame free.
        /// </summary>
        private double GetRatio(CropRatioEnum cropRatio, double customWidth, double customHeight)
        {
            // Original is NaN until the image has a size. Custom is NaN when either number is
            // zero, negative or NaN, since comparisons with NaN are false. Some cases share a
            // value, such as TenbyEight and EIGHTbyTEN_Landscape, both 1.25.
            switch (cropRatio)
            {
                case CropRatioEnum.Original:
                    return _imageWidth > 0 && _imageHeight > 0 ? _imageWidth / _imageHeight : double.NaN;
                case CropRatioEnum.Custom:
                    return customWidth > 0 && customHeight > 0 ? customWidth / customHeight : double.NaN;
                case CropRatioEnum.Square:
                case CropRatioEnum.SQUAREbyINCH:
                    return 1;
                case CropRatioEnum.TenbyEight:
                case CropRatioEnum.EIGHTbyTEN_Landscape:
                    return 10.0 / 8;
                case CropRatioEnum.EIGHTbyTEN:
                    return 8.0 / 10;
                case CropRatioEnum.SevenbyFive:
                    return 7.0 / 5;
                case CropRatioEnum.SevenbyTEN:
                    return 7.0 / 10;
                case CropRatioEnum.SixteenbyNine:
                    return 16.0 / 9;
                case CropRatioEnum.THREEbyTWO:
                    return 3.0 / 2;
                case CropRatioEnum.TwoByThree:
                    return 2.0 / 3;
                case CropRatioEnum.FOURbyFIVE:
                    return 4.0 / 5;
                case CropRatioEnum.FIVEbyFOUR:
                    return 5.0 / 4;
                case CropRatioEnum.FOURbyTHREE:
                case CropRatioEnum.FourByThree:
                    return 4.0 / 3;
                case CropRatioEnum.FIVEbySEVEN:
                    return 5.0 / 7;
                case CropRatioEnum.THREEbyFIVE:
                    return 3.0 / 5;
                case CropRatioEnum.TEENbyTWELVE:
                    return 10.0 / 12;
                case CropRatioEnum.NineByTen:
                    return 9.0 / 10;
                case CropRatioEnum.FiveByTen:
                    return 5.0 / 10;
                default:
                    return double.NaN;
            }
        }

        /// <summary>
        /// The whole image for a free frame, otherwise the largest frame of the ratio; then moved
        /// and shrunk as needed to lie inside the turned image.
        /// </summary>
        private void SetLargestCrop(Point center)
        {
            _center = center;
            _cropWidth = _imageWidth;
            _cropHeight = _imageHeight;
            if (!double.IsNaN(_ratio))
            {
                // An image wider than the ratio keeps full height; otherwise it keeps full width.
                // For 6000 by 4000 with 16:9, 1.5 is not above 1.778, so the frame is 6000 by
                // 3375. With ratio 1 it is 4000 by 4000.
                if (_imageWidth / _imageHeight > _ratio)
                {
                    _cropWidth = _imageHeight * _ratio;
                }
                else
                {
                    _cropHeight = _imageWidth / _ratio;
                }
            }

            // With a non-zero angle the full-size frame overhangs, and FitCrop shrinks it.
            FitCrop();
        }

        /// <summary>
        /// True when every corner of the frame, taken back through the image's turn, lies on the
        /// image.
        /// </summary>
        private bool Fits(Point center, double width, double height)
        {
            // Each corner is taken relative to the image centre and turned by minus the angle into
            // the image's own axes, then compared with half the image size.
            var radians = -_angle * Math.PI / 180;
            var cos = Math.Cos(radians);
            var sin = Math.Sin(radians);
            foreach (var corner in new[] { new Vector(-1, -1), new Vector(1, -1), new Vector(1, 1), new Vector(-1, 1) })
            {
                var x = center.X + corner.X * width / 2 - _imageWidth / 2;
                var y = center.Y + corner.Y * height / 2 - _imageHeight / 2;
                // The half-pixel slack lets frames computed to lie exactly on an edge pass despite
                // rounding. At angle 0, a 100 by 100 frame on a 100 by 100 image has corners at 50
                // and fits.
                if (Math.Abs(x * cos - y * sin) > _imageWidth / 2 + 0.5 || Math.Abs(x * sin + y * cos) > _imageHeight / 2 + 0.5)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shrinks the frame (keeping its proportions) until it would fit around the image centre,
        /// then moves its centre toward the image centre only as far as needed.
        /// </summary>
        private void FitCrop()
        {
            // Keeps the divisions in the scale step away from zero.
            _cropWidth = Math.Max(1, _cropWidth);
            _cropHeight = Math.Max(1, _cropHeight);
            // A frame that already fits is left exactly where it is.
            if (Fits(_center, _cropWidth, _cropHeight))
            {
                return;
            }

            var radians = _angle * Math.PI / 180;
            var cos = Math.Abs(Math.Cos(radians));
            var sin = Math.Abs(Math.Sin(radians));
            // An upright w by h frame spans w|cos|+h|sin| by w|sin|+h|cos| in the image's axes,
            // and the scale fits that span, capped at 1 so the frame never grows. For a 100 by 100
            // image and frame at 45 degrees: 100/141.4 = 0.707, so 70.7 by 70.7.
            var scale = Math.Min(1, Math.Min(_imageWidth / (_cropWidth * cos + _cropHeight * sin), _imageHeight / (_cropWidth * sin + _cropHeight * cos)));
            _cropWidth *= scale;
            _cropHeight *= scale;

            var imageCenter = new Point(_imageWidth / 2, _imageHeight / 2);
            // Bisection on the fraction of the way from the centre to the image centre. The scaled
            // frame fits at fraction 1, and the fitting centres form a convex region, so the
            // fitting fractions form one interval ending at 1. High stays a fitting value.
            double low = 0;
            double high = 1;
            // Thirty halvings narrow the fraction to about one billionth of the distance.
            for (int i = 0; i < 30; i++)
            {
                var middle = (low + high) / 2;
                if (Fits(_center + (imageCenter - _center) * middle, _cropWidth, _cropHeight))
                {
                    high = middle;
                }
                else
                {
                    low = middle;
                }
            }

            // Moves by the smallest fitting fraction found, so the frame moves only as far as
            // needed.
            _center += (imageCenter - _center) * high;
        }

        private void PublishAngle()
        {
            // Both properties always carry the same turn.
            SetCurrentValue(CropAngleProperty, _angle);
            SetCurrentValue(ImageAngleProperty, _angle);
        }

        private void PublishCrop()
        {
            // Each value is rounded on its own with Math.Round, which rounds halves to even, so
            // location and centre can disagree by a pixel. A centre of 50.5 publishes as 50.
            SetCurrentValue(CropWidthInPixelProperty, (int)Math.Round(_cropWidth));
            SetCurrentValue(CropHeightInPixelProperty, (int)Math.Round(_cropHeight));
            SetCurrentValue(CropCenterInPixelProperty, new System.Drawing.Point((int)Math.Round(_center.X), (int)Math.Round(_center.Y)));
            SetCurrentValue(CropLocationInPixelProperty, new System.Drawing.Point((int)Math.Round(_center.X - _cropWidth / 2), (int)Math.Round(_center.Y - _cropHeight / 2)));
            UpdateView();
        }

        private void UpdateView()
        {
            var width = LayoutGrid.ActualWidth;
            var height = LayoutGrid.ActualHeight;
            // Before layout or without an image nothing is drawn; the SizeChanged handler calls
            // this again later.
            if (_image == null || _imageWidth <= 0 || _imageHeight <= 0 || width <= 0 || height <= 0)
            {
                return;
            }

            // Uniform fit. For an 800 by 600 grid and a 4000 by 2000 image, the scale is min(0.2,
            // 0.3) = 0.2, so the image shows at 800 by 400 with offset (0, 100).
            _scale = Math.Min(width / _imageWidth, height / _imageHeight);
            _offset = new Point((width - _imageWidth * _scale) / 2, (height - _imageHeight * _scale) / 2);

            SourceImage.Source = _image;
            SourceImage.Width = _imageWidth * _scale;
            SourceImage.Height = _imageHeight * _scale;
            Canvas.SetLeft(SourceImage, _offset.X);
            Canvas.SetTop(SourceImage, _offset.Y);
            // The image is turned through ImageRotate while the frame rectangle below stays
            // upright.
            ImageRotate.Angle = _angle;

            // Frame rectangle in LayoutGrid coordinates: the image offset plus image-pixel edges
            // times the scale.
            var crop = new Rect(_offset.X + (_center.X - _cropWidth / 2) * _scale, _offset.Y + (_center.Y - _cropHeight / 2) * _scale, _cropWidth * _scale, _cropHeight * _scale);
            Canvas.SetLeft(CropBorder, crop.X);
            Canvas.SetTop(CropBorder, crop.Y);
            CropBorder.Width = crop.Width;
            CropBorder.Height = crop.Height;
            // Shade covers the whole grid except the frame.
            ShadeArea.Data = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(new Rect(0, 0, width, height)), new RectangleGeometry(crop));
        }

        /// <summary>
        /// The guides show while turning or with the golden ratio on; golden splits each side
        /// 0.382 : 0.236 : 0.382, otherwise in thirds.
        /// </summary>
        private void UpdateGuides()
        {
            // Golden star sizes add to 1 (0.382 + 0.236 + 0.382); otherwise 1:1:1 gives thirds.
            var side = IsGoldenRatio ? new GridLength(0.382, GridUnitType.Star) : new GridLength(1, GridUnitType.Star);
            var middle = IsGoldenRatio ? new GridLength(0.236, GridUnitType.Star) : new GridLength(1, GridUnitType.Star);
            GuideColumnLeft.Width = GuideColumnRight.Width = side;
            GuideRowTop.Height = GuideRowBottom.Height = side;
            GuideColumnMiddle.Width = middle;
            GuideRowMiddle.Height = middle;
            // Handle drags show the guides, but a move drag keeps _dragPosition at Outside and so
            // does not.
            GuidesGrid.Visibility = _isRotating || IsGoldenRatio || _dragPosition != PointPositionEnum.Outside ? Visibility.Visible : Visibility.Hidden;
        }

        private void OnLayoutGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateView();
        }

        private void OnLayoutGridMouseMove(object sender, MouseEventArgs e)
        {
            SetCurrentValue(CurrentMousePositionProperty, e.GetPosition(LayoutGrid));
        }

        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = (Thumb)sender;
            // A resize handle's Tag must hold a PointPositionEnum name, or Enum.Parse throws.
            _dragPosition = thumb == MoveThumb ? PointPositionEnum.Outside : (PointPositionEnum)Enum.Parse(typeof(PointPositionEnum), (string)thumb.Tag);
            _dragStartMouse = Mouse.GetPosition(LayoutGrid);
            // Starting frame kept so each delta is applied to it.
            _dragStartCenter = _center;
            _dragStartWidth = _cropWidth;
            _dragStartHeight = _cropHeight;
            SetCurrentValue(CurrentPositionProperty, _dragPosition);
            UpdateGuides();
        }

        /// <summary>
        /// Every delta is measured from the drag start. A step that would leave the image is not
        /// taken, so the frame stops at the image edge.
        /// </summary>
        private void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The pointer's offset from the drag start, turned into image pixels.
            var delta = (Mouse.GetPosition(LayoutGrid) - _dragStartMouse) / _scale;
            if (sender == MoveThumb)
            {
                // The full step is tried first, then its horizontal part, then its vertical part,
                // so the frame slides along an edge it meets. If none fits, the frame stays at its
                // last published place.
                foreach (var step in new[] { delta, new Vector(delta.X, 0), new Vector(0, delta.Y) })
                {
                    if (Fits(_dragStartCenter + step, _cropWidth, _cropHeight))
                    {
                        _center = _dragStartCenter + step;
                        PublishCrop();
                        return;
                    }
                }

                return;
            }

            // Edges of the starting frame, moved only on the sides named by the handle.
            var left = _dragStartCenter.X - _dragStartWidth / 2;
            var right = _dragStartCenter.X + _dragStartWidth / 2;
            var top = _dragStartCenter.Y - _dragStartHeight / 2;
            var bottom = _dragStartCenter.Y + _dragStartHeight / 2;
            // Sides are read from the enum name: a name starting with Top moves the top edge, one
            // ending with Left moves the left edge, and a corner name moves two.
            var position = _dragPosition.ToString();
            var isLeft = position.EndsWith("Left");
            var isRight = position.EndsWith("Right");
            var isTop = position.StartsWith("Top");
            var isBottom = position.StartsWith("Bottom");
            left += isLeft ? delta.X : 0;
            right += isRight ? delta.X : 0;
            top += isTop ? delta.Y : 0;
            bottom += isBottom ? delta.Y : 0;

            // With a ratio, the width drives the height whenever a left or right edge moves. A
            // corner keeps its opposite edge; a side handle keeps the vertical centre. For ratio
            // 1.5, a 300 by 200 frame at (500, 400) dragged right by 60 becomes 360 by 240, with
            // top 280 and bottom 520.
            if (!double.IsNaN(_ratio))
            {
                if (isLeft || isRight)
                {
                    var height = (right - left) / _ratio;
                    if (isTop)
                    {
                        top = bottom - height;
                    }
                    else if (isBottom)
                    {
                        bottom = top + height;
                    }
                    else
                    {
                        top = _dragStartCenter.Y - height / 2;
                        bottom = _dragStartCenter.Y + height / 2;
                    }
                }
                else
                {
                    // A top or bottom handle sets the width from the height, centred on the
                    // starting centre.
                    var width = (bottom - top) * _ratio;
                    left = _dragStartCenter.X - width / 2;
                    right = _dragStartCenter.X + width / 2;
                }
            }

            // Also catches dragging an edge past its opposite, which gives a negative size.
            if (right - left < MinCropSize || bottom - top < MinCropSize)
            {
                return;
            }

            var center = new Point((left + right) / 2, (top + bottom) / 2);
            // Unlike a move, a resize that does not fit is dropped whole, and the frame keeps its
            // last accepted size.
            if (Fits(center, right - left, bottom - top))
            {
                _center = center;
                _cropWidth = right - left;
                _cropHeight = bottom - top;
                PublishCrop();
            }
        }

        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Guides hide again unless rotating or golden ratio keeps them visible.
            _dragPosition = PointPositionEnum.Outside;
            SetCurrentValue(CurrentPositionProperty, PointPositionEnum.Outside);
            UpdateGuides();
        }
    }
}
