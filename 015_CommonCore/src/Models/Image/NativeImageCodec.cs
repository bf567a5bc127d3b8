/*
 * Reads and writes JPEG preview files beside a given path, always swapping the path's extension
 * for .jpg. Loading and saving are each split into a file-to-memory-stream step and a
 * stream-to-bitmap step, which LoadImage and SaveImage chain together. Failures return null or
 * false instead of throwing. Save errors are logged as warnings, and load errors are dropped
 * silently.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Models.Image
{
	public static class NativeImageCodec
	{
		private const string _previewExtension = ".jpg";

		public static Stream LoadImageFileToStream(string path)
		{
			try
			{
				if (string.IsNullOrEmpty(path))
				{
					return null;
				}
				// For example, "photo.cr2" becomes "photo.jpg".
				path = Path.ChangeExtension(path, _previewExtension);
				if (!File.Exists(path))
				{
					return null;
				}
				MemoryStream imageStream;
				// The whole file is copied into memory, so the file is closed before decoding. The
				// stream is returned positioned at its end.
				using (FileStream fs = new FileStream(path, FileMode.Open))
				{
					imageStream = new MemoryStream();
					fs.CopyTo(imageStream);
				}
				return imageStream;
			}
			catch
			{
				return null;
			}
		}

		public static BitmapFrame LoadImageFromStream(Stream imageStream, BitmapCacheOption cacheOption)
		{
			if (imageStream == null)
			{
				return null;
			}
			try
			{
				// The stream is rewound because after the copy it sits at its end.
				imageStream.Position = 0;
				BitmapDecoder decoder = new JpegBitmapDecoder(imageStream, BitmapCreateOptions.None, cacheOption);
				// Only the first frame is decoded, and it is passed through ColorContextConverter.
				var image = ColorContextConverter.Convert(decoder.Frames[0]);
				// A frozen bitmap can be read from threads other than the one that made it.
				if (image.CanFreeze)
				{
					image.Freeze();
				}
				return image;
			}
			catch
			{
				return null;
			}
		}

		public static BitmapFrame LoadImage(string path)
		{
			var imageStream = LoadImageFileToStream(path);
			if (imageStream == null)
			{
				return null;
			}
			// OnLoad decodes everything at once, which is needed because the stream is closed on
			// the next line.
			var image = LoadImageFromStream(imageStream, BitmapCacheOption.OnLoad);
			imageStream.Close();
			return image;
		}

		public static Stream SaveImageToStream(BitmapFrame image)
		{
			try
			{
				if (image == null)
				{
					return null;
				}
				var jpegEncoder = new JpegBitmapEncoder();
				jpegEncoder.Frames.Add(image);
				var imageStream = new MemoryStream();
				// The stream is left at its end; SaveImageStreamToFile rewinds it before copying.
				jpegEncoder.Save(imageStream);
				return imageStream;
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
			}
			return null;
		}

		public static bool SaveImageStreamToFile(Stream imageStream, string path)
		{
			try
			{
				if (imageStream == null || string.IsNullOrEmpty(path))
				{
					return false;
				}
				path = Path.ChangeExtension(path, _previewExtension);
				// Any missing folders in the path are created first.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				imageStream.Position = 0;
				// FileMode.Create overwrites an existing preview.
				using (FileStream outStream = new FileStream(path, FileMode.Create))
				{
					imageStream.CopyTo(outStream);
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Warning("Error saving to '" + path + "': " + Environment.NewLine + " " + ex.ToString());
			}
			return false;
		}

		public static bool SaveImage(BitmapFrame image, string path)
		{
			var imageStream = SaveImageToStream(image);
			if (imageStream == null)
			{
				return false;
			}
			var result = SaveImageStreamToFile(imageStream, path);
			imageStream.Close();
			return result;
		}

		public static bool SaveImage(BitmapSource image, string path)
		{
			// The BitmapSource is wrapped in a frame, because the encoder takes frames.
			return SaveImage(BitmapFrame.Create(image), path);
		}
	}
}
