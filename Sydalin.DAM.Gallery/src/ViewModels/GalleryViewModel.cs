using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Events;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.Gallery.ViewModels
{
    /// <summary>
    /// The gallery's images (those of the library's current node) with their previews, at the
    /// height the gallery zoom sets, and its selection, kept in step with the GalleryManager.
    /// </summary>
    public class GalleryViewModel : ObservableItem
    {
        /// <summary>
        /// The thumbnails' height in pixels at each gallery zoom, smallest first; the largest is
        /// the small preview's own size.
        /// </summary>
        private static readonly double[] ItemHeights = { 96, 144, 192, 256 };

        private readonly GalleryManager _galleryManager;
        private readonly IPreviewManager _previewManager;
        private readonly IDAMSettings _settings;
        private IDAMImageModel _selectedImage;

        public GalleryViewModel(GalleryManager galleryManager, IPreviewManager previewManager, IDAMSettings settings)
        {
            _galleryManager = galleryManager;
            _previewManager = previewManager;
            _settings = settings;
            Images = new ObservableCollection<GalleryItemViewModel>();
            AddImages(galleryManager.Images);
            _selectedImage = galleryManager.CurrentSelectedModel;
            SelectedImagesCount = galleryManager.SelectedImages.Count;

            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<DAMEvents.GalleryImagesAdded>().Subscribe(OnGalleryImagesAdded, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DAMEvents.GalleryItemHeightChanged>().Subscribe(OnGalleryItemHeightChanged, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DAMEvents.SelectedImagesChanged>().Subscribe(OnSelectedImagesChanged, ThreadOption.PublisherThread, true);
        }

        public ObservableCollection<GalleryItemViewModel> Images { get; }

        public double ItemHeight => ItemHeights[(int)_settings.SelectedGalleryItemHeight];

        /// <summary>
        /// How many images the marks and the adjustments go to: the one selected, or every image
        /// after Select All, while the list shows the one selected.
        /// </summary>
        public int SelectedImagesCount { get; private set; }

        /// <summary>
        /// Selecting an image here selects it in the gallery manager, which tells the program.
        /// </summary>
        public IDAMImageModel SelectedImage
        {
            get => _selectedImage;
            set
            {
                if (_selectedImage != value)
                {
                    _galleryManager.SelectImage(value);
                }
            }
        }

        private void OnGalleryImagesAdded(ImagesUpdatedArgs args)
        {
            Images.Clear();
            AddImages(args.ChildImages);
        }

        private void AddImages(IEnumerable<IDAMImageModel> images)
        {
            foreach (IDAMImageModel image in images)
            {
                Images.Add(new GalleryItemViewModel(image, _previewManager));
            }
        }

        private void OnGalleryItemHeightChanged(PreferredItemHeightEnum height)
        {
            RaisePropertyChanged(nameof(ItemHeight));
        }

        private void OnSelectedImagesChanged(IReadOnlyList<IDAMImageModel> images)
        {
            SelectedImagesCount = images.Count;
            RaisePropertyChanged(nameof(SelectedImagesCount));
        }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            _selectedImage = parameters.SelectedModel;
            RaisePropertyChanged(nameof(SelectedImage));
        }
    }
}
