/*
 * View model for the hand mode, built around a GL image view whose DataContext must already be an
 * IImageViewModel. OnNavigateTo fills the context menu, loads control settings and hides the mask.
 * It then hands the document to HandModel and binds the FullScreen command to open a HandWindow.
 * That window wraps a new HandView sharing this same view model, calls OnFullScreenNavigateTo when
 * its source is initialized and calls OnNavigateFrom when it closes, which resets the image view's
 * settings.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Views;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.MVVM;
using Common.Hand.Models;
using Common.Hand.UserControls;
using Common.Hand.Views;
using Common.Infrastructure.Mediators;
using System.Windows;
using Common.ImageView.Models;

namespace Common.Hand.ViewModels
{
    public class HandViewModel : ObservableItem, INavigateAware
    {
        #region Fields

        /// <summary>
        /// Optional. When it is null, OnNavigateTo sets ImageMenuItems to null.
        /// </summary>
        private readonly IContextMenuItemsFactory _imageMenuItemsFactory;
        private readonly IControlSettings _controlSettings;
        private readonly HandModel _moveModel;
        private readonly IRenderManager _renderManager;


        #endregion

        #region Properties

        private BitmapSource _image;

        public BitmapSource Image
        {
            get => _image;
            set
            {
                // Reference comparison, so assigning the same bitmap instance raises no
                // PropertyChanged.
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged("Image");
                }
            }
        }

        private List<ICommonMenuItem> _imageMenuItems;

        public List<ICommonMenuItem> ImageMenuItems
        {
            get => _imageMenuItems;
            set
            {
                if (_imageMenuItems != value)
                {
                    _imageMenuItems = value;
                    RaisePropertyChanged("ImageMenuItems");
                }
            }
        }

        private GLImageView.Views.GLImageView _imageView;

        public GLImageView.Views.GLImageView ImageView
        {
            get => _imageView;
            set
            {
                if (_imageView != value)
                {
                    _imageView = value;
                    RaisePropertyChanged("ImageView");
                }
            }
        }

        #endregion

        #region Constructors

        public HandViewModel(IRenderManager renderManager, ILayersManager layersManager,
            GLImageView.Views.GLImageView imageView, IControlSettings settings = null,
            IContextMenuItemsFactory imageMenuItemsFactory = null)
        {
            _imageMenuItemsFactory = imageMenuItemsFactory;
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));

            _controlSettings = settings;
            // This is a direct cast taken once at construction. A DataContext that is not an
            // IImageViewModel throws here, and a null one is stored as null.
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            _moveModel = new HandModel(layersManager);
        }

        private readonly IImageViewModel _imageViewModel;

        #endregion

        private void Init(IControlSettings settings)
        {
            _imageViewModel.LoadControlSettings(settings ??
                CreateControlSettings());
        }

        #region INavigateAware implementation

        public void OnFullScreenNavigateTo(IImageDocument document)
        {
            // A null document returns before any settings are touched, so the image and mask state
            // stay as they were.
            if (document == null) return;

            // This always uses freshly created settings and ignores the _controlSettings passed to
            // the constructor, unlike OnNavigateTo.
            _imageViewModel.LoadControlSettings(CreateControlSettings());

            // The image is copied only when the original-zoom lookup returns non-null, and the
            // copied image is the current-zoom one.
            if ((_renderManager.GetImageOriginalZoom() != null))
            {
                Image = _renderManager.GetImageCurrentZoom().Image;
            }
            _imageViewModel.IsMaskVisible = false;
        }

        public void OnNavigateTo(IImageDocument document)
        {
            ImageMenuItems = _imageMenuItemsFactory?.GetContextMenuItems();

            // The settings are loaded before HandModel publishes the toolbar events, so the image
            // view is configured when those buttons become enabled.
            _imageViewModel.LoadControlSettings(_controlSettings ?? CreateControlSettings());
            _imageViewModel.IsMaskVisible = false;
            
            _moveModel.NavigateTo(document);
            // Full screen (menu, shortcut) shows this mode in a window of its own.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ContentCommands.FullScreen.ActionExecute =
                () => new HandWindow(new HandView(this), Application.Current.MainWindow, document).ShowDialog();
        }

        /// <summary>
        /// ControlType is read from the navigation manager at call time. After HandWindow navigates
        /// to Move, it therefore reflects Move.
        /// </summary>
        IControlSettings CreateControlSettings() => new ControlSettings
        {
            ControlType = NavigationManager.Instance.GetCurrentModule(),
            IsCanQuickCompare = true,
            IsCanCompare = true
        };

        /// <summary>
        /// This reverses OnNavigateTo on the image view only; ImageMenuItems, Image and the
        /// FullScreen binding are left as they are.
        /// </summary>
        public void OnNavigateFrom()
        {
            _imageViewModel.ResetControlSettings();
            _moveModel.NavigateFrom();
        }
        #endregion INavigateAware implementation
    }
}
