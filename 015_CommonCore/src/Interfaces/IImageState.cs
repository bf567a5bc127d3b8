 /*
  * Declares the view state of a displayed image: zoom limits and mode, pan position, load state,
  * and conversions between mouse, image and pixel coordinates. Callers give the full image size
  * through InitImageState or UpdateImageState and the host grid size through LoadMode or
  * ParentGridSizeChanged. They then drive the view through the Zoom and Move members. Load state
  * changes are published through ImageLoadStateChanged. ForceUpdateImageStateInfo is a settable
  * callback that receives an ImageStateInfo.
  */
 using System;
using System.Windows;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.Core.Enums;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Windows.Point;

namespace Common.Core.Interfaces
{
    public interface IImageState
    {
        ImageStateInfo ImageStateInfo { get; }

        double MaxZoom { get; }

        double MinZoom { get; }

        event Action<ImageLoadState> ImageLoadStateChanged;

        Action<ImageStateInfo> ForceUpdateImageStateInfo { get; set; }

        void SetImageLoadState(ImageLoadState imageLoadState);

        ImageLoadState GetImageLoadState();

        void InitImageState(Size fullImageSize);

        void LoadMode(System.Windows.Size parentGridSize, bool isUseDpiScale);

        void UpdateImageState(Size fullImageSize, FlipRotateInfo flipRotateInfo);

        /// <summary>
        /// Mixes two size types: the image size is System.Drawing.Size with integer fields, and the
        /// parent grid is System.Windows.Size with double fields. The using alias makes a bare Size
        /// mean the integer one throughout this interface.
        /// </summary>
        void UpdateImageState(Size fullImageSize, System.Windows.Size parentGridSize, bool isUseDpiScale, FlipRotateInfo flipRotateInfo);

        void ZoomScaleStepChange(bool isIncrease);

        void ZoomScaleChange(double scale);

        void ZoomScaleToPointChange(double scale, Point newPosition);

        /// <summary>
        /// Overload of the double-scale version that takes an int scaleDelta instead of an absolute
        /// scale. Both take the point to zoom toward.
        /// </summary>
        void ZoomScaleToPointChange(int scaleDelta, Point newPosition);

        void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition);

        void ZoomImageToPoint(Point newZoomPosition);

        void MoveImage(Vector offset, Point currentPosition);

        void ParentGridSizeChanged(System.Windows.Size size);

        void DpiChanged(double dpi);

        void ZoomModeChange(ZoomModeEnum zoomMode);

        bool IsCanMoveImage();

        void SetIsCompareVisible(bool isVisible);

        /// <summary>
        /// Returns an IImageState, so callers should keep the returned instance rather than assume
        /// the call acted in place.
        /// </summary>
        IImageState Reset();

        Rectangle GetVisibleImageRect();

        System.Drawing.Point GetImagePointInPixel(Point mousePosition);

        Point GetPixelPointFromImagePoint(Point imagePoint);

        Point GetImagePoint(Point mousePosition);

        Size GetImageSize();

        System.Windows.Size GetPartImageSize();

        double GetFitToScreenScale();

        Size GetLowImageSize(Size imageSize);

        Size GetZoomImageSize(Size imageSize);

        Size GetZoomImageSize();

        Size GetFitToScreenImageSize(Size imageSize);

        ZoomModeEnum GetDefaultZoomMode();
    }
}
