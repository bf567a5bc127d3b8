using System.Collections.ObjectModel;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Events;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Gallery.ViewModels
{
    /// <summary>
    /// The gallery's images (those of the library's current node) and its selection, kept in step
    /// with the GalleryManager.
    /// </summary>
    public class GalleryViewModel : ObservableItem
    {
        private readonly GalleryManager _galleryManager;
        private IDAMImageModel _selectedImage;

        public GalleryViewModel(GalleryManager galleryManager)
        {
            _galleryManager = galleryManager;
            Images = new ObservableCollection<IDAMImageModel>(galleryManager.Images);
            _selectedImage = galleryManager.CurrentSelectedModel;

            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<DAMEvents.GalleryImagesAdded>().Subscribe(OnGalleryImagesAdded, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread, true);
        }

        public ObservableCollection<IDAMImageModel> Images { get; }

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
            foreach (IDAMImageModel image in args.ChildImages)
            {
                Images.Add(image);
            }
        }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            _selectedImage = parameters.SelectedModel;
            RaisePropertyChanged(nameof(SelectedImage));
        }
    }
}
