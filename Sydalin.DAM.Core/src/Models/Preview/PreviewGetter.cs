/*
 * Serves an image's preview in two forms. GetPreview builds a data model from the preview loader's
 * BitmapFrame and keeps it in the memory cache by image guid and state hash. GetMiplImage opens an
 * engine image and goes through the disk cache only for DBSmall. Both read the image file only
 * when no cached copy fits.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using MiplWrapper;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Extensions;
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Models.Preview
{
    /// <summary>
    /// Gets an image's preview from the memory and disk caches, or reads it from the image file
    /// through the image engine and keeps it there.
    /// </summary>
    public class PreviewGetter : IPreviewGetter
    {
        private readonly IPreviewMemoryCache _memoryCache;
        private readonly IPreviewDiskCacheManager _diskCacheManager;
        private readonly IPreviewLoader _previewLoader;
        private readonly IImageLoader _imageLoader;
        private readonly IExifLoader _exifLoader;

        public PreviewGetter(IPreviewMemoryCache memoryCache, IPreviewDiskCacheManager diskCacheManager, IPreviewLoader previewLoader,
            IImageLoader imageLoader, IExifLoader exifLoader)
        {
            _memoryCache = memoryCache;
            _diskCacheManager = diskCacheManager;
            _previewLoader = previewLoader;
            _imageLoader = imageLoader;
            _exifLoader = exifLoader;
        }

        public IImagePreviewDataModel GetPreview(IDAMImageModel imageModel, PreviewSizeEnum size)
        {
            // Null when the image has no current state; the memory cache compares hashes with ==,
            // so a null hash only matches previews kept with a null hash.
            string stateHash = imageModel.CurrentState?.Hash;
            IImagePreviewDataModel preview = _memoryCache.GetEqualOrLesser(imageModel.Guid, stateHash, size);
            // The cache may hand back a smaller size. Only an exact size is returned; for example,
            // asking for Max with only Min kept returns Min from the cache, which fails this test,
            // so the file is read again at Max.
            if (preview?.PreviewSize == size)
            {
                return preview;
            }

            // A moved or deleted file gives null here, and the loader is never called.
            if (!File.Exists(imageModel.FilePath))
            {
                return null;
            }

            IResult<BitmapFrame> frame = _previewLoader.GetPreview(imageModel.FilePath, size.GetPixelSize());
            // Either a null result or a result without data gives null, and nothing is cached.
            if (frame?.GetData() == null)
            {
                return null;
            }

            // Keeps the loader's result as it is, together with the image's size from its EXIF
            // data.
            preview = new ImagePreviewDataModel(imageModel.Guid, stateHash, size, frame, _exifLoader.GetImageSize(imageModel.FilePath));
            // Add replaces any kept preview of the same size and drops this image's previews of
            // other states.
            _memoryCache.Add(preview);
            return preview;
        }

        /// <summary>
        /// The DBSmall preview is kept on disk once read; the other sizes are read each time.
        /// </summary>
        public IMiplImage GetMiplImage(IDAMImageModel imageModel, PreviewSizeEnum size, CancellationToken cancellationToken)
        {
            if (size == PreviewSizeEnum.DBSmall)
            {
                // The disk cache returns null when no file is kept, so the image is then opened
                // below.
                IMiplImage kept = _diskCacheManager.Load(imageModel.Guid, size);
                if (kept != null)
                {
                    return kept;
                }
            }

            IMiplImage image;
            try
            {
                image = _imageLoader.OpenThumbnail(imageModel.FilePath, size.GetPixelSize(), cancellationToken, false, true);
            }
            catch (OperationCanceledException)
            {
                // A cancelled read gives null and nothing is saved to disk; other exceptions from
                // the loader are not caught.
                return null;
            }

            // Only a fresh DBSmall read is written; a disk hit has already returned above, so it
            // is never written again.
            if (image != null && size == PreviewSizeEnum.DBSmall)
            {
                _diskCacheManager.Save(imageModel.Guid, size, image);
            }

            return image;
        }
    }
}
