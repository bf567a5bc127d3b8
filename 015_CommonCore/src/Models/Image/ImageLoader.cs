/*
 * Opens full images and thumbnails through injected reader and preview wrappers, and builds image
 * info that takes its colour depth from EXIF. Every open turns its three booleans into one flag
 * set through CreateImageOpenFlags, so the flag rules live in one place. OpenThumbnail first reads
 * the image size from EXIF, so only the longer side of the request limits the load. The
 * constructors throw on any null dependency.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using Unity;

namespace Common.Core.Models.Image
{
	public class ImageLoader : IImageLoader
	{
		private readonly IImageReaderWrapper _imageReader;
		private readonly IPreviewLoader _previewLoader;
		private readonly IExifLoader _exifLoader;
		/// <summary>
		/// The injection constructor sets this to -1. The open methods take their own loaderId
		/// argument and do not read this property.
		/// </summary>
		public long LoaderId { get; }

		[InjectionConstructor]
		public ImageLoader(IImageReaderWrapper imageReader, IPreviewLoader previewLoader, IExifLoader exifLoader)
		{
			_imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
			_previewLoader = previewLoader.OrThrowIfNull(nameof(previewLoader));
			_exifLoader = exifLoader.OrThrowIfNull(nameof(exifLoader));
			LoaderId = -1;
		}

		public ImageLoader(IImageReaderWrapper imageReader, IPreviewLoader previewLoader, IExifLoader exifLoader, long loaderId) : this(imageReader, previewLoader, exifLoader)
		{
			LoaderId = loaderId;
		}
		
		/// <summary>
		/// Any result code other than IR_OK turns into null and the code itself is lost. Callers
		/// that need the error should use OpenImage.
		/// </summary>
		public IMiplImage LoadImage(string path, Size size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
		{
			var imageLoadResult = OpenImage(path, size, cancellationToken, isRawDevelopApply, isPreview, isFastRawPreview, loaderId);
			if (imageLoadResult.LoadResult != MiplReaderErrorCode.IR_OK)
			{
				return null;
			}
			return imageLoadResult.Image;
		}

		public MiplImageLoadResult OpenImage(string path, Size size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
		{
			var flags = CreateImageOpenFlags(isRawDevelopApply, isPreview, isFastRawPreview);
			var res = _imageReader.OpenImage(path, size, flags, cancellationToken, loaderId).GetData();
			return res;
		}

		public IMiplImage OpenThumbnail(string imagePath, Size requestedSize, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
		{
			// Cancellation is checked before and after the preview load, but not during it.
			cancellationToken.ThrowIfCancellationRequested();
			var flags = CreateImageOpenFlags(isRawDevelopApply, isPreview, isFastRawPreview);
			var sizeToLoad = GetSizeToFitImageToRequestedSize(imagePath, requestedSize);
			// A missing file gives no thumbnail.
			var imageResult = File.Exists(imagePath) ? _previewLoader.OpenThumbnail(imagePath, sizeToLoad, flags) : null;
			cancellationToken.ThrowIfCancellationRequested();
			// This returns null when the file is missing or the preview loader returned null.
			return imageResult?.GetData();
		}

		public ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token)
		{
			var imageInfoModel = new ImageInfoModel();
			var imageInfo = imageInfoModel.GetImageInfo(image, path, token);
			// The colour depth from GetImageInfo is replaced by the value read from the file's
			// EXIF.
			imageInfo.ColorDepth = _exifLoader.GetColorDepth(path);
			return imageInfo;
		}

		private Size GetSizeToFitImageToRequestedSize(string imagePath, Size requestedSize)
		{
			var imageSize = _exifLoader.GetImageSize(imagePath);
			// Rotated images loads more fast if we set limit only for big dimension
			if (imageSize.Width > imageSize.Height) //landscape
			{
				return new Size(requestedSize.Width, -1);
			}
			else //portrait
			{
				return new Size(-1, requestedSize.Height);
			}
		}

		public static ImageOpenFlagWrapper CreateImageOpenFlags(bool isRawDevelopApply, bool isPreview, bool isFastRawPreview)
		{
			// These defaults apply to a normal full open.
			ImageOpenFlagWrapper flags = ImageOpenFlagWrapper.EXIF_DECODE_IF_NEED | ImageOpenFlagWrapper.ASPECT_RATIO |
			                             ImageOpenFlagWrapper.CALC_COLOR_MATRIX | ImageOpenFlagWrapper.CHANNELS_U16 |
			                             ImageOpenFlagWrapper.LINEAR;
			if (isPreview)
			{
				// A preview replaces the whole default set instead of adding to it, which drops
				// EXIF decoding, aspect ratio, the colour matrix and linear output. The RAW flags
				// below are still added, so a fast RAW preview yields CHANNELS_U16 |
				// FAST_RAW_PREVIEW.
				flags = ImageOpenFlagWrapper.CHANNELS_U16;
			}
			if (isRawDevelopApply)
			{
				flags |= ImageOpenFlagWrapper.RAW_DEVELOP;
			}
			if (isFastRawPreview)
			{
				flags |= ImageOpenFlagWrapper.FAST_RAW_PREVIEW;
			}

			return flags;
		}
	}
}
