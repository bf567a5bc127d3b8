using System.Windows.Media.Imaging;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Gallery.ViewModels
{
    /// <summary>
    /// An image of the gallery, shown by its small preview with its marks.
    /// </summary>
    public class GalleryItemViewModel
    {
        private readonly IPreviewManager _previewManager;

        public GalleryItemViewModel(IDAMImageModel image, IPreviewManager previewManager)
        {
            Image = image;
            _previewManager = previewManager;
        }

        public IDAMImageModel Image { get; }

        /// <summary>
        /// Read when the view first asks for it, off the UI thread, then served from the preview
        /// cache; null when the image cannot be read.
        /// </summary>
        public BitmapSource Preview => _previewManager.GetPreview(Image, PreviewSizeEnum.Min)?.Preview?.GetData();
    }
}
