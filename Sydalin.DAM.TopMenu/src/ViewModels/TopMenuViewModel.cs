using Common.Core.Interfaces;
using Common.MVVM;
using Sydalin.DAM.Core.Containers;

namespace Sydalin.DAM.TopMenu.ViewModels
{
    /// <summary>
    /// The main window's menu: the catalog's File menu and, once the catalog is open, the editor's
    /// menus (Sydalin.TopMenu) over the same container. One instance serves the main window and the
    /// onboarding screen.
    /// </summary>
    public class TopMenuViewModel : ObservableItem
    {
        private readonly IImageReaderWrapper _imageReader;
        private readonly ITextureLoader _textureLoader;
        private Sydalin.TopMenu.ViewModels.TopMenuViewModel _editorMenuViewModel;
        private bool _isContentEnabled = true;

        public TopMenuViewModel(FileMenuViewModel fileMenuViewModel, IImageReaderWrapper imageReader, ITextureLoader textureLoader)
        {
            FileMenuViewModel = fileMenuViewModel;
            _imageReader = imageReader;
            _textureLoader = textureLoader;
        }

        public FileMenuViewModel FileMenuViewModel { get; }

        /// <summary>
        /// Null until SetContainer gives the opened catalog's container.
        /// </summary>
        public Sydalin.TopMenu.ViewModels.TopMenuViewModel EditorMenuViewModel
        {
            get => _editorMenuViewModel;
            private set
            {
                if (_editorMenuViewModel != value)
                {
                    _editorMenuViewModel = value;
                    RaisePropertyChanged(nameof(EditorMenuViewModel));
                }
            }
        }

        /// <summary>
        /// False while the start or the onboarding keeps the menu's items out of reach.
        /// </summary>
        public bool IsContentEnabled
        {
            get => _isContentEnabled;
            private set
            {
                if (_isContentEnabled != value)
                {
                    _isContentEnabled = value;
                    RaisePropertyChanged(nameof(IsContentEnabled));
                }
            }
        }

        public void SetContentDisabled(bool isDisabled)
        {
            IsContentEnabled = !isDisabled;
            FileMenuViewModel.SetEnabled(!isDisabled);
        }

        /// <summary>
        /// Builds the editor's menus over the catalog's container; a second call keeps the menus
        /// built by the first.
        /// </summary>
        public void SetContainer(DAMContainer container)
        {
            if (EditorMenuViewModel == null)
            {
                EditorMenuViewModel = new Sydalin.TopMenu.ViewModels.TopMenuViewModel(_imageReader, _textureLoader, container);
            }
        }
    }
}
