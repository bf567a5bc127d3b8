/*
 * Backs the radial gradient mask editor: the view binds the ellipse's centre, angle and inner and
 * outer sizes to these properties, and GradientChangedCommand turns them into image-relative
 * values for RadialGradientModel. OnNavigateTo stores the document and hooks the model's size and
 * zoom-part events; OnNavigateFrom undoes these steps and clears the document again. The mask
 * commands read the stored document, so they work only between those two calls. Changes to
 * inversion and mask visibility go straight on to the model and the shared image view model.
 */
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.RadialGradient.Models;
using Prism.Commands;

namespace Common.RadialGradient.ViewModels
{
    /// <summary>
    /// The radial gradient mask: the ellipse drawn over the shared image view previews the mask
    /// while it is dragged and applies it when the drag ends; leaving saves it with a history step.
    /// </summary>
    public class RadialGradientViewModel : ObservableItem, INavigateAware
    {
        private readonly RadialGradientModel _model;
        private readonly IImageViewModel _imageViewModel;
        private IImageDocument _document;
        private Point _centerPoint;
        private double _angleRadians;
        private Size _innerControlSize;
        private Size _outerControlSize;
        private Size _screenImageSize;
        private bool _isInvert;
        private bool _isMaskVisible;

        private DelegateCommand<bool?> _gradientChangedCommand;
        private DelegateCommand _clearMaskCommand;
        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _pasteMaskCommand;
        private DelegateCommand _doneCommand;

        public RadialGradientViewModel(IRenderManager renderManager, ILayersManager layersManager, GLImageView.Views.GLImageView imageView)
        {
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            // The view's DataContext must already be an IImageViewModel; any other type makes this
            // cast throw.
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            _model = new RadialGradientModel(renderManager, layersManager);
            // The shared Radial Done command runs DoneCommand, so the mediator's command and the
            // view's own button both navigate back to the Move view.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands.RadialDone.ActionExecute = DoneCommand.Execute;
        }

        public GLImageView.Views.GLImageView ImageView { get; }

        public Point CenterPoint
        {
            get => _centerPoint;
            set
            {
                // Each setter raises PropertyChanged only on a real change, so rebinding the same
                // value sends no notification.
                if (_centerPoint != value)
                {
                    _centerPoint = value;
                    RaisePropertyChanged(nameof(CenterPoint));
                }
            }
        }

        public double AngleRadians
        {
            get => _angleRadians;
            set
            {
                if (_angleRadians != value)
                {
                    _angleRadians = value;
                    RaisePropertyChanged(nameof(AngleRadians));
                }
            }
        }

        public Size InnerControlSize
        {
            get => _innerControlSize;
            set
            {
                if (_innerControlSize != value)
                {
                    _innerControlSize = value;
                    RaisePropertyChanged(nameof(InnerControlSize));
                }
            }
        }

        public Size OuterControlSize
        {
            get => _outerControlSize;
            set
            {
                if (_outerControlSize != value)
                {
                    _outerControlSize = value;
                    RaisePropertyChanged(nameof(OuterControlSize));
                }
            }
        }

        /// <summary>
        /// The size the image takes on screen; the ellipse is measured against it.
        /// </summary>
        public Size ScreenImageSize
        {
            get => _screenImageSize;
            // Only OnImageSizeChanged sets it, from the model's ImageSizeChanged event.
            private set
            {
                if (_screenImageSize != value)
                {
                    _screenImageSize = value;
                    RaisePropertyChanged(nameof(ScreenImageSize));
                }
            }
        }

        public bool IsInvert
        {
            get => _isInvert;
            set
            {
                if (_isInvert != value)
                {
                    _isInvert = value;
                    RaisePropertyChanged(nameof(IsInvert));
                    // The model is told only when the value actually changes, after the view has
                    // been notified.
                    _model.SetMaskInvert(value);
                }
            }
        }

        public bool IsMaskVisible
        {
            get => _isMaskVisible;
            set
            {
                if (_isMaskVisible != value)
                {
                    _isMaskVisible = value;
                    RaisePropertyChanged(nameof(IsMaskVisible));
                    // The shared image view model is switched first. The model then starts or
                    // stops receiving mask data to match.
                    _imageViewModel.IsMaskVisible = value;
                    if (value)
                    {
                        _model.StartReceiveMask();
                    }
                    else
                    {
                        _model.StopReceiveMask();
                    }
                }
            }
        }

        public DelegateCommand<bool?> GradientChangedCommand => _gradientChangedCommand ?? (_gradientChangedCommand = new DelegateCommand<bool?>(OnGradientChanged));

        /// <summary>
        /// CurrentLayout is read when the command runs, not when it is created. _document is null
        /// outside navigation, so these commands need OnNavigateTo to have run first.
        /// </summary>
        public DelegateCommand ClearMaskCommand => _clearMaskCommand ?? (_clearMaskCommand = new DelegateCommand(() => _model.ClearMask(_document.CurrentLayout.ID)));

        public DelegateCommand InvertMaskCommand => _invertMaskCommand ?? (_invertMaskCommand = new DelegateCommand(() => _model.InvertMask(_document.CurrentLayout.ID)));

        public DelegateCommand FillMaskCommand => _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(() => _model.FillMask(_document.CurrentLayout.ID)));

        public DelegateCommand CopyMaskCommand => _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(() => _model.CopyMask(_document.CurrentLayout.ID)));

        public DelegateCommand PasteMaskCommand => _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(() => _model.PasteMask(_document.CurrentLayout.ID)));

        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move)));

        public void OnNavigateTo(IImageDocument document)
        {
            _document = document;
            // The handlers are attached before model.NavigateTo, so size or part-image events
            // raised while the model navigates are not missed.
            _model.ImageSizeChanged += OnImageSizeChanged;
            _model.PartImageCurrentChanged += OnPartImageCurrentChanged;
            _model.NavigateTo(document);
            // Quick compare is allowed in this mode, and full compare is turned off.
            _imageViewModel.LoadControlSettings(new ControlSettings
            {
                ControlType = NavigationToViewEnum.RadialMask,
                IsCanQuickCompare = true,
                IsCanCompare = false
            });
        }

        public void OnNavigateFrom()
        {
            // Reverses OnNavigateTo. The handlers are detached so the model no longer calls into
            // this view model. PartImageZoom is cleared so the image view keeps no part image from
            // this mode.
            _imageViewModel.ResetControlSettings();
            _model.NavigateFrom();
            _model.ImageSizeChanged -= OnImageSizeChanged;
            _model.PartImageCurrentChanged -= OnPartImageCurrentChanged;
            _imageViewModel.PartImageZoom = null;
            _document = null;
        }

        /// <summary>
        /// The engine takes the centre as a share of the image's width and height and the radii
        /// as shares of its width; the aspect ratio is the ellipse's height by its width.
        /// </summary>
        private void OnGradientChanged(bool? isPreview)
        {
            var size = ScreenImageSize;
            // A zero image size would turn the divisions below into Infinity or NaN, and a zero
            // outer width would break the aspect ratio. In those cases nothing is sent to the
            // model.
            if (size.Width <= 0 || size.Height <= 0 || OuterControlSize.Width <= 0)
            {
                return;
            }

            _model.SetGradientChanged(true);
            // Example: the image is 800×600 on screen and the centre is at (400, 150), giving
            // (0.5, 0.25). An inner width of 200 gives a radius of 200 / 2 / 800 = 0.125. An outer
            // size of 400×200 gives a radius of 0.25 and an aspect ratio of 0.5.
            var center = new Point(CenterPoint.X / size.Width, CenterPoint.Y / size.Height);
            var innerRadius = (float)(InnerControlSize.Width / 2 / size.Width);
            var outerRadius = (float)(OuterControlSize.Width / 2 / size.Width);
            // Only the outer ellipse's proportions are sent; the inner ellipse's height is not
            // used.
            var axesAspectRatio = (float)(OuterControlSize.Height / OuterControlSize.Width);
            _model.UpdateGradient(center, AngleRadians, innerRadius, outerRadius, axesAspectRatio, isPreview);
        }

        private void OnImageSizeChanged(Size size)
        {
            ScreenImageSize = size;
        }

        private void OnPartImageCurrentChanged(ImageVary imageVary)
        {
            // Passes the model's current part image on to the shared image view.
            _imageViewModel.PartImageZoom = imageVary;
        }
    }
}
