/*
 * Pans and zooms the image from mouse, wheel and touch input through a MoveModel built on the
 * render manager. Each change is bracketed with ImageStartChange and ImageStopChange on the shared
 * part-image model. A mouse press records the position; in Zoom100 mode it also captures the mouse
 * and starts a drag. Each Move then sends the offset since the last point and stores the new one,
 * and the release frees the capture. A double click toggles between Fit and Zoom100 instead. Touch
 * deltas are split into zoom by average scale and pan by translation.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.Infrastructure.Enums;
using Common.MVVM;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

namespace Common.GLImageView.ViewModels
{
    public class MoveViewModel : ObservableItem, IMoveViewModel
    {
        private readonly MoveModel _moveModel;
        private readonly IPartImageModel _partImageModel;
        /// <summary>
        /// Last pointer position relative to the grid; it is set on press and after every drag
        /// step, so each Move sends only the offset since the previous event.
        /// </summary>
        private Point _mousePosition;
        private bool _isImageMoving;

        public MoveViewModel(IRenderManager renderManager, IPartImageModel partImageModel)
        {
            _partImageModel = partImageModel;
            _moveModel = new MoveModel(renderManager);
        }

        public void LoadControlSettings(IControlSettings controlSettings)
        {
            // The start mode is applied only when present; otherwise the move model keeps whatever
            // mode it already has.
            if (controlSettings.StartZoomMode != null)
            {
                _moveModel.ZoomModeChange((ZoomModeEnum)controlSettings.StartZoomMode);
            }
        }

        public void ResetControlSettings()
        {

        }

        public void StartMove(ZoomModeEnum zoomMode, ManipulationStartedEventArgs args)
        {
            _isImageMoving = true;
        }

        public void StartMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            var mainGrid = args.Source as Control;
            // Recorded before the double-click check, because StartZoom reads the zoom point from
            // this field rather than from its arguments.
            _mousePosition = args.GetPosition(mainGrid);

            if (args.ClickCount == 2)
            {
                StartZoom(zoomMode, args);
                return;
            }

            // Dragging to pan starts only in Zoom100 mode (zoomed in) and only when the move model
            // allows it.
            if (zoomMode != ZoomModeEnum.Zoom100) return;

            if (!_moveModel.IsCanMoveImage())
                return;

            if (mainGrid != null && mainGrid.CaptureMouse())
                _isImageMoving = true;

            _partImageModel.ImageStartChange();
        }

        public void StartZoom(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            // The mode switch is bracketed by start and stop change calls, so the part image is
            // updated once for the whole zoom.
            _partImageModel.ImageStartChange();
            RaiseZoomModeChangeEvent(zoomMode, _mousePosition);
            _partImageModel.ImageStopChange();
        }

        /// <summary>
        /// Parameterless stop with no capture to release; it ends the touch path begun by the
        /// ManipulationStarted overload.
        /// </summary>
        public void StopMove()
        {
            _isImageMoving = false;
            _partImageModel.ImageStopChange();
        }

        public void StopMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            // Only Zoom100 mode starts a drag with capture, so in any other mode there is nothing to
            // release.
            if (zoomMode != ZoomModeEnum.Zoom100)
                return;

            if (args.Source is Control mainGrid)
            {
                _isImageMoving = false;

                if (mainGrid.IsMouseCaptured)
                {
                    mainGrid.ReleaseMouseCapture();
                    _partImageModel.ImageStopChange();
                }
            }
        }

        public void Move(Point currentImagePosition, System.Windows.Input.MouseEventArgs args)
        {
            if (!_isImageMoving) return;
            
            if (!(args.Source is Control mainGrid)) return;

            var point = args.GetPosition(mainGrid);
            // Example: press at (100,100) and move to (110,95); the translation sent is (10,-5),
            // and the next move is measured from (110,95).
            var translation = point - _mousePosition;

            _moveModel.MoveImage(translation, currentImagePosition);
           
            _mousePosition = point;

            _partImageModel.ImageStartChange();
        }

        public void HandleManipulation(Point position, ManipulationDeltaEventArgs args, bool isPaintingMode = false)
        {
            if (args.Source is Control)
            {
                // Average of this delta's X and Y scale, where 1 means no pinch. Example: 1.10 and
                // 1.06 give 1.08.
                var d = (args.DeltaManipulation.Scale.X + args.DeltaManipulation.Scale.Y) / 2;
                var delta = d;
                // In painting mode, a scale within 0.07 of 1 counts as a pan only, and the method
                // returns even when the translation is zero. Example: 1.05 gives 0.05 < 0.07, so
                // no zoom happens.
                if (System.Math.Abs(delta - 1) < 0.07 &&
                    isPaintingMode)
                {

                    if (args.DeltaManipulation.Translation != default(Vector))
                    {
                        _moveModel.MoveImage(args.DeltaManipulation.Translation, position);
                        _partImageModel.ImageStartChange();
                    }

                    return;
                }

                // Otherwise any scale more than 0.005 away from 1 zooms about the manipulation
                // origin. Example: 1.08 zooms by 1.08 and skips panning for this delta.
                if (System.Math.Abs(delta - 1) > 0.005)
                {
                    _moveModel.ZoomScaleToPointChange(delta, args.ManipulationOrigin);
                    _partImageModel.ImageStartChange();
                    return;
                }

                // A pan outside painting mode needs exactly one manipulator, so a two-finger
                // gesture with scale near 1 changes nothing.
                if (args.DeltaManipulation.Translation != default(Vector) && args.Manipulators.Count() == 1)
                {
                    _moveModel.MoveImage(args.DeltaManipulation.Translation, position);
                    _partImageModel.ImageStartChange();
                    return;
                }
            }
        }

        public void ZoomToPoint(MouseWheelEventArgs args)
        {
            if (args.Source is Control mainGrid)
            {
                var newPosition = args.GetPosition(mainGrid);
                // Receives the raw wheel Delta, typically ±120 per notch, not a scale factor like
                // the one the touch path passes.
                _moveModel.ZoomScaleToPointChange(args.Delta, newPosition);
            }
        }
        
        /// <summary>
        /// A double click switches modes: Fit zooms in to Zoom100 at the point, and Zoom100
        /// goes back to Fit. Other modes are ignored.
        /// </summary>
        private void RaiseZoomModeChangeEvent(ZoomModeEnum zoomMode, Point newPosition)
        {
            switch (zoomMode)
            {
                case ZoomModeEnum.Fit:
                    _moveModel.ZoomToPointWithZoomModeChange(ZoomModeEnum.Zoom100, newPosition);
                    break;
                case ZoomModeEnum.Zoom100:
                    _moveModel.ZoomModeChange(ZoomModeEnum.Fit);
                    break;
            }
        }
    }
}
