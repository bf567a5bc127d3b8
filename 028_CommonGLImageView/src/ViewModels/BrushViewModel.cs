/*
 * Turns touch and mouse input on a grid control into brush-stroke calls on a BrushModel built from
 * the render manager. A start call finds the Image inside the control's parent Grid and keeps it
 * in _zoomElement. While that field is set, mouse moves are reported as drawing, at positions
 * relative to that image. A stop call clears the field and ends the stroke. Enter and Leave keep a
 * separate _moveElement, so moves made with no stroke under way are reported as plain movement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Common.MVVM.Helper;

namespace Common.GLImageView.ViewModels
{
    public class BrushViewModel : ObservableItem, IBrushViewModel
    {
        /// <summary>
        /// Non-null from a start call until the matching stop; MoveMouse and both StopBrush
        /// overloads test it to decide whether a stroke is in progress.
        /// </summary>
        private readonly BrushModel _brushModel;
        private FrameworkElement _zoomElement;
        /// <summary>
        /// Set by Enter and cleared by Leave; MoveMouse uses it only when no stroke is active.
        /// </summary>
        private FrameworkElement _moveElement;

        public Action StartMoveImage;
        public Action StopMoveImage;

        public BrushViewModel(IRenderManager renderManager)
        {
            _brushModel = new BrushModel(renderManager);
        }

        public void LoadControlSettings(IControlSettings controlSettings)
        {
            _brushModel.LoadModel(controlSettings);
        }

        public void ResetControlSettings()
        {
            _brushModel.UnloadModel();
        }

        public void StartBrush(ZoomModeEnum zoomMode, ManipulationStartedEventArgs args)
        {
            if (args.Source is Control mainGrid)
            {
                _zoomElement = GetZoomElement(mainGrid);
                // An image with zero width or height has no layout yet, so the stroke only starts
                // once the image has a real size.
                if (_zoomElement != null && _zoomElement.ActualWidth != 0 && _zoomElement.ActualHeight != 0)
                    _brushModel.RaiseStartDraw(args.ManipulationOrigin);
            }
        }

        public void StartBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args, NavigationToViewEnum ctrlType)
        {
            // A double click returns here in every view except FaceTune, so elsewhere it never
            // begins a stroke.
            if (args.ClickCount == 2 && ctrlType != NavigationToViewEnum.FaceTune)
                return;

            if (!(args.Source is Control mainGrid)) return;

            _zoomElement = GetZoomElement(mainGrid);

            if (_zoomElement == null || _zoomElement.ActualHeight == 0 || _zoomElement.ActualWidth == 0)
                return;
            // Capturing the mouse keeps move and button-up events coming to this grid even if the
            // pointer leaves it mid-stroke; if capture fails, no start is raised.
            if (_zoomElement != null && mainGrid.CaptureMouse())
            {
                var point = args.GetPosition(_zoomElement);

                _brushModel.RaiseStartDraw(point);
            }
        }

        public void StopBrush(ZoomModeEnum zoomMode, ManipulationCompletedEventArgs args)
        {
            if (_zoomElement != null && args.Source is Control)
            {
                _zoomElement = null;
                _brushModel.RaiseStopDraw();
            }
        }

        public void StopBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            if (_zoomElement != null)
            {
                if (!(args.Source is Control mainGrid)) return;

                // Releases the capture taken by the mouse StartBrush before the stroke state is
                // cleared.
                mainGrid.ReleaseMouseCapture();
                _zoomElement = null;
                _brushModel.RaiseStopDraw();
            }
        }

        public void MoveMouse(Point currentImagePosition, MouseEventArgs args)
        {
            if (_zoomElement != null)
            {
                var point = args.GetPosition(_zoomElement);
                _brushModel.RaiseDrawing(point);
            }
            else if (_moveElement != null)
            {
                var point = args.GetPosition(_moveElement);
                _brushModel.RaiseMoving(point);
            }
        }

        public void HandleManipulation(Point position, ManipulationDeltaEventArgs args)
        {
            if (args.Source is Control)
                if (args.DeltaManipulation.Translation != default(Vector))
                {
                    _brushModel.RaiseStartDraw(args.ManipulationOrigin);
                    var point = args.ManipulationOrigin;
                    _brushModel.RaiseDrawing(point);
                }
        }

        public void Enter(Point currentImagePosition, MouseEventArgs args)
        {
            if (!(args.Source is Control mainGrid))
                return;

            _moveElement = GetZoomElement(mainGrid);
        }

        public void Leave(Point currentImagePosition, MouseEventArgs args)
        {
            _moveElement = null;
        }

        private FrameworkElement GetZoomElement(Control mainGrid)
        {
            if (mainGrid == null)
                return null;

            // The brush target is the Image found under the control's parent Grid, not the control
            // itself, so every reported point is in that image's coordinates.
            var zoomElement = UIHelper.FindChild<Image>(mainGrid.Parent as Grid);
            return zoomElement;
        }
    }
}
