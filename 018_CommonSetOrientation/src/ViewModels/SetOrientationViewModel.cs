/*
 * Hosts the set-orientation screen: it joins a GL image view, a SetOrientationModel and a toolbar
 * view model. The constructor builds one model and hands that same instance to the toolbar view
 * model, so both view models see the same events and send values to the same model. OnNavigateTo
 * subscribes to the model's events, loads image-view control settings and then navigates the
 * model. OnNavigateFrom undoes these steps. Values from the core come back through the
 * *FromCoreSet events into CenterPoint, BlendDistance and Rotation. ChangedCommand sends those
 * values to the model as a preview or as a committed update.
 */
using System.Windows;
using System.Windows.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Views;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.ImageView.Models;
using Common.MVVM;
using Common.SetOrientation.Models;
using Common.SetOrientation.Views;
using Prism.Commands;

namespace Common.SetOrientation.ViewModels
{
    class SetOrientationViewModel : ObservableItem, INavigateAware
    {
        /// <summary>
        /// Created in the constructor and passed to the toolbar view model in Init, so both work on
        /// this one instance.
        /// </summary>
        private SetOrientationModel _setOrientationModel;

        /// <summary>
        /// X carries the horizontal shift and Y the vertical shift; ChangedCommandExecute passes
        /// them to the model in that order.
        /// </summary>
        private Point _centerPoint;
        private double _rotation;
        private double _blendDistance;

        /// <summary>
        /// Set to true by the image view's StartDraw callback and pulsed by ReinitControl when the
        /// model's layout changes.
        /// </summary>
        private bool _isControlInitialized;

        private Dispatcher _uiDispatcher;
        private double _imageControlWidth;
        private double _imageControlHeight;

        private FrameworkElement _toolbarView;
        private ToolBarSetOrientationViewModel _toolBarViewModel;
        private DelegateCommand<bool?> _сhangedCommand;
        private GLImageView.Views.GLImageView _imageView;
        private IImageViewModel _imageViewModel;
        public ToolBarSetOrientationViewModel ToolBarViewModel
        {
            get { return _toolBarViewModel; }
            set 
            {
                if (_toolBarViewModel != value)
                {
                    _toolBarViewModel = value;
                    RaisePropertyChanged();
                }
            }
        }

        public Point CenterPoint
        {
            get { return _centerPoint; }
            set
            {
                if (_centerPoint != value)
                {
                    _centerPoint = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double BlendDistance
        {
            get { return _blendDistance; }
            set
            {
                if (_blendDistance != value)
                {
                    _blendDistance = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsControlInitialized
        {
            get { return _isControlInitialized; }
            set
            {
                if (_isControlInitialized != value)
                {
                    _isControlInitialized = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DelegateCommand<bool?> ChangedCommand
        {
            get
            {
                // Created on first read and reused after that, so bindings always get the same
                // command object.
                return _сhangedCommand ?? (_сhangedCommand = new DelegateCommand<bool?>(ChangedCommandExecute));
            }
        }

        public GLImageView.Views.GLImageView ImageView
        {
            get
            {
                return _imageView;
            }
            set
            {
                if (_imageView != value)
                {
                    _imageView = value;
                    RaisePropertyChanged();
                }
            }
        }

        public FrameworkElement ToolbarView
        {
            get
            {
                return _toolbarView;
            }

            set
            {
                if (!Equals(_toolbarView, value))
                {
                    _toolbarView = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double ImageControlWidth
        {
            get { return _imageControlWidth; }
            set
            {
                if (_imageControlWidth != value)
                {
                    _imageControlWidth = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double ImageControlHeight
        {
            get { return _imageControlHeight; }
            set
            {
                if (_imageControlHeight != value)
                {
                    _imageControlHeight = value;
                    RaisePropertyChanged();
                }
            }
        }

        public SetOrientationViewModel(IRenderManager renderManager, GLImageView.Views.GLImageView imageView)
        {
            // The DataContext cast throws if the image view's data context is not an
            // IImageViewModel.
            ImageView = imageView.OrThrowIfNull("imageView");
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            _setOrientationModel = new SetOrientationModel(renderManager);
            
            // Init must run after the model is created, because the toolbar view model takes the
            // model and throws on null.
            Init();
        }

        /// <summary>
        /// A null document returns before any handler is added. Each call adds the handlers again,
        /// so every call must be paired with OnNavigateFrom or each event will run its handler
        /// twice.
        /// </summary>
        public void OnNavigateTo(IImageDocument document)
        {
            if (document == null)
                return;

            _setOrientationModel.CurrentLayoutChanged += OnCurrentLayoutChanged;
            _setOrientationModel.PartImageCurrentChanged += OnPartImageCurrentChanged;
            _setOrientationModel.ImageSizeChanged += OnImageSizeChanged;
            _setOrientationModel.OrientationFromCoreSet += OnOrientationFromCoreSet;
            _setOrientationModel.HorShiftFromCoreSet += OnHorShiftFromCoreSet;
            _setOrientationModel.VertShiftFromCoreSet += OnVertShiftFromCoreSet;
            _setOrientationModel.BlendFromCoreSet += OnBlendFromCoreSet;
            _setOrientationModel.RotationFromCoreSet += OnRotationFromCoreSet;
            _toolBarViewModel.OnNavigateTo();

            // Handlers are attached before NavigateTo, so events the model raises while it
            // navigates already reach both view models.
            _setOrientationModel.NavigateTo(document);
            _imageViewModel.LoadControlSettings(CreateControlSettings());
        }

        /// <summary>
        /// Removing a handler that was never added does nothing in C#, so this is harmless after an
        /// OnNavigateTo that returned early on a null document.
        /// </summary>
        public void OnNavigateFrom()
        {
            _setOrientationModel.NavigateFrom();
            _toolBarViewModel.OnNavigateFrom();
            _imageViewModel.ResetControlSettings();

            _setOrientationModel.CurrentLayoutChanged -= OnCurrentLayoutChanged;
            _setOrientationModel.PartImageCurrentChanged -= OnPartImageCurrentChanged;
            _setOrientationModel.ImageSizeChanged -= OnImageSizeChanged;
            _setOrientationModel.OrientationFromCoreSet -= OnOrientationFromCoreSet;
            _setOrientationModel.HorShiftFromCoreSet -= OnHorShiftFromCoreSet;
            _setOrientationModel.VertShiftFromCoreSet -= OnVertShiftFromCoreSet;
            _setOrientationModel.BlendFromCoreSet -= OnBlendFromCoreSet;
            _setOrientationModel.RotationFromCoreSet -= OnRotationFromCoreSet;
            // Clears the part-image zoom that OnPartImageCurrentChanged may have set, so it does
            // not carry over into the next module.
            _imageViewModel.PartImageZoom = null;
        }

        private void Init()
        {
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            // Chooses the toolbar layout for the running application. Both layouts get the same
            // toolbar view model as their data context.
            switch (ApplicationHelper.Instance.AppInfo.ApplicationID)
            {
                case ApplicationIDEnum.Aurora2018:
                    ToolbarView = new ToolBarSetOrientationAuroraView();
                    break;
                case ApplicationIDEnum.Sydalin3:
                case ApplicationIDEnum.SydalinFlex:
                case ApplicationIDEnum.Sydalin4:
                    ToolbarView = new ToolBarSetOrientationSydalinView();
                    break;
            }
            
            _toolBarViewModel = new ToolBarSetOrientationViewModel(_setOrientationModel);
            ToolbarView.DataContext = _toolBarViewModel;
        }

        /// <summary>
        /// A null parameter does nothing. True sends the current values to the model as a preview.
        /// False commits them. The order is horizontal shift, vertical shift, blend, rotation.
        /// </summary>
        private void ChangedCommandExecute(bool? isPreview)
        {
            if (!isPreview.HasValue)
                return;

            if (isPreview.Value)
                _setOrientationModel.PreviewUpdateOrientation(_centerPoint.X, _centerPoint.Y, _blendDistance, _rotation);
            else
                _setOrientationModel.UpdateOrientation(_centerPoint.X, _centerPoint.Y, _blendDistance, _rotation);
        }

        private IControlSettings CreateControlSettings()
        {
            // Disables both compare modes and starts zoomed to fit. OnStartDraw is handed over as
            // the callback the image view calls when drawing starts.
            var controlSettings = new ControlSettings
            {
                ControlType = NavigationToViewEnum.SetOrientation,
                IsCanQuickCompare = false,
                IsCanCompare = false,
                StartZoomMode = ZoomModeEnum.Fit,
                StartDraw = OnStartDraw
            };

            return controlSettings;
        }

        private void OnCurrentLayoutChanged()
        {
            ReinitControl();
        }

        /// <summary>
        /// If the flag is false, it goes to true and then back to false, which raises two change
        /// notifications. If it is true, it only goes to false, because the second assignment
        /// changes nothing.
        /// </summary>
        private void ReinitControl()
        {
            IsControlInitialized = !IsControlInitialized;
            IsControlInitialized = false;
        }

        /// <summary>
        /// Height is set before width, and each change raises its own notification.
        /// </summary>
        private void OnImageSizeChanged(Size size)
        {
            ImageControlHeight = size.Height;
            ImageControlWidth = size.Width;
        }

        private void OnPartImageCurrentChanged(ImageVary imageVary)
        {
            _imageViewModel.PartImageZoom = imageVary;
        }

        /// <summary>
        /// One core update sets the centre, the blend and the rotation together. Each one raises a
        /// notification only if its value changed.
        /// </summary>
        private void OnOrientationFromCoreSet(double hShift, double vShift, double blend, double angle)
        {
            CenterPoint = new Point(hShift, vShift);
            BlendDistance = blend;
            Rotation = angle;
        }

        /// <summary>
        /// Keeps the current Y value. For example, with a centre of (10, 20) and hShift 5, the new
        /// centre is (5, 20).
        /// </summary>
        private void OnHorShiftFromCoreSet(double hShift)
        {
            CenterPoint = new Point(hShift, CenterPoint.Y);
        }
        private void OnVertShiftFromCoreSet(double vShift)
        {
            CenterPoint = new Point(CenterPoint.X, vShift);
        }

        private void OnBlendFromCoreSet(double blend)
        {
            BlendDistance = blend;
        }

        private void OnRotationFromCoreSet(double angle)
        {
            Rotation = angle;
        }

        /// <summary>
        /// The point argument is ignored. Only the start of drawing matters here.
        /// </summary>
        private void OnStartDraw(Point point)
        {
            IsControlInitialized = true;
        }
    }
}
