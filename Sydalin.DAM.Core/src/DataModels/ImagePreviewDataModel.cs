/*
 * Holds one preview read for a catalog image: the image's guid, a state hash, the preview's size
 * class, the preview result and the image's current pixel size. Every value is set once in the
 * constructor and cannot change afterwards.
 */
using System.Windows.Media.Imaging;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.DataModels
{
    public class ImagePreviewDataModel : IImagePreviewDataModel
    {
        public ImagePreviewDataModel(string imageGuid, string stateHash, PreviewSizeEnum previewSize, IResult<BitmapFrame> preview, System.Drawing.Size currentImageSize)
        {
            ImageGuid = imageGuid;
            StateHash = stateHash;
            PreviewSize = previewSize;
            Preview = preview;
            CurrentImageSize = currentImageSize;
        }

        public string ImageGuid { get; }

        public string StateHash { get; }

        public PreviewSizeEnum PreviewSize { get; }

        public IResult<BitmapFrame> Preview { get; }

        public System.Drawing.Size CurrentImageSize { get; }
    }
}
