/*
 * Creates and caches the WPF views and view models that navigation switches between in the main
 * image area and the right panel, all through one process-wide instance. Initialize must be called
 * first. It stores the DAM container and the activation callback, resolves the context-menu
 * factory, and builds the shared view models that the view getters hand to views. Gallery,
 * Preview, Crop, Transform, Login and the right-panel views are built once and reused. Move,
 * Picker and the other tool views are rebuilt on every request. Every view built through
 * GetGLImageView shares one GLImageView bound to a single GLImageViewModel.
 */
using System;
using System.Windows;
using Common.Brush.Views;
using Common.CloneAndStamp.Views;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Crop.Views;
using Common.DodgeBurn.Views;
using Common.Erase.Views;
using Common.Filters.Interfaces;
using Common.GLImageView.ViewModels;
using Common.GLImageView.Views;
using Common.Hand.ViewModels;
using Common.Hand.Views;
using Common.ImageView.Models;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.LinearGradient.Views;
using Common.Login.Views;
using Common.PlaceCenter.Views;
using Common.RadialGradient.Views;
using Common.SetOrientation.Views;
using Common.SunRays.Views;
using Common.Transform.Views;
using JetBrains.Annotations;
using Sydalin.Core.Containers;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Gallery.ViewModels;
using Sydalin.DAM.Gallery.Views;
using Sydalin.DAM.Info.ViewModels;
using InfoView = Sydalin4.RightPanel.Views.InfoView;
using Sydalin.DAM.Library.ViewModels;
using Sydalin.DAM.Library.Views;
using Sydalin.Filters.Interfaces;
using Sydalin.MainContent.Enums;
using Sydalin.PreviewImage.Models;
using Sydalin.PreviewImage.ViewModels;
using Sydalin.PreviewImage.Views;
using Sydalin.RightPanel.ViewModels;
using Sydalin.RightPanel.Views;
using Unity;

namespace Sydalin.DAM.MainContent.Models.Factories
{
	public class NavigationFactory
	{
        /// <summary>
        /// Serialises creation of the singleton inside Instance.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Assigned once by Instance and never cleared.
        /// </summary>
        private static NavigationFactory _instance;
        /// <summary>
        /// Null until Initialize runs; the preview view, the GL image view and both hand view
        /// models read it.
        /// </summary>
        private DAMContainer _container;
        private DAMLoader _loader;
        private IImageReaderWrapper _imageReader;
        private IImageLoader _imageLoader;

        private FrameworkElement _login;

        private FrameworkElement _libraryView;

        /// <summary>
        /// View fields filled lazily serve as caches; the tool fields that GetImageModeView
        /// reassigns hold only the most recently built view.
        /// </summary>
        private FrameworkElement _developView;
        private FrameworkElement _infoView;
        private FrameworkElement _galleryView;
        private FrameworkElement _handModule;
        private FrameworkElement _brushModule;
        private FrameworkElement _gradientMask;
        private FrameworkElement _radialMask;
        private FrameworkElement _cropModule;
        private FrameworkElement _dodgeBurn;
        private FrameworkElement _erase;
        private FrameworkElement _cloneAndStamp;
        private FrameworkElement _sunRays;
        private FrameworkElement _setOrientation;
        private FrameworkElement _placeCenter;
        private FrameworkElement _transform;

        private FrameworkElement _previewImage;

        //Sharing View Models
        private GalleryViewModel _galleryViewModel;
        /// <summary>
        /// The hand view models outlive the HandViews rebuilt for Move and Picker, so each new view
        /// gets the same view model.
        /// </summary>
        private LibraryViewModel _libraryViewModel;
        private HandViewModel _handViewModel;
        private HandViewModel _pickerViewModel;
 
        private Common.Infrastructure.MenuItems.IContextMenuItemsFactory _imageMenuItemsFactory;
 

        /// <summary>
        /// Stays null until the first GetGLImageView call.
        /// </summary>
        [CanBeNull]
        private GLImageView _glImageView;
        /// <summary>
        /// Handed to the trial view when it is first built.
        /// </summary>
        private Action _checkActivationSuccess;
        private GLImageViewModel _glImageViewModel;
        private InfoViewModel _infoViewModel;
        private RightPanelViewModel _developViewModel;

        /// <summary>
        /// Private, so Instance is the only way to obtain a factory.
        /// </summary>
        private NavigationFactory()
        {
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test keeps two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static NavigationFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new NavigationFactory();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// A second call replaces the dependencies and rebuilds the shared view models, but views
        /// already cached keep the view models they were built with.
        /// </summary>
        public void Initialize(DAMContainer container, DAMLoader loader, Action checkActivationSuccess, IImageReaderWrapper imageReader, IImageLoader imageLoader)
        {
            _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
            _imageLoader = imageLoader.OrThrowIfNull(nameof(imageLoader));
            _container = container.OrThrowIfNull(nameof(container));
            _loader = loader.OrThrowIfNull(nameof(loader));
            _checkActivationSuccess = checkActivationSuccess.OrThrowIfNull(nameof(checkActivationSuccess));
            
            // Resolved once here so the preview and hand view models all receive the same
            // context-menu factory.
            _imageMenuItemsFactory = ApplicationEnvironment.IOContainer.Instance.Resolve<IContextMenuItemsFactory>();

            // InitModules reads _container, so it has to run after the assignments above.
            InitModules();
        }

        /// <summary>
        /// Returns null for None and for any value without a case. Crop and Transform are cached
        /// and do not use the GL image view. The other tool cases wrap the shared GLImageView in a
        /// new view on every call and overwrite their field.
        /// </summary>
        public FrameworkElement GetImageModeView(NavigationToViewEnum mode)
        {
            FrameworkElement res = null;

            switch (mode)
            {
                case NavigationToViewEnum.Login:
                    // The Login mode is served by the trial view.
                    res = GetTrialView();
                    break;
                case NavigationToViewEnum.Move:
                    res = GetSingleImageViewModule();
                    break;
                case NavigationToViewEnum.Picker:
                    res = GetPickerModule();
                    break;
                case NavigationToViewEnum.Brush:
                    _brushModule = new BrushView(GetGLImageView());
                    res = _brushModule;
                    break;
                case NavigationToViewEnum.GradientMask:
                    _gradientMask = new LinearGradientView(GetGLImageView());
                    res = _gradientMask;
                    break;
                case NavigationToViewEnum.RadialMask:
                    _radialMask = new RadialGradientView(GetGLImageView());
                    res = _radialMask;
                    break;
                case NavigationToViewEnum.Crop:
                    // Built on the first Crop request and returned as-is afterwards.
                    res = _cropModule ?? (_cropModule = new CropImageView());
                    break;
                case NavigationToViewEnum.DodgeBurn:
                    _dodgeBurn = new DodgeBurnView(GetGLImageView());
                    res = _dodgeBurn;
                    break;
                case NavigationToViewEnum.Erase:
                    _erase = new EraseView(GetGLImageView());
                    res = _erase;
                    break;
                case NavigationToViewEnum.Clone:
                    _cloneAndStamp = new CloneAndStampView(GetGLImageView());
                    res = _cloneAndStamp;
                    break;
                case NavigationToViewEnum.SunRays:
                    _sunRays = new SunRaysView(GetGLImageView());
                    res = _sunRays;
                    break;
                case NavigationToViewEnum.SetOrientation:
                    _setOrientation = new SetOrientationView(GetGLImageView());
                    res = _setOrientation;
                    break;
                case NavigationToViewEnum.PlaceCenter:
                    _placeCenter = new PlaceCenterView(GetGLImageView());
                    res = _placeCenter;
                    break;
                case NavigationToViewEnum.Transform:
                    res = _transform ?? (_transform = new TransformView());
                    break;

                case NavigationToViewEnum.Gallery:
                    res = GetGalleryView();
                    break;
                case NavigationToViewEnum.Preview:
                    res = GetPreviewImageView();
                    break;
                case NavigationToViewEnum.None:
                    break;

            }

            return res;
        }

        private FrameworkElement GetGalleryView()
        {
            // The view model is normally already set by InitModules and is resolved here only when
            // it is still null.
            if (_galleryView == null)
            {
                if (_galleryViewModel == null)
                {
                    _galleryViewModel = ApplicationEnvironment.IOContainer.Instance.Resolve<GalleryViewModel>();
                }

                _galleryView = new GalleryView(_galleryViewModel);
            }

            return _galleryView;
        }

        private FrameworkElement GetPreviewImageView()
        {
            if (_previewImage == null)
            {
                // The preview pipeline is assembled from the container's preview, render, task,
                // prediction and storage services on first use only.
                var previewImageModel = new PreviewImageModel(
                    _container.PreviewManager,
                    _container.RenderManager,
                    _container.TaskManager,
                    _container.PreviewPredictionService,
                    _container.Storage);
                var previewImageViewModel = new PreviewImageViewModel(_imageMenuItemsFactory, _container.RenderManager, _container.UIDispatcher, previewImageModel);
               _previewImage = new PreviewImageView(previewImageViewModel);
            }

            return _previewImage;
        }

        /// <summary>
        /// Returns null for any panel value without a case; each of the three panels is cached
        /// after its first creation.
        /// </summary>
        public FrameworkElement GetRightPanelView(NavigationToViewRightPanelEnum mode)
        {
            FrameworkElement res = null;
            switch (mode)
            {
                case NavigationToViewRightPanelEnum.Library:
                    res = GetLibraryView();
                    break;
                case NavigationToViewRightPanelEnum.Develop:
                    res = GetDevelopView();
                    break;
                case NavigationToViewRightPanelEnum.Info:
                    res = GetInfoView();
                    break;
                
            }

            return res;
        }

        /// <summary>
        /// Gallery gets null and every other mode gets the shared gallery view model; for example,
        /// Move returns the same _galleryViewModel the gallery view uses.
        /// </summary>
        public object GetLeftPanelViewModel(NavigationToViewEnum mode)
        {
            if (mode == NavigationToViewEnum.Gallery)
            {
                return null;
            }

            if (_galleryViewModel == null)
            {
                _galleryViewModel = ApplicationEnvironment.IOContainer.Instance.Resolve<GalleryViewModel>();
            }

            return _galleryViewModel;
        }

        /// <summary>
        /// Creates the view models that views receive later; the develop panel is built with both
        /// filter factories resolved from the container.
        /// </summary>
        private void InitModules()
        {
            _galleryViewModel = ApplicationEnvironment.IOContainer.Instance.Resolve<GalleryViewModel>();

            var xEditingFiltersPanel = ApplicationEnvironment.IOContainer.Instance.Resolve<IFiltersFactory>();
            var xDevelopFiltersPanel = ApplicationEnvironment.IOContainer.Instance.Resolve<IEffectsFactory>();

            _developViewModel = new RightPanelViewModel(_container, xEditingFiltersPanel, xDevelopFiltersPanel);

            _libraryViewModel = ApplicationEnvironment.IOContainer.Instance.Resolve<LibraryViewModel>();

            // This view model becomes the DataContext of the shared GLImageView.
            _glImageViewModel = new GLImageViewModel(_container.RenderManager, _container.UIDispatcher);

            _infoViewModel = new InfoViewModel(_container.RenderManager, _container.GalleryManager);
        }

        /// <summary>
        /// Used as the single-image view's double-click action to return to the Gallery module.
        /// </summary>
        private void NavigateToGallery()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);
        }

        /// <summary>
        /// The view model is created once, with settings that enable comparison and zoom on click.
        /// A new HandView is wrapped around it on every call and stored in _handModule, which the
        /// Picker module also overwrites.
        /// </summary>
        private FrameworkElement GetSingleImageViewModule()
        {
            if (_handViewModel == null)
            {
                var settings = Helpers.ControlSettingsHelper.CreateSingleImageViewSettings(NavigateToGallery, true);
                    
                var layersManager = ApplicationEnvironment.IOContainer.Instance.Resolve<ILayersManager>();
                _handViewModel = new HandViewModel(_container.RenderManager, layersManager, GetGLImageView(),
                    settings, _imageMenuItemsFactory);
            }

            _handModule = new HandView(_handViewModel);
            return _handModule;
        }

        /// <summary>
        /// Follows the Move pattern with picker settings that disable comparison, using its own
        /// view model separate from the Move one.
        /// </summary>
        private FrameworkElement GetPickerModule()
        {
            if (_pickerViewModel == null)
            {
                var settings = Helpers.ControlSettingsHelper.CreatePickerSettings();
                var layersManager = ApplicationEnvironment.IOContainer.Instance.Resolve<ILayersManager>();
                _pickerViewModel = new HandViewModel(_container.RenderManager, layersManager, GetGLImageView(),
                    settings, _imageMenuItemsFactory);
            }

            _handModule = new HandView(_pickerViewModel);
            return _handModule;
        }

        /// <summary>
        /// Lazily builds the one GLImageView shared by the hand and tool views; before Initialize,
        /// _container is null and this throws.
        /// </summary>
        private GLImageView GetGLImageView()
        {
            return _glImageView ?? (_glImageView = new GLImageView(_container.RenderManager) {DataContext = _glImageViewModel});
        }

        private FrameworkElement GetLibraryView()
        {
            return _libraryView ?? (_libraryView = new LibraryView(_libraryViewModel));
        }

        private FrameworkElement GetInfoView()
        {
            return _infoView ?? (_infoView = new InfoView(_infoViewModel));
        }

        /// <summary>
        /// Built once with the activation callback stored by Initialize.
        /// </summary>
        private FrameworkElement GetTrialView()
        {
            return _login ?? (_login = new TrialView(_checkActivationSuccess, false));
        }

        /// <summary>
        /// Wraps the develop view model created in InitModules, so Initialize must come before the
        /// first call.
        /// </summary>
        private FrameworkElement GetDevelopView()
        {
            return _developView ?? (_developView = new RightPanelView(_developViewModel));
        }
    }
}
