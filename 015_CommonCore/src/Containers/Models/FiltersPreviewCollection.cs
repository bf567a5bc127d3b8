/*
 * Keeps JPEG thumbnails of filter previews on disk in a "previews" folder under the document path,
 * with an in-memory list of records that link each thumbnail to a filter ID, a cache path and a
 * key path. SetPathToCollection must run first: it creates the list, and until then every add,
 * lookup and delete returns empty, null or nothing. AddImageExpanded writes the JPEG if needed and
 * records it. GetFileNameExpanded and GetImageExpanded find a record by either path.
 * DeleteExpanded removes only the record, and the file stays on disk.
 */
using Common.Core.DataModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Common.Core.Containers.Models
{
	public class FiltersPreviewCollection
	{
		private string _pathToCollection;
		private const string _previewsDir = "previews";
		/// <summary>
		/// Appended to the cache file name without its extension, so cache path "x\img.bin" gives
		/// thumbnail "img_tumb.jpeg".
		/// </summary>
		public static string FileExtension = "_tumb.jpeg";
		private List<CachePreview> _data;

		/// <summary>
		/// Calling this again starts a new, empty record list, so records from the previous
		/// document are dropped.
		/// </summary>
		public void SetPathToCollection(string pathToDocument)
		{
			_data = new List<CachePreview>();
			_pathToCollection = Path.Combine(pathToDocument, _previewsDir);
		}

		public string AddImageExpanded(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview)
		{
			if (_data == null || pathToFile == string.Empty)
			{
				return string.Empty;
			}

			// название файла для превью вычисляем на основе имени файла в кеше
			var cachePathWithoutBitVersion = Path.GetFileNameWithoutExtension(cachePath);

			// For example, a document path "D:\doc" and cache path "C:\c\img.bin" give
			// "D:\doc\previews\img_tumb.jpeg".
			var fileName = Path.Combine(_pathToCollection, cachePathWithoutBitVersion + FileExtension);

			// A filter ID and key path pair can be recorded once; a repeat returns an empty string
			// and adds no record.
			var checkAdd = _data.FirstOrDefault(x => x.FilterID == idFilter && x.KeyFileName == pathToFile);
			if (checkAdd != null)
			{
				// второй раз добавлять нельзя
				return string.Empty;
			}

			// An existing thumbnail file is reused without encoding texturePreview again, but the
			// record is still added.
			if (!(File.Exists(fileName)))
			{
				// Quality 80 is passed to the JPEG encoder; a failed write returns an empty string
				// and records nothing.
				if (!WriteJpeg(fileName, 80, texturePreview))
				{
					return string.Empty;
				}
			}

			_data.Add(new CachePreview
			{
				FilterID = idFilter,
				CacheFileName = cachePath,
				KeyFileName = pathToFile,
				FilePreviewName = fileName
			});

			return fileName;
		}

		public BitmapSource GetImageExpanded(string pathToFile)
		{
			var fileName = GetFileNameExpanded(pathToFile);
			if (!string.IsNullOrEmpty(fileName))
			{
				return LoadJpeg(fileName);
			}

			return null;
		}

		public string GetFileNameExpanded(string pathToFile)
		{

			if (string.IsNullOrEmpty(pathToFile) || _data == null)
			{
				return null;
			}

			// The filter ID is ignored here, so when several filters share a path, the first
			// record added wins.
			var itemPreview = _data.FirstOrDefault(x => x.CacheFileName == pathToFile || x.KeyFileName == pathToFile);
			if (itemPreview != null)
			{
				return itemPreview.FilePreviewName;
			}

			return null;
		}

		public void DeleteExpanded(uint idFilter, string pathToFile)
		{
			if (_data == null)
			{
				return;
			}

			// Matches on either the cache path or the key path, like the lookup.
			var item = _data.FirstOrDefault(x => x.FilterID == idFilter && (x.CacheFileName == pathToFile || x.KeyFileName == pathToFile));
			if (item != null)
			{
				_data.Remove(item);
			}
		}

		/// <summary>
		/// Freezing makes the bitmap read-only, so WPF allows its use from other threads; any
		/// failure while loading returns null.
		/// </summary>
		BitmapSource LoadJpeg(string fileName)
		{
			try
			{
				var jpeg = new BitmapImage(new Uri(fileName));
				if (jpeg.CanFreeze)
				{
					jpeg.Freeze();
				}
				return jpeg;
			}
			catch
			{
				return null;
			}
		}

		bool WriteJpeg(string fileName, int quality, BitmapSource bmp)
		{
			try
			{
				// Prepare the encoder and the image.
				var jpeg = new JpegBitmapEncoder();
				var frame = BitmapFrame.Create(bmp);
				jpeg.Frames.Add(frame);
				jpeg.QualityLevel = quality;

				// The previews folder is created on the first write.
				if (!Directory.Exists(_pathToCollection))
				{
					Directory.CreateDirectory(_pathToCollection);
				}

				using (var stream = File.OpenWrite(fileName))
				{
					jpeg.Save(stream);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
	}
}
