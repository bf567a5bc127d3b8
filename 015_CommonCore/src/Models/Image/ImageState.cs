/*
 * Holds the zoom and scroll state of the shown image and converts points between view units,
 * device pixels (view units times DpiScale) and image pixels (Position plus the device point minus
 * the centring offset, divided by Scale). Size and orientation changes enter through
 * UpdateImageState, and view changes enter through SetParentGridSize. Both end in ApplyZoom, which
 * refits the image in Fit mode and otherwise re-clamps Position. Every zoom request goes through
 * ZoomScaleToPixel, which clamps the scale and keeps one image point under one device point.
 * Zooming, refitting and Reset raise ImageStateInfoChanged with a clone of the state, while
 * panning raises only PositionChanged.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Vector = System.Windows.Vector;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// View state of the shown image. Scale is screen pixels per image pixel; Position is the
    /// image pixel at the top left of the zoom view. Fit shows the whole image, never enlarged.
    /// </summary>
    public class ImageState : IImageState
    {
        /// <summary>
        /// Each step zoom doubles or halves Scale. From a fit of 0.25 the steps run 0.5, 1, 2, 4
        /// and 8, and 8 is the cap.
        /// </summary>
        private const double ZoomStep = 2d;

        /// <summary>
        /// Reset swaps in a new instance, so a reference taken earlier through ImageStateInfo no
        /// longer follows later changes.
        /// </summary>
        private ImageStateInfo _imageStateInfo = new ImageStateInfo();
        private ImageLoadState _imageLoadState;
        /// <summary>
        /// The size as loaded, before a quarter turn swaps its sides; Reset sets it back to empty.
        /// </summary>
        private Size _fullImageSize;

        public ImageState()
        {
            _imageStateInfo.ZoomMode = GetDefaultZoomMode();
            _imageStateInfo.Scale = 1d;
            _imageStateInfo.FlipRotateInfo = new FlipRotateInfo();
        }

        public ImageStateInfo ImageStateInfo => _imageStateInfo;

        /// <summary>
        /// At most eight device pixels per image pixel.
        /// </summary>
        public double MaxZoom => 8d;

        /// <summary>
        /// GetFitScale never returns more than 1, so this is the fit scale itself, and zooming out
        /// stops once the whole image is in view.
        /// </summary>
        public double MinZoom => Math.Min(GetFitToScreenScale(), 1d);

        public Action<ImageStateInfo> ForceUpdateImageStateInfo { get; set; }

        /// <summary>
        /// PositionChanged, ScaleChanged and ZoomModeChanged come from private setters that fire
        /// only when the value differs. ImagesGridSizeChanged and FitToScreenScaleChanged fire on
        /// every grid update, even when nothing changed.
        /// </summary>
        public event Action<ImageLoadState> ImageLoadStateChanged;
        public event Action<Point> PositionChanged;
        public event Action<double> ScaleChanged;
        public event Action<double> FitToScreenScaleChanged;
        public event Action<ZoomModeEnum> ZoomModeChanged;
        public event Action<bool> IsCompareVisibleChanged;
        public event Action<System.Windows.Size> ImagesGridSizeChanged;
        public event Action ImageUpdating;
        public event Action ImageUpdated;
        public event Action<ImageStateInfo> ImageStateInfoChanged;

        public void SetImageLoadState(ImageLoadState imageLoadState)
        {
            _imageLoadState = imageLoadState;
            ImageLoadStateChanged?.Invoke(imageLoadState);
        }

        public ImageLoadState GetImageLoadState()
        {
            return _imageLoadState;
        }

        public void InitImageState(Size fullImageSize)
        {
            // Keeps the orientation already set, then returns to Fit, the default mode, once the
            // size is known.
            UpdateImageState(fullImageSize, _imageStateInfo.FlipRotateInfo ?? new FlipRotateInfo());
            ZoomModeChange(GetDefaultZoomMode());
        }

        public void LoadMode(System.Windows.Size parentGridSize, bool isUseDpiScale)
        {
            // The DPI flag and grid must be set before the mode is applied, because the fit scale
            // and the centre anchor both come from the DPI-scaled grid.
            _imageStateInfo.SetIsUseDpiScale(isUseDpiScale);
            SetParentGridSize(parentGridSize);
            ZoomModeChange(_imageStateInfo.ZoomMode);
        }

        /// <summary>
        /// A quarter or three-quarter turn swaps the sides of the shown image.
        /// </summary>
        public void UpdateImageState(Size fullImageSize, FlipRotateInfo flipRotateInfo)
        {
            // ImageUpdating fires before any state changes, and ImageUpdated fires after ApplyZoom
            // has settled scale and position.
            ImageUpdating?.Invoke();
            _fullImageSize = fullImageSize;
            _imageStateInfo.FlipRotateInfo = flipRotateInfo ?? new FlipRotateInfo();
            var angle = _imageStateInfo.FlipRotateInfo.Angle;
            // Example: a 4000×3000 file turned by 90 degrees is treated as 3000×4000 for fitting,
            // clamping and point conversions.
            _imageStateInfo.ImagePixelSize = angle == RotationAngle.Rotate90 || angle == RotationAngle.Rotate270
                ? new Size(fullImageSize.Height, fullImageSize.Width)
                : fullImageSize;
            ApplyZoom();
            ImageUpdated?.Invoke();
        }

        public void UpdateImageState(Size fullImageSize, System.Windows.Size parentGridSize, bool isUseDpiScale, FlipRotateInfo flipRotateInfo)
        {
            // Grid and DPI go in first, so the ApplyZoom inside the other overload fits to the new
            // view and not the old one.
            _imageStateInfo.SetIsUseDpiScale(isUseDpiScale);
            SetParentGridSize(parentGridSize);
            UpdateImageState(fullImageSize, flipRotateInfo);
        }

        public void ZoomScaleStepChange(bool isIncrease)
        {
            // ZoomScaleToPixel clamps the result. With a fit scale of 0.3, halving 0.5 gives 0.25,
            // which is raised to 0.3 and switches the mode to Fit.
            ZoomScaleChange(isIncrease ? _imageStateInfo.Scale * ZoomStep : _imageStateInfo.Scale / ZoomStep);
        }

        /// <summary>
        /// The image pixel at the centre of the view stays there.
        /// </summary>
        public void ZoomScaleChange(double scale)
        {
            // The anchor is the middle of the images grid in device pixels. In compare view that
            // grid is only the halved width.
            var grid = _imageStateInfo.ImagesGridSizeWithDpiScale;
            ZoomScaleToPixel(scale, new Point(grid.Width / 2, grid.Height / 2));
        }

        /// <summary>
        /// The image point under the given view point stays under it.
        /// </summary>
        public void ZoomScaleToPointChange(double scale, Point newPosition)
        {
            ZoomScaleToPixel(scale, ToDevice(newPosition));
        }

        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            // Only the sign of the delta counts: any positive value is one doubling and any
            // negative value one halving, whatever its size.
            if (scaleDelta == 0)
            {
                return;
            }

            var scale = scaleDelta > 0 ? _imageStateInfo.Scale * ZoomStep : _imageStateInfo.Scale / ZoomStep;
            ZoomScaleToPointChange(scale, newPosition);
        }

        public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition)
        {
            // Every mode other than Fit means scale 1, anchored at the given point so the pixel
            // under it stays there.
            if (zoomMode == ZoomModeEnum.Fit)
            {
                ZoomModeChange(zoomMode);
                return;
            }

            ZoomScaleToPointChange(1d, newPosition);
        }

        /// <summary>
        /// Centres the view on the given image point.
        /// </summary>
        public void ZoomImageToPoint(Point newZoomPosition)
        {
            // Example: with 1000×800 image pixels visible, asking for (2000, 1500) sets Position
            // to (1500, 1100), clamped like any position.
            var visible = GetVisibleSize();
            SetPosition(new Point(newZoomPosition.X - visible.Width / 2, newZoomPosition.Y - visible.Height / 2));
        }

        /// <summary>
        /// Moves the view by a drag offset in view units from the position the drag started at.
        /// </summary>
        public void MoveImage(Vector offset, Point currentPosition)
        {
            // View units times DpiScale are device pixels, and device pixels divided by Scale are
            // image pixels, so with DpiScale 1.5 and Scale 2 a 100-unit drag moves 75 image
            // pixels. The offset is subtracted from the drag's starting position, so each call
            // passes the whole offset so far.
            var factor = _imageStateInfo.DpiScale / _imageStateInfo.Scale;
            SetPosition(new Point(currentPosition.X - offset.X * factor, currentPosition.Y - offset.Y * factor));
        }

        public void ParentGridSizeChanged(System.Windows.Size size)
        {
            SetParentGridSize(size);
            // A larger view could leave Position past the image's edge until ApplyZoom refits or
            // re-clamps it.
            ApplyZoom();
        }

        public void DpiChanged(double dpi)
        {
            _imageStateInfo.DpiChanged(dpi);
            // The stored parent size goes through SetParentGridSize again, so the images grid is
            // set anew after the DPI change.
            SetParentGridSize(_imageStateInfo.ParentGridSize);
            ApplyZoom();
        }

        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            if (zoomMode == ZoomModeEnum.Fit)
            {
                SetZoomMode(zoomMode);
                ApplyZoom();
                return;
            }

            // Zooms to scale 1 about the view's centre. If the fit scale is already 1 because the
            // image is smaller than the view, the mode comes out as Fit.
            ZoomScaleChange(1d);
        }

        public bool IsCanMoveImage()
        {
            var visible = GetVisibleSize();
            var image = _imageStateInfo.ImagePixelSize;
            // True when the visible part is smaller than the image on either axis, so there is
            // something to scroll to.
            return visible.Width < image.Width || visible.Height < image.Height;
        }

        /// <summary>
        /// The compare view shows the original beside the image, so each gets half the width.
        /// </summary>
        public void SetIsCompareVisible(bool isVisible)
        {
            if (_imageStateInfo.IsCompareVisibile == isVisible)
            {
                return;
            }

            _imageStateInfo.IsCompareVisibile = isVisible;
            IsCompareVisibleChanged?.Invoke(isVisible);
            // Setting the grid again halves or restores its width before the zoom is reapplied.
            SetParentGridSize(_imageStateInfo.ParentGridSize);
            ApplyZoom();
        }

        public IImageState Reset()
        {
            // The view's size and DPI flag survive the reset; image size, position, orientation
            // and zoom go back to their defaults.
            var parentGridSize = _imageStateInfo.ParentGridSize;
            var isUseDpiScale = _imageStateInfo.IsUseDpiScale;
            _imageStateInfo = new ImageStateInfo { ZoomMode = GetDefaultZoomMode(), Scale = 1d, FlipRotateInfo = new FlipRotateInfo() };
            _imageStateInfo.SetIsUseDpiScale(isUseDpiScale);
            _fullImageSize = Size.Empty;
            SetParentGridSize(parentGridSize);
            RaiseImageStateInfoChanged();
            return this;
        }

        public Rectangle GetVisibleImageRect()
        {
            var visible = GetVisibleSize();
            var position = _imageStateInfo.Position;
            return new Rectangle((int)Math.Round(position.X), (int)Math.Round(position.Y), (int)Math.Round(visible.Width), (int)Math.Round(visible.Height));
        }

        public System.Drawing.Point GetImagePointInPixel(Point mousePosition)
        {
            var point = GetImagePoint(mousePosition);
            // Floor rather than a cast, so -0.3 is pixel -1 and not 0, and (10.7, 3.2) is pixel
            // (10, 3).
            return new System.Drawing.Point((int)Math.Floor(point.X), (int)Math.Floor(point.Y));
        }

        public Point GetPixelPointFromImagePoint(Point imagePoint)
        {
            var offset = GetImageOffset();
            var scale = _imageStateInfo.Scale;
            var position = _imageStateInfo.Position;
            // The inverse of GetImagePoint: image to device pixels, then divided by DpiScale, so
            // the result is in view units.
            var device = new Point((imagePoint.X - position.X) * scale + offset.X, (imagePoint.Y - position.Y) * scale + offset.Y);
            return new Point(device.X / _imageStateInfo.DpiScale, device.Y / _imageStateInfo.DpiScale);
        }

        public Point GetImagePoint(Point mousePosition)
        {
            return DeviceToImage(ToDevice(mousePosition));
        }

        public Size GetImageSize()
        {
            return _imageStateInfo.ImagePixelSize;
        }

        /// <summary>
        /// The size in view units that the visible part of the image takes up.
        /// </summary>
        public System.Windows.Size GetPartImageSize()
        {
            var visible = GetVisibleSize();
            // Visible image pixels times Scale are device pixels, and dividing by DpiScale turns
            // them into view units.
            var factor = _imageStateInfo.Scale / _imageStateInfo.DpiScale;
            return new System.Windows.Size(visible.Width * factor, visible.Height * factor);
        }

        public double GetFitToScreenScale()
        {
            return GetFitScale(_imageStateInfo.ImagePixelSize);
        }

        /// <summary>
        /// The quick preview is a quarter of the fitted size on each side.
        /// </summary>
        public Size GetLowImageSize(Size imageSize)
        {
            var fit = GetFitToScreenImageSize(imageSize);
            // Integer division with a floor of 1: a 1000×750 fit gives 250×187, and a 3-pixel side
            // still gives 1.
            return new Size(Math.Max(1, fit.Width / 4), Math.Max(1, fit.Height / 4));
        }

        /// <summary>
        /// The image at the current scale, cut to the view.
        /// </summary>
        public Size GetZoomImageSize(Size imageSize)
        {
            var grid = _imageStateInfo.ImagesGridSizeWithDpiScale;
            // Example: a 4000×3000 image in a 1000×800 grid gives 1000×800 at scale 1 and 1000×750
            // at scale 0.25.
            var width = Math.Min(imageSize.Width * _imageStateInfo.Scale, grid.Width);
            var height = Math.Min(imageSize.Height * _imageStateInfo.Scale, grid.Height);
            return new Size(Math.Max(1, (int)Math.Round(width)), Math.Max(1, (int)Math.Round(height)));
        }

        public Size GetZoomImageSize()
        {
            return GetZoomImageSize(_imageStateInfo.ImagePixelSize);
        }

        public Size GetFitToScreenImageSize(Size imageSize)
        {
            var scale = GetFitScale(imageSize);
            // Example: 4000×3000 in a 1000×800 grid has fit scale 0.25, which gives 1000×750.
            return new Size(Math.Max(1, (int)Math.Round(imageSize.Width * scale)), Math.Max(1, (int)Math.Round(imageSize.Height * scale)));
        }

        public ZoomModeEnum GetDefaultZoomMode()
        {
            return ZoomModeEnum.Fit;
        }

        private double GetFitScale(Size imageSize)
        {
            var grid = _imageStateInfo.ImagesGridSizeWithDpiScale;
            // An unloaded image or an unmeasured view gets scale 1 instead of a division by zero
            // or a negative scale.
            if (imageSize.Width <= 0 || imageSize.Height <= 0 || grid.Width <= 0 || grid.Height <= 0)
            {
                return 1d;
            }

            // The smaller ratio keeps both sides inside the view, and the cap of 1 leaves small
            // images at their own size.
            return Math.Min(1d, Math.Min(grid.Width / imageSize.Width, grid.Height / imageSize.Height));
        }

        private void SetParentGridSize(System.Windows.Size parentGridSize)
        {
            _imageStateInfo.ParentGridSize = parentGridSize;
            // In compare view the width is halved, so a 1600×900 parent gives 800×900 for the
            // image.
            var imagesGridSize = parentGridSize.IsEmpty || !_imageStateInfo.IsCompareVisibile
                ? parentGridSize
                : new System.Windows.Size(parentGridSize.Width / 2, parentGridSize.Height);
            _imageStateInfo.SetImagesGridSize(imagesGridSize);
            ImagesGridSizeChanged?.Invoke(imagesGridSize);
            FitToScreenScaleChanged?.Invoke(GetFitToScreenScale());
        }

        /// <summary>
        /// Fit mode follows the view size; a zoom keeps its scale and only keeps the view inside
        /// the image.
        /// </summary>
        private void ApplyZoom()
        {
            // At the fit scale the whole image is visible, so Position is pinned to the top left.
            if (_imageStateInfo.ZoomMode == ZoomModeEnum.Fit)
            {
                SetScale(GetFitToScreenScale());
                SetPosition(new Point(0, 0));
            }
            else
            {
                SetPosition(_imageStateInfo.Position);
            }

            RaiseImageStateInfoChanged();
        }

        private void ZoomScaleToPixel(double scale, Point devicePoint)
        {
            scale = Math.Max(MinZoom, Math.Min(MaxZoom, scale));
            // The anchor is taken with the old scale, offset and position, before any of them
            // changes.
            var anchor = DeviceToImage(devicePoint);
            // A scale within 1e-9 of the fit scale counts as Fit, so zooming out to the limit goes
            // back to following the view size. Any other scale is stored as Zoom100.
            SetZoomMode(Math.Abs(scale - GetFitToScreenScale()) < 1e-9 ? ZoomModeEnum.Fit : ZoomModeEnum.Zoom100);
            SetScale(scale);
            var offset = GetImageOffset();
            // This solves DeviceToImage(devicePoint) == anchor for Position with the new scale and
            // offset. Example: grid 1000×800, image 4000×3000, fit 0.25 with offset (0, 25);
            // zooming to 1 at (500, 400) anchors image point (2000, 1500) and gives Position
            // (1500, 1100). Near an edge SetPosition clamps, so the anchor can drift.
            SetPosition(new Point(anchor.X - (devicePoint.X - offset.X) / scale, anchor.Y - (devicePoint.Y - offset.Y) / scale));
            RaiseImageStateInfoChanged();
        }

        private Point ToDevice(Point viewPoint)
        {
            return new Point(viewPoint.X * _imageStateInfo.DpiScale, viewPoint.Y * _imageStateInfo.DpiScale);
        }

        private Point DeviceToImage(Point devicePoint)
        {
            var offset = GetImageOffset();
            var scale = _imageStateInfo.Scale;
            var position = _imageStateInfo.Position;
            return new Point(position.X + (devicePoint.X - offset.X) / scale, position.Y + (devicePoint.Y - offset.Y) / scale);
        }

        /// <summary>
        /// An image smaller than the view is centred in it.
        /// </summary>
        private Point GetImageOffset()
        {
            var grid = _imageStateInfo.ImagesGridSizeWithDpiScale;
            var image = _imageStateInfo.ImagePixelSize;
            var scale = _imageStateInfo.Scale;
            // Example: an 800×600 image at scale 1 in a 1000×800 grid has offset (100, 100). An
            // image wider or taller than the grid gets 0 on that axis.
            return new Point(Math.Max(0, (grid.Width - image.Width * scale) / 2), Math.Max(0, (grid.Height - image.Height * scale) / 2));
        }

        /// <summary>
        /// The part of the image, in image pixels, that fits into the view at the current scale.
        /// </summary>
        private System.Windows.Size GetVisibleSize()
        {
            var grid = _imageStateInfo.ImagesGridSizeWithDpiScale;
            var image = _imageStateInfo.ImagePixelSize;
            var scale = _imageStateInfo.Scale;
            // With an empty grid or no scale yet, the whole image counts as visible, so positions
            // clamp to 0.
            if (grid.IsEmpty || scale <= 0)
            {
                return new System.Windows.Size(image.Width, image.Height);
            }

            // Example: a 1000×800 grid at scale 2 shows 500×400 image pixels of a 4000×3000 image.
            return new System.Windows.Size(Math.Min(image.Width, grid.Width / scale), Math.Min(image.Height, grid.Height / scale));
        }

        private void SetPosition(Point position)
        {
            var visible = GetVisibleSize();
            var image = _imageStateInfo.ImagePixelSize;
            // Position runs from 0 to image minus visible on each axis: up to 3000 and 2200 for a
            // 4000×3000 image with 1000×800 visible. When the whole image fits, both bounds are 0.
            var clamped = new Point(
                Math.Max(0, Math.Min(position.X, image.Width - visible.Width)),
                Math.Max(0, Math.Min(position.Y, image.Height - visible.Height)));
            if (clamped == _imageStateInfo.Position)
            {
                return;
            }

            _imageStateInfo.Position = clamped;
            PositionChanged?.Invoke(clamped);
        }

        private void SetScale(double scale)
        {
            if (scale.Equals(_imageStateInfo.Scale))
            {
                return;
            }

            _imageStateInfo.Scale = scale;
            ScaleChanged?.Invoke(scale);
        }

        private void SetZoomMode(ZoomModeEnum zoomMode)
        {
            if (zoomMode == _imageStateInfo.ZoomMode)
            {
                return;
            }

            _imageStateInfo.ZoomMode = zoomMode;
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private void RaiseImageStateInfoChanged()
        {
            // Listeners get the result of Clone, not the live object held in the field.
            ImageStateInfoChanged?.Invoke((ImageStateInfo)_imageStateInfo.Clone());
        }
    }
}
