/*
 * Holds three visibility flags for the image view (the edited image, the original and the
 * splitter) and switches them between three layouts. The default layout shows only the edited
 * image, compare shows all three, and quick compare shows only the original. A
 * CompareVisibilityModel built on the render manager raises events that pick the layout. The
 * handlers subscribed at construction map true and false onto the set and remove methods. Quick
 * compare saves whether the splitter was shown, so leaving it returns to compare or to default.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.MVVM;

namespace Common.GLImageView.ViewModels
{
    public class CompareVisibilityViewModel : ObservableItem, ICompareVisibilityViewModel
    {
        private bool _originalImageIsVisible;

        private bool _imageIsVisible;
        private bool _splitterImageIsVisible;

        private CompareVisibilityModel _compareVisibilityModel;
        /// <summary>
        /// Splitter state captured on entering quick compare; RemoveQuickCompareVisibility uses it
        /// to choose between the compare and the default layout.
        /// </summary>
        private bool _splitterImageIsVisibleBeforeQuickCompare;

        /// <summary>
        /// Blocks a second entry into quick compare, which would overwrite the saved splitter state
        /// with the false value set during quick compare.
        /// </summary>
        private bool _isQuickCompareActivate;

        public CompareVisibilityViewModel(IRenderManager renderManager)
        {
            _compareVisibilityModel = new CompareVisibilityModel(renderManager);
            // Subscribes to the model and applies the default layout, so the view starts with only
            // the edited image visible.
            Init();
        }

        /// <summary>
        /// Gets or sets OriginalImageIsVisible
        /// </summary>
        public bool OriginalImageIsVisible
        {
            get => _originalImageIsVisible;

            set
            {
                // Notification is raised only on a real change, so re-applying a layout that sets
                // the same values does not trigger binding updates.
                if (_originalImageIsVisible != value)
                {
                    _originalImageIsVisible = value;
                    RaisePropertyChanged(nameof(OriginalImageIsVisible));
                }
            }
        }

        /// <summary>
        /// Gets or sets ImageIsVisible
        /// </summary>
        public bool ImageIsVisible
        {
            get => _imageIsVisible;

            set
            {
                if (_imageIsVisible != value)
                {
                    _imageIsVisible = value;
                    RaisePropertyChanged(nameof(ImageIsVisible));
                }
            }
        }

        /// <summary>
        /// Gets or sets SplitterImageIsVisible
        /// </summary>
        public bool SplitterImageIsVisible
        {
            get => _splitterImageIsVisible;

            set
            {
                if (_splitterImageIsVisible != value)
                {
                    _splitterImageIsVisible = value;
                    RaisePropertyChanged(nameof(SplitterImageIsVisible));
                }
            }
        }

        public void LoadControlSettings(IControlSettings controlSettings)
        {
            _compareVisibilityModel.LoadModel(controlSettings);
        }

        public void ResetControlSettings()
        {
            _compareVisibilityModel.UnloadModel();
        }

        /// <summary>
        /// Установить обычную видимость для окна просмотра изображения
        /// </summary>
        public void SetDefaultVisibility()
        {
            SplitterImageIsVisible = false;
            OriginalImageIsVisible = false;
            ImageIsVisible = true;
        }

        /// <summary>
        /// Установить видимость для окна просмотра изображения в режиме быстрого сравнения
        /// </summary>
        public void SetQuickCompareVisibility()
        {
            // Example: in the compare layout, true is saved for the splitter; a repeated call
            // while active returns here, so the saved true survives and removal restores compare.
            if (_isQuickCompareActivate) return;

            _splitterImageIsVisibleBeforeQuickCompare = SplitterImageIsVisible;
            SplitterImageIsVisible = false;
            OriginalImageIsVisible = true;
            ImageIsVisible = false;

            _isQuickCompareActivate = true;
        }

        public void RemoveQuickCompareVisibility()
        {
            if (_splitterImageIsVisibleBeforeQuickCompare)
                SetCompareVisibility();
            else
                SetDefaultVisibility();

            // Clearing the flag lets the next quick compare save a fresh splitter state.
            _isQuickCompareActivate = false;
        }

        public void SetCompareVisibility()
        {
            SplitterImageIsVisible = true;
            OriginalImageIsVisible = true;
            ImageIsVisible = true;
        }

        private void Init()
        {
            _compareVisibilityModel.CompareVisibilityChanged += OnModelCompareVisibilityChanged;
            _compareVisibilityModel.QuickCompareVisibilityChanged += OnModelQuickCompareVisibilityChanged;

            SetDefaultVisibility();
        }

        private void OnModelCompareVisibilityChanged(bool isVisible)
        {
            if (isVisible)
            {
                SetCompareVisibility();
            }
            else
            {
                SetDefaultVisibility();
            }
        }

        private void OnModelQuickCompareVisibilityChanged(bool isVisible)
        {
            if (isVisible)
            {
                SetQuickCompareVisibility();
            }
            else
            {
                RemoveQuickCompareVisibility();
            }
        }
    }
}
