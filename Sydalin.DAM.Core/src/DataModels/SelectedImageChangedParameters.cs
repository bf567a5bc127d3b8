using System.Windows.Media.Imaging;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.DataModels
{
    public class SelectedImageChangedParameters
    {
        public SelectedImageChangedParameters(IDAMImageModel selectedModel, BitmapFrame currentPreview = null)
        {
            SelectedModel = selectedModel;
            CurrentPreview = currentPreview;
        }

        /// <summary>
        /// Null when no image is selected.
        /// </summary>
        public IDAMImageModel SelectedModel { get; }

        /// <summary>
        /// The preview of the image the selecting view already shows; null when it has none, and
        /// the preview is then read.
        /// </summary>
        public BitmapFrame CurrentPreview { get; }
    }
}
