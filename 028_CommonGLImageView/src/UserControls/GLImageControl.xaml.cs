using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.GLImageView.ViewModels;
using SharpGL.WPF;

namespace Common.GLImageView.UserControls
{
    /// <summary>
    /// The shared image canvas. The engine's OpenGL textures are drawn through the SharpGL
    /// stand-in, which has no renderer; the rendered bitmaps of the same frames are shown instead,
    /// laid out by the render manager's image state (scale, position, side-by-side compare).
    /// Pointer input goes to the zoom view model of the image view model.
    /// </summary>
    public partial class GLImageControl : UserControl
    {
        private IRenderManager _renderManager;
        private OpenGLContext _openGLContext;

        public GLImageControl()
        {
            InitializeComponent();
        }

        private ZoomImageViewModel ZoomViewModel => (DataContext as GLImageViewModel)?.ZoomImageViewModel as ZoomImageViewModel;

        public void SetRenderManager(IRenderManager renderManager)
        {
            _renderManager = renderManager;
            _openGLContext = AppStorages.OpenGLContext;
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
        }

        private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            Dispatcher.BeginInvoke(new Action(() => LayoutImages(imageStateInfo)));
        }

        /// <summary>
        /// The whole image is placed at the state's scale and moved by its position, centred when
        /// smaller than the view; while comparing, the original takes the left half and the result
        /// the right half.
        /// </summary>
        private void LayoutImages(ImageStateInfo imageStateInfo)
        {
            if (imageStateInfo == null || imageStateInfo.DpiScale <= 0)
            {
                return;
            }

            var scale = imageStateInfo.Scale / imageStateInfo.DpiScale;
            var grid = imageStateInfo.ImagesGridSize;
            var width = imageStateInfo.ImagePixelSize.Width * scale;
            var height = imageStateInfo.ImagePixelSize.Height * scale;
            var offsetX = Math.Max(0, (grid.Width - width) / 2);
            var offsetY = Math.Max(0, (grid.Height - height) / 2);
            var resultLeft = imageStateInfo.IsCompareVisibile ? grid.Width : 0;

            foreach (var image in new[] { CurrentImage, OriginalImage })
            {
                image.Width = width;
                image.Height = height;
            }

            var left = offsetX - imageStateInfo.Position.X * scale;
            var top = offsetY - imageStateInfo.Position.Y * scale;
            CurrentImage.Margin = new Thickness(resultLeft + left, top, 0, 0);
            OriginalImage.Margin = new Thickness(left, top, 0, 0);
            CurrentPartImage.Margin = new Thickness(resultLeft + offsetX, offsetY, 0, 0);
        }

        private void OnImagesGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var zoom = ZoomViewModel;
            if (zoom == null)
            {
                return;
            }

            zoom.AvailableWidth = e.NewSize.Width;
            zoom.AvailableHeight = e.NewSize.Height;
            zoom.ParentGridSizeChangedCommand.Execute();
        }

        private void OnInputMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ZoomViewModel?.MouseLeftButtonDownCommand.Execute(e);
        }

        private void OnInputMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ZoomViewModel?.MouseLeftButtonUpCommand.Execute(e);
        }

        private void OnInputMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ZoomViewModel?.MouseDoubleClickCommand.Execute(e);
        }

        private void OnInputMouseMove(object sender, MouseEventArgs e)
        {
            ZoomViewModel?.MouseMoveCommand.Execute(e);
        }

        private void OnInputMouseEnter(object sender, MouseEventArgs e)
        {
            ZoomViewModel?.MouseEnterCommand.Execute(e);
        }

        private void OnInputMouseLeave(object sender, MouseEventArgs e)
        {
            ZoomViewModel?.MouseLeaveCommand.Execute(e);
        }

        private void OnInputMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ZoomViewModel?.MouseWheelCommand.Execute(e);
        }
    }
}
