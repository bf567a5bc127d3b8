/*
 * Turns mouse, touch-manipulation and wheel input on the preview into pan and zoom calls on the
 * render manager's image state. A mouse drag starts on button-down, is tracked in Move against the
 * last pointer position, and ends on button-up, with _isImageMoving gating every Move. Mouse
 * panning starts only in Zoom100 mode and only when the image state allows moving, and a
 * double-click navigates to the crop view. Touch steps are split into panning or pinch-zooming by
 * how far the step's scale departs from 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Core.Interfaces.ImageView;

namespace Sydalin.PreviewImage.Models
{
  public class MoveModel
  {
    private readonly IRenderManager _renderManager;
    /// <summary>
    /// Holds the last pointer position relative to the event source; Move takes its difference from
    /// the new position as the pan delta and then replaces it, so each delta is incremental.
    /// </summary>
    private Point _mousePosition;
    private bool _isImageMoving;

    public MoveModel(IRenderManager renderManager)
    {
      _renderManager = renderManager;
    }

    #region Public Methods

    public void LoadControlSettings(IControlSettings controlSettings)
    {
      // StartZoomMode is nullable; when it is unset, the current zoom mode is kept.
      if (controlSettings.StartZoomMode != null)
      {
        ZoomModeChange((ZoomModeEnum)controlSettings.StartZoomMode);
      }
    }

    public void ResetControlSettings()
    {
    }

    public void StartMove(ZoomModeEnum zoomMode, ManipulationStartedEventArgs args)
    {
      // The touch path only sets the flag; unlike the mouse path, it checks neither the zoom mode
      // nor IsCanMoveImage.
      _isImageMoving = true;
    }

    public void StartMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
    {
      var model = args.Source as Control;
      // The press position is recorded before any early return, so a later drag is measured from
      // this press.
      _mousePosition = args.GetPosition(model);

      // A double-click navigates but does not return, so the drag checks below still run.
      if (args.ClickCount == 2)
      {
        NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Crop);
      }

      if (zoomMode != ZoomModeEnum.Zoom100)
      {
        return;
      }

      if (!IsCanMoveImage())
      {
        return;
      }

      // Capturing the mouse keeps move and up events coming after the pointer leaves the control;
      // if the capture fails, no drag starts.
      if (model != null && model.CaptureMouse())
      {
        _isImageMoving = true;
      }
    }

    public void StopMove()
    {
      _isImageMoving = false;
    }

    public void StopMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
    {
      // Mouse-up in other modes is ignored, matching StartMove, which only begins mouse drags in
      // Zoom100.
      if (zoomMode != ZoomModeEnum.Zoom100)
      {
        return;
      }

      var model = args.Source as Control;
      if (model != null)
      {
        _isImageMoving = false;
        if (model.IsMouseCaptured)
        {
          model.ReleaseMouseCapture();
        }
      }
    }

    public void Move(Point currentImagePosition, MouseEventArgs args)
    {
      if (!_isImageMoving)
      {
        return;
      }

      if (args.Source is Control model)
      {
        var newPosition = args.GetPosition(model);
        // Example: a press at (100,50) followed by a move to (110,45) pans by (10,-5); the next
        // Move then measures from (110,45).
        MoveImage(newPosition - _mousePosition, currentImagePosition);

        _mousePosition = newPosition;
      }
    }

    public void HandleManipulation(Point position, ManipulationDeltaEventArgs args, bool isPaintingMode = false)
    {
      if (args.Source is Control)
      {
        // Averages the X and Y scale factors of this step; a value of 1 means the step does not
        // zoom.
        double deltaScaleValue = (args.DeltaManipulation.Scale.X + args.DeltaManipulation.Scale.Y) / 2;
        // In painting mode, a step within 7% of scale 1, such as 1.05, counts as a pan only, so a
        // slight spread of the fingers does not zoom while painting.
        if (Math.Abs(deltaScaleValue - 1) < 0.07 & isPaintingMode)
        {
          if (args.DeltaManipulation.Translation != new Vector())
          {
            MoveImage(args.DeltaManipulation.Translation, position);
          }

          return;
        }
        else if (Math.Abs(deltaScaleValue - 1) > 0.005)
        {
          ZoomScaleToPointChange(deltaScaleValue, args.ManipulationOrigin);
          return;
        }
        else if (args.DeltaManipulation.Translation != new Vector() && args.Manipulators.Count() == 1)
        {
          MoveImage(args.DeltaManipulation.Translation, position);
        }

      }
    }

    private void ZoomScaleToPointChange(double scale, Point manipulationOrigin)
    {
      _renderManager.ImageState.ZoomScaleToPointChange(scale, manipulationOrigin);
    }

    private void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
    {
      _renderManager.ImageState.ZoomScaleToPointChange(scaleDelta, newPosition);
    }

    public void ZoomToPoint(MouseWheelEventArgs args)
    {
      var model = args.Source as Control;
      if (model != null)
      {
        Point newPosition = args.GetPosition(model);

        // The raw, unscaled wheel Delta goes to the int overload, and ImageState decides how much
        // to zoom for it.
        ZoomScaleToPointChange(args.Delta, newPosition);
      }
    }

    #endregion Public Methods



    #region Private Methods

    /// <summary>
    /// Toggles the zoom mode: from Fit it zooms to 100% at the given point, from Zoom100 it returns
    /// to Fit, and any other mode is left unchanged.
    /// </summary>
    private void RaiseZoomModeChangeEvent(ZoomModeEnum zoomMode, Point newPosition)
    {
      switch (zoomMode)
      {
        case ZoomModeEnum.Fit:
          ZoomToPointWithZoomModeChange(ZoomModeEnum.Zoom100, newPosition);
          break;
        case ZoomModeEnum.Zoom100:
          ZoomModeChange(ZoomModeEnum.Fit);
          break;
      }
    }

    private void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newZoomPosition)
    {
      _renderManager.ImageState.ZoomToPointWithZoomModeChange(zoomMode, newZoomPosition);
    }

    private void ZoomModeChange(ZoomModeEnum zoomMode)
    {
      _renderManager.ImageState.ZoomModeChange(zoomMode);
    }

    private void MoveImage(Vector vector, Point currentImagePosition)
    {
      _renderManager.ImageState.MoveImage(vector, currentImagePosition);
    }

    private bool IsCanMoveImage()
    {
      return _renderManager.ImageState.IsCanMoveImage();
    }

    #endregion Private Methods
  }
}
