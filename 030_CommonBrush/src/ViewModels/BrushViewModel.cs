using System.Windows;
using System.Windows.Input;
using Common.Brush.Models;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Prism.Commands;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// The brush mode: strokes drawn on the shared image view paint or erase the mask of the
    /// current layer or filter; the toolbar sets the brush and runs the mask commands.
    /// </summary>
    public class BrushViewModel : ObservableItem, INavigateAware
    {
        private readonly BrushModel _model;
        private readonly IImageViewModel _imageViewModel;

        public BrushViewModel(IRenderManager renderManager, ILayersManager layersManager, GLImageView.Views.GLImageView imageView)
        {
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            _model = new BrushModel(renderManager, layersManager);
            ToolBarViewModel = new ToolBarViewModel(_model, renderManager);
            ToolBarViewModel.MaskVisibilityChanged += isVisible => _imageViewModel.IsMaskVisible = isVisible;
        }

        public GLImageView.Views.GLImageView ImageView { get; }

        public ToolBarViewModel ToolBarViewModel { get; }

        /// <summary>
        /// With Shift held the wheel changes the brush size, a standard notch (120) by 12.
        /// </summary>
        public ICommand MouseWheelCommand => new DelegateCommand<MouseWheelEventArgs>(args =>
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                ToolBarViewModel.ChangeBrushSize(args.Delta / 10);
            }
        });

        public void OnNavigateTo(IImageDocument document)
        {
            _model.PartImageCurrentChanged += OnPartImageCurrentChanged;
            _model.NavigateTo(document);
            ToolBarViewModel.OnNavigateTo(document);
            _imageViewModel.LoadControlSettings(new ControlSettings
            {
                ControlType = NavigationToViewEnum.Brush,
                IsCanQuickCompare = true,
                IsCanCompare = false,
                StartDraw = OnStartDraw,
                Drawing = OnDrawing,
                StopDraw = OnStopDraw
            });
        }

        /// <summary>
        /// The strokes stop reaching the brush before it is saved and freed.
        /// </summary>
        public void OnNavigateFrom()
        {
            _imageViewModel.ResetControlSettings();
            ToolBarViewModel.OnNavigateFrom();
            _model.NavigateFrom();
            _model.PartImageCurrentChanged -= OnPartImageCurrentChanged;
            _imageViewModel.PartImageZoom = null;
        }

        private void OnPartImageCurrentChanged(ImageVary imageVary)
        {
            _imageViewModel.PartImageZoom = imageVary;
        }

        private void OnStartDraw(Point point)
        {
            _model.StartStroke();
            _model.Stroke(point);
        }

        private void OnDrawing(Point point)
        {
            _model.Stroke(point);
        }

        private void OnStopDraw()
        {
            _model.StopStroke();
            ToolBarViewModel.RedrawMask();
        }
    }
}
