/*
 * Turns the gradient band's on-screen geometry into calls on a LinearGradientModel. The view binds
 * CenterPoint, AngleRadians, Blend and ScreenImageSize, then runs GradientChangedCommand with true
 * for a preview or false for an apply. OnGradientChanged scales the centre by the screen size and
 * forwards the values. Cancel undoes the gradient in the model before navigating away. Done only
 * navigates, and the model's NavigateFrom, called from OnNavigateFrom, then saves an applied
 * gradient or cancels an unapplied one.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.LinearGradient.Models;
using Common.MVVM;
using Prism.Commands;

namespace Common.LinearGradient.ViewModels
{
    /// <summary>
    /// The linear gradient mask: the band of 047's gradient tool drawn over the shared image view
    /// previews the mask while it is dragged and applies it when the drag ends; Done keeps it,
    /// Cancel takes it back.
    /// </summary>
    public class LinearGradientViewModel : ObservableItem, INavigateAware
    {
        private readonly LinearGradientModel _model = new LinearGradientModel();
        private readonly IImageViewModel _imageViewModel;
        private bool _isInvert;

        private DelegateCommand<bool?> _gradientChangedCommand;
        private DelegateCommand _doneCommand;
        private DelegateCommand _cancelCommand;

        public LinearGradientViewModel(GLImageView.Views.GLImageView imageView)
        {
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            // Only the shared GradientDone command is routed here.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands.GradientDone.ActionExecute = Done;
        }

        public GLImageView.Views.GLImageView ImageView { get; }

        /// <summary>
        /// The band's centre, angle and blend as the tool measures them on its area (ScreenImageSize).
        /// </summary>
        public Point CenterPoint { get; set; }

        public double AngleRadians { get; set; }

        public double Blend { get; set; }

        public Size ScreenImageSize { get; set; }

        public bool IsInvert
        {
            get => _isInvert;
            set
            {
                if (_isInvert != value)
                {
                    _isInvert = value;
                    RaisePropertyChanged(nameof(IsInvert));
                    // A change of invert is sent as an apply rather than a preview, so the model
                    // marks the gradient applied and saves it on leaving.
                    OnGradientChanged(false);
                }
            }
        }

        /// <summary>
        /// The parameter is nullable; a null one is ignored by OnGradientChanged.
        /// </summary>
        public DelegateCommand<bool?> GradientChangedCommand => _gradientChangedCommand ?? (_gradientChangedCommand = new DelegateCommand<bool?>(OnGradientChanged));

        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(Done));

        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() =>
        {
            // Cancelling first clears the model's applied flag, so the NavigateFrom that follows
            // finds nothing to save; its own cancel then returns early.
            _model.Cancel();
            Done();
        }));

        /// <summary>
        /// Back to the image; leaving saves the gradient.
        /// </summary>
        public void Done()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        public void OnNavigateTo(IImageDocument document)
        {
            _model.NavigateTo(document);
            _imageViewModel.LoadControlSettings(new ControlSettings
            {
                ControlType = NavigationToViewEnum.GradientMask,
                IsCanQuickCompare = true
            });
        }

        public void OnNavigateFrom()
        {
            // The image view settings are reset before the model finishes and frees the brush.
            _imageViewModel.ResetControlSettings();
            _model.NavigateFrom();
        }

        private void OnGradientChanged(bool? isPreview)
        {
            // A zero or negative screen size would make the division below meaningless, so such
            // calls are dropped.
            if (isPreview == null || ScreenImageSize.Width <= 0 || ScreenImageSize.Height <= 0)
            {
                return;
            }

            // Example: CenterPoint (300, 100) on a 600 x 400 area gives (0.5, 0.25). Angle and
            // blend are passed on unscaled.
            var center = new Point(CenterPoint.X / ScreenImageSize.Width, CenterPoint.Y / ScreenImageSize.Height);
            _model.UpdateGradient(center, AngleRadians, Blend, IsInvert, isPreview.Value);
        }
    }
}
