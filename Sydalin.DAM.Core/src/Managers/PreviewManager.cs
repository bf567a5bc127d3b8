using System;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Native.Models;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The previews that the gallery and the single image view show, got through the preview
    /// getter and the memory cache it fills.
    /// </summary>
    public class PreviewManager : IPreviewManager
    {
        private readonly IPreviewGetter _previewGetter;
        private readonly IPreviewMemoryCache _memoryCache;

        public PreviewManager(IPreviewGetter previewGetter, IPreviewMemoryCache memoryCache)
        {
            _previewGetter = previewGetter;
            _memoryCache = memoryCache;
        }

        public IImagePreviewDataModel GetEqualOrLesserPreviewFromMemoryCache(IDAMImageModel imageModel, PreviewSizeEnum size)
        {
            return _memoryCache.GetEqualOrLesser(imageModel.Guid, imageModel.CurrentState?.Hash, size);
        }

        public IImagePreviewDataModel GetPreview(IDAMImageModel imageModel, PreviewSizeEnum size)
        {
            return _previewGetter.GetPreview(imageModel, size);
        }

        public IMiplImage GetMiplImagePreview(IDAMImageModel imageModel, PreviewSizeEnum size, CancellationToken cancellationToken)
        {
            return _previewGetter.GetMiplImage(imageModel, size, cancellationToken);
        }

        /// <summary>
        /// A preview with no profile of its own is taken as sRGB; with no display profile known it
        /// is handed on as it is.
        /// </summary>
        public void UpdateColorContext(BitmapFrame preview, Action<BitmapFrame> onUpdated)
        {
            if (MonitorInfo.ColorContext == null)
            {
                onUpdated(preview);
                return;
            }

            ColorContext sourceContext = preview.ColorContexts?.FirstOrDefault() ?? new ColorContext(preview.Format);
            BitmapFrame converted = BitmapFrame.Create(new ColorConvertedBitmap(preview, sourceContext, MonitorInfo.ColorContext, preview.Format));
            converted.Freeze();
            onUpdated(converted);
        }
    }
}
