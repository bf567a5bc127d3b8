/*
 * Code-behind for a preview control that positions its image through the ScaleImage and
 * TransformImage transforms, driven by bound dependency properties. When the bitmap is smaller
 * than the reported pixel size, InitImage derives a fill factor: the applied scale is enlarged by
 * it, and a matrix shrinks the zoom position by it. Changes to Image or ImagePixelSize rebuild
 * both and reapply the scale and translation, while changes to Scale or ZoomPosition reapply only
 * their own transform. The remaining properties have no change callbacks here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Native.Models;
using Sydalin.PreviewImage.Models;
using Common.Infrastructure.Enums;

namespace Sydalin.PreviewImage.UserControls
{
  /// <summary>
  /// Interaction logic for FitToScreenPreview.xaml
  /// </summary>
  public partial class FitToScreenPreview
  {
    public static readonly DependencyProperty ImageIsVisibleProperty = DependencyProperty.Register("ImageIsVisible", typeof(bool), typeof(FitToScreenPreview), new UIPropertyMetadata(false));

    public static readonly DependencyProperty OriginalImageIsVisibleProperty = DependencyProperty.Register("OriginalImageIsVisible", typeof(bool), typeof(FitToScreenPreview), new UIPropertyMetadata(false));

    public static readonly DependencyProperty SplitterImageIsVisibleProperty = DependencyProperty.Register("SplitterImageIsVisible", typeof(bool), typeof(FitToScreenPreview), new UIPropertyMetadata(false));

    public static readonly DependencyProperty ZoomModeProperty = DependencyProperty.Register("ZoomMode", typeof(ZoomModeEnum), typeof(FitToScreenPreview), new UIPropertyMetadata(ZoomModeEnum.Fit));

    /// <summary>
    /// Registered with only a callback, so its default is 0, which gives a zero scale until a value
    /// is bound.
    /// </summary>
    public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(FitToScreenPreview), new UIPropertyMetadata(OnScalePropertyChanged));

    public static readonly DependencyProperty RotateProperty = DependencyProperty.Register("Rotate", typeof(double), typeof(FitToScreenPreview));

    /// <summary>
    /// Defaults to Size.Empty, which InitImage treats as an unknown size.
    /// </summary>
    public static readonly DependencyProperty ImagePixelSizeProperty = DependencyProperty.Register("ImagePixelSize", typeof(Size), typeof(FitToScreenPreview), new UIPropertyMetadata(Size.Empty, OnImagePixelSizeChanged));

    public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(FitToScreenPreview), new UIPropertyMetadata(0.0));

    public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(FitToScreenPreview), new UIPropertyMetadata(0.0));

    public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(BitmapSource), typeof(FitToScreenPreview), new UIPropertyMetadata((object)null, OnImageChanged));

    public static readonly DependencyProperty OriginalImageProperty = DependencyProperty.Register("OriginalImage", typeof(BitmapSource), typeof(FitToScreenPreview), new UIPropertyMetadata(null));

    public static readonly DependencyProperty ZoomPositionProperty = DependencyProperty.Register("ZoomPosition", typeof(Point), typeof(FitToScreenPreview), new UIPropertyMetadata((object)default(Point), OnZoomPositionChanged));

    public static readonly DependencyProperty DummyLineWidthProperty = DependencyProperty.Register("DummyLineWidth", typeof(double), typeof(FitToScreenPreview), new UIPropertyMetadata(0.0));

    /// <summary>
    /// Ratio of the real pixel size to the bitmap's size; it is 1 unless the bitmap is smaller in
    /// some dimension.
    /// </summary>
    private double _fillScale = 1;

    /// <summary>
    /// A pure 1/_fillScale scaling that maps ZoomPosition into the bitmap's units.
    /// </summary>
    private Matrix _fillMatrix = Matrix.Identity;

    public FitToScreenPreview()
    {
      InitializeComponent();
    }

    public bool ImageIsVisible
    {
      get { return (bool)GetValue(ImageIsVisibleProperty); }
      set { SetValue(ImageIsVisibleProperty, value); }
    }

    public bool OriginalImageIsVisible
    {
      get { return (bool)GetValue(OriginalImageIsVisibleProperty); }
      set { SetValue(OriginalImageIsVisibleProperty, value); }
    }

    public bool SplitterImageIsVisible
    {
      get { return (bool)GetValue(SplitterImageIsVisibleProperty); }
      set { SetValue(SplitterImageIsVisibleProperty, value); }
    }

    public ZoomModeEnum ZoomMode
    {
      get { return (ZoomModeEnum)GetValue(ZoomModeProperty); }
      set { SetValue(ZoomModeProperty, value); }
    }

    public Size ImagePixelSize
    {
      get { return (Size)GetValue(ImagePixelSizeProperty); }
      set { SetValue(ImagePixelSizeProperty, value); }
    }

    public double ImageWidth
    {
      get { return (double)GetValue(ImageWidthProperty); }
      set { SetValue(ImageWidthProperty, value); }
    }

    public double ImageHeight
    {
      get { return (double)GetValue(ImageHeightProperty); }
      set { SetValue(ImageHeightProperty, value); }
    }

    public BitmapSource Image
    {
      get { return (BitmapSource)GetValue(ImageProperty); }
      set { SetValue(ImageProperty, value); }
    }

    public BitmapSource OriginalImage
    {
      get { return (BitmapSource)GetValue(OriginalImageProperty); }
      set { SetValue(OriginalImageProperty, value); }
    }

    public Point ZoomPosition
    {
      get { return (Point)GetValue(ZoomPositionProperty); }
      set { SetValue(ZoomPositionProperty, value); }
    }

    public double Scale
    {
      get { return (double)GetValue(ScaleProperty); }
      set { SetValue(ScaleProperty, value); }
    }

    public double Rotate
    {
      get { return (double)GetValue(RotateProperty); }
      set { SetValue(RotateProperty, value); }
    }

    public double DummyLineWidth
    {
      get { return (double)GetValue(DummyLineWidthProperty); }
      set { SetValue(DummyLineWidthProperty, value); }
    }

    private static void OnImagePixelSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as FitToScreenPreview)?.InitImage();
    }

    private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as FitToScreenPreview)?.InitImage();
    }

    private static void OnScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as FitToScreenPreview)?.CalculateScale();
    }

    private static void OnZoomPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as FitToScreenPreview)?.CalculatePosition();
    }

    private void InitImage()
    {
      // Reset first so that a missing image or size leaves scale 1 and identity; the early return
      // below does not reapply the transforms, so they keep their last values.
      _fillScale = 1;
      _fillMatrix = Matrix.Identity;

      if (Image == null || ImagePixelSize == Size.Empty)
      {
        return;
      }

      // Image.Width and Height are in device-independent units, so the bitmap's DPI affects this
      // test. Example: a 1000x750 bitmap for 4000x3000 pixels gives Min(4, 4) = 4; for 4000x2000
      // pixels it gives Min(4, 2.67) = 2.67.
      if (Image.Width < ImagePixelSize.Width ||
          Image.Height < ImagePixelSize.Height)
      {
        _fillScale = Math.Min(ImagePixelSize.Width/Image.Width, ImagePixelSize.Height/Image.Height);
        // Matrix.Scale multiplies into the existing matrix, so starting from Identity keeps the
        // result a pure 1/_fillScale scaling.
        _fillMatrix = Matrix.Identity;
        _fillMatrix.Scale(1/_fillScale, 1/_fillScale);
      }
      else
      {
        _fillScale = 1;
      }

      CalculateScale();
      CalculatePosition();
    }

    private void CalculateScale()
    {
      // Example: Scale 0.5, _fillScale 4 and MonitorInfo.ScaleDpi 1.25 give 0.5 * 4 / 1.25 = 1.6
      // on both axes.
      ScaleImage.ScaleX = Scale * _fillScale / MonitorInfo.ScaleDpi;
      ScaleImage.ScaleY = Scale * _fillScale / MonitorInfo.ScaleDpi;
    }

    private void CalculatePosition()
    {
      // With _fillScale 4, the matrix scales by 0.25, so a ZoomPosition of (800,-400) becomes a
      // translation of (200,-100).
      var p = _fillMatrix.Transform(ZoomPosition);
      TransformImage.X = p.X;
      TransformImage.Y = p.Y;
    }
  }
}
