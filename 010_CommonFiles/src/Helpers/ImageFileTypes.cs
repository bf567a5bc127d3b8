/*
 * Decides which image files the application accepts and builds Open and Save dialog filter strings
 * from the same extension table. A static map lists the extensions for each image type.
 * GetImageFileTypes drops the RAW group when RAW loading is not allowed. The set of allowed
 * extensions is built lazily once and then reused by every supported-file check, so a later
 * permission change does not alter it. Path helpers expand files and folders into supported image
 * paths, clean file names and find a free name for saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Files.Constants;
using Common.Infrastructure.Common;

namespace Common.Files.Helpers
{
	public static class ImageFileTypes
    {
	    /// <summary>
	    /// RAW files are allowed when the permission is enabled or when the application is not
	    /// Sydalin.
	    /// </summary>
	    private static bool IsRawAllowed => ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages) || !ApplicationHelper.Instance.IsSydalin;
		/// <summary>
		/// Extensions are stored lowercase with a leading dot; a type that is missing from this map
		/// contributes no extensions.
		/// </summary>
		private static readonly Dictionary<ImageFileTypeEnum, IEnumerable<string>> _fileTypeExtensions =
			new Dictionary<ImageFileTypeEnum, IEnumerable<string>>
			{
				{
					ImageFileTypeEnum.BMP,
					new[]
					{
						".bmp",
						".dib",
						".rle"
					}
				},
				{
					ImageFileTypeEnum.JPEG,
					new[]
					{
						".jpg",
						".jpeg",
						".jpe",
						".jif",
						".jfif",
						".jfi"
					}
				},
				{
					ImageFileTypeEnum.JPEG2000,
					new[]
					{
						".jp2",
						".j2k",
						".jpf",
						".jpx",
						".j2c",
						".jpc"
					}
				},
				{
					ImageFileTypeEnum.PNG,
					new[]
					{
						".png"
					}
				},
				{
					ImageFileTypeEnum.PSD,
					new[]
					{
						".psd"
					}
				},
				{
					ImageFileTypeEnum.TIFF,
					new[]
					{
						".tiff",
						".tif"
					}
				},
				{
					ImageFileTypeEnum.OpenEXR,
					new[]
					{
						".exr"
					}
				},
				{
					ImageFileTypeEnum.RAW,
					new[]
					{
						".arw",
						".srf",
						".sr2",
						".bay",
						".crw",
						".cr2",
						".cr3",
						".dng",
						".dcr",
						".kdc",
						".erf",
						".3fr",
						".fff",
						".mef",
						".mrw",
						".nef",
						".nrw",
						".orf",
						".pef",
						".ptx",
						".raf",
						".raw",
						".rwl",
						".rw2",
						".srw",
						".mos",
						".dxo",
						".iiq",
						".hdr",
					}
				},
			};

		/// <summary>
		/// The case-insensitive set is filled on first access, and the RAW permission is read only
		/// at that moment.
		/// </summary>
		private static readonly Lazy<HashSet<string>> AllowedExtensions = new Lazy<HashSet<string>>(GetAllPossibleImagesExtensions);

        public static bool IsFileSupportedInPlugin(string filePath)
		{
			var result = false;
			try
			{
				// Only the extension is checked, not whether the file exists or its attributes;
				// any exception from path handling yields false.
				var ext = Path.GetExtension(filePath);
				if (!string.IsNullOrEmpty(ext))
				{
					result = AllowedExtensions.Value.Contains(ext);
				}
			}
			catch (Exception)
			{
			}

			return result;
		}

		public static bool IsFileSupported(FileInfo fileInfo)
		{
			bool result = false;
			try
			{
				// The extension must be allowed, and the file must exist, not start with a dot and
				// be neither hidden nor system.
				result = AllowedExtensions.Value.Contains(fileInfo.Extension) && GetIsFileAccessible(fileInfo);
			}
			catch (Exception)
			{
			}

			return result;
		}

		private static bool GetIsFileAccessible(FileInfo fileInfo)
		{
			if (fileInfo.Exists
			    && !fileInfo.Name.StartsWith(".")
			    && (fileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
			    && (fileInfo.Attributes & FileAttributes.System) != FileAttributes.System)
			{
				return true;
			}

			return false;
		}

		public static IEnumerable<string> GetExtensions(ImageFileTypeEnum fileType)
		{
			return _fileTypeExtensions.ContainsKey(fileType) ? _fileTypeExtensions[fileType] : Enumerable.Empty<string>();
		}

		public static string GetExtensionFilterForOpenFileDialog(bool isTexture = false, bool isCanOpenDocument= false, params string[] documentExtensions)
		{
			const string allSupportImageListTemplate = @"{0} ({1})|{1}";
			var allSupportExtensionsBuilder = new StringBuilder();
			var filterListBuilder = new StringBuilder();

			foreach (ImageFileTypeEnum fileType in GetImageFileTypes())
			{
				if (isTexture && fileType == ImageFileTypeEnum.RAW)
				{
					continue;
				}

				// Turns each extension into a wildcard, so PNG gives "*.png" and TIFF gives
				// "*.tiff;*.tif".
				var extensionList = string.Join(";", GetExtensions(fileType).Select(extension => $"*{extension}"));
				if (filterListBuilder.Length > 0)
				{
					filterListBuilder.Append("|");
				}

				// The RAW entry's label is only the type name, without the wildcard list; other
				// types render like "PNG (*.png)|*.png".
				var template = fileType == ImageFileTypeEnum.RAW ? "{0}|{1}" : allSupportImageListTemplate;
				filterListBuilder.Append(string.Format(template, fileType, extensionList));
				if (allSupportExtensionsBuilder.Length > 0)
				{
					allSupportExtensionsBuilder.Append(";");
				}

				allSupportExtensionsBuilder.Append(extensionList);
			}

			if (isCanOpenDocument && documentExtensions != null && documentExtensions.Length > 0)
			{
				var extensionList = string.Join(";", documentExtensions.Select(extension => $"*{extension}"));
				if (filterListBuilder.Length > 0)
				{
					filterListBuilder.Append("|");
				}

				filterListBuilder.Append(string.Format(allSupportImageListTemplate, OpenFileDialogConsts.ImageDocumentExtensionText, extensionList));
				if (allSupportExtensionsBuilder.Length > 0)
				{
					allSupportExtensionsBuilder.Append(";");
				}
				allSupportExtensionsBuilder.Append(extensionList);
			}

			if (filterListBuilder.Length > 0)
			{
				// The combined entry is inserted first so that the dialog selects it by default,
				// giving "<all text>|*.bmp;*.dib;...|BMP (...)|...". With no entries at all the
				// result is an empty string.
				filterListBuilder.Insert(0, "|");
				filterListBuilder.Insert(0,
					string.Format("{0}|{1}", OpenFileDialogConsts.AllSupportExtensionsText,
						allSupportExtensionsBuilder));
			}

			return filterListBuilder.ToString();
		}

		private static IEnumerable<ImageFileTypeEnum> GetImageFileTypes()
		{
			// The order of EnumHelper's values sets the order of entries in the filter.
			var result = EnumHelper<ImageFileTypeEnum>.GetValues();
			if (!IsRawAllowed)
			{
				result = result.Where(fileType => fileType != ImageFileTypeEnum.RAW);
			}

			return result;
		}

		public static string GetExtensionFilterForOpenFileDialog(string fileExtension)
		{
			var extension = $"*{fileExtension}";
			// For ".abc" this gives "abc (*.abc)|*.abc".
			return $"{fileExtension.Trim('.')} ({extension})|{extension}";
		}

		public static string GetExtensionFilterForSaveDocumentDialog(string documentExtension)
		{
			var extension = $"*{documentExtension}";
			return $"{OpenFileDialogConsts.ImageDocumentExtensionText} ({extension})|{extension}";
		}

		public static IEnumerable<string> GetCorrectImagePaths(IEnumerable<string> paths)
		{
			List<string> result = new List<string>();
			if (paths != null)
			{
				result.AddRange(paths.SelectMany(GetCorrectImagePaths));
			}

			return result;
		}

		public static List<string> GetCorrectImagePaths(string path)
        {
			List<string> result = new List<string>();
			if (CheckFileName(path))
			{
				result.Add(path);
			}
			else if (Directory.Exists(path))
			{
				// Walks the folder tree with an explicit stack rather than recursion. Folders that
				// cannot be read or that vanish during the walk are skipped. Supported files at
				// every depth are collected, hidden ones included.
				Stack<string> dirItems = new Stack<string>();
				dirItems.Push(path);
				while (dirItems.Count > 0)
				{
					string dirPath = dirItems.Pop();
					string[] dirNames;
					string[] fileNames;
					try
					{
						dirNames = Directory.GetDirectories(dirPath);
						fileNames = Directory.GetFiles(dirPath);
					}
					catch (UnauthorizedAccessException e)
					{
						continue;
					}
					catch (DirectoryNotFoundException e)
					{
						continue;
					}

					result.AddRange(fileNames.Where(CheckFileName));
					foreach (string dirName in dirNames)
					{
						dirItems.Push(dirName);
					}
				}
			}

			return result;
		}

		public static bool CheckFileName(string fileName)
		{
			return !string.IsNullOrEmpty(fileName) && File.Exists(fileName) && AllowedExtensions.Value.Contains(Path.GetExtension(fileName).ToLower());
		}

		public static bool IsRawExtension(string extension)
		{
			// Accepts the extension with or without a dot and in any case, so "CR2" and ".cr2"
			// both become ".cr2". Lowercasing matters because the RAW list is searched with a
			// case-sensitive Contains; the RAW permission is not consulted.
			string ext = $".{extension.ToLower().Trim('.')}";

			return GetExtensions(ImageFileTypeEnum.RAW).Contains(ext);
		}

		public static IEnumerable<string> GetStartupCorrectImagesPaths(List<string> startupArguments)
        {
			// The first argument is skipped, so [x, a.jpg, photos] processes a.jpg and photos;
			// fewer than two arguments give an empty list.
			return startupArguments.Count < 2 ? new List<string>() : GetCorrectImagePaths(startupArguments.GetRange(1, startupArguments.Count - 1));
        }

		public static string RemoveInvalidFilePathCharacters(this string filename, string replaceChar = "_")
		{
			// Invalid name characters and invalid path characters form one regex class, so
			// separators are replaced too: "a/b:c" becomes "a_b_c".
			string regexSearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
			var r = new Regex($"[{Regex.Escape(regexSearch)}]");
			var defaultFileName = r.Replace(filename, replaceChar);
			return defaultFileName;
		}

		public static string GetNoOverwriteFileName(string filePath)
		{
			if (File.Exists(filePath))
			{
				var extension = Path.GetExtension(filePath) ?? string.Empty;
				filePath = GetNewFilePath(filePath.Replace(extension, string.Empty), extension);
			}
			return filePath;
		}

		private static string GetNewFilePath(string path, string extension)
		{
			int i = 1;
			// If photo.jpg and photo_1.jpg both exist, the loop ends on photo_2.jpg.
			string newPath = $"{path}_{i}{extension}";
			while (File.Exists(newPath))
			{
				newPath = $"{path}_{i++}{extension}";
			}
			return newPath;
		}

		public static HashSet<string> GetAllPossibleImagesExtensions()
		{
			// Reads the RAW permission on every call; only the cached AllowedExtensions copy stays
			// fixed.
			var allowedExtensions = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
			var allExtensions = GetImageFileTypes().SelectMany(GetExtensions);
			allowedExtensions.UnionWith(allExtensions);
			return allowedExtensions;
		}
	}
}
