/*
 * Validates a set of exposure files and merges them into an HDR image through the native HDR
 * engine. GetHDRPathesError checks the paths in order and records both the size of a valid set and
 * a code for the outcome, which GetLastImagesSize and GetLastHDRPathesError read back afterwards,
 * so it must run before those getters. MakeHDR runs the merge, forwarding each progress phase to
 * the MakeHDRStatus event and storing the merged image and middle data in MiplImage and
 * MiplMiddle. Image size and bit depth come from the injected EXIF loader.
 */
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Common.Core.MiplModels
{
	/// <summary>
	/// Wrapper for MIPL.
	/// </summary>
	public class HdrWrapper
	{
		private readonly IResultFactory _resultFactory;
		private readonly IConvertImageHelper _convertImageHelper;
		private readonly IExifLoader _exifLoader;

		/// <summary>
		/// Holds a non-empty size only when the last GetHDRPathesError call passed every check.
		/// </summary>
		private Size _lastImagesSize;
		/// <summary>
		/// Reset to Ok at the start of each validation and overwritten by the first check that
		/// fails.
		/// </summary>
		private HDRPathesErrorEnum _lastHDRPathesError;

		public event Action<int> MakeHDRStatus;

		public IMiplImage MiplImage
		{
			get;
			private set;
		}

		public MiplImageData MiplMiddle
		{
			get;
			private set;
		}


		[Unity.InjectionConstructor]
		public HdrWrapper(IResultFactory resultFactory, IConvertImageHelper convertImageHelper, IExifLoader exifLoader)
		{
			_resultFactory = resultFactory.OrThrowIfNull(nameof(resultFactory));
			_convertImageHelper = convertImageHelper.OrThrowIfNull(nameof(convertImageHelper));
			_exifLoader = exifLoader.OrThrowIfNull(nameof(exifLoader));
		}


		#region HdrWrapper implementation

		/// <summary>
		/// Creates hdr layer from files
		/// </summary>
		/// <param name="pathToFiles">file pathes</param>
		/// <param name="settings">hdr settings</param>
		public void MakeHDR(string[] pathToFiles, HDRSettingWrapper settings)
		{
			// A new engine is created for each merge and disposed once both results have been
			// taken from the returned tuple.
			MiplHDR hdr = new MiplHDR();

			// MakeHDRCallBack is passed so each phase the engine reports is raised as
			// MakeHDRStatus.
			var results = hdr.MakeHDR(_resultFactory, _convertImageHelper, pathToFiles.ToList(), settings, MakeHDRCallBack);
			MiplImage = results.Item1;
			MiplMiddle = results.Item2;

			hdr.Dispose();
		}

		public void MakeHDRCallBack(int phase)
		{
			RaiseMakeHDRStatus(phase);
		}

		/// <summary>
		/// Defines path to images
		/// </summary>
		/// <param name="pathToFiles">list of paths for exposures(min 2, max 10)</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public static List<KeyValuePair<string, float>> SortPathsByEV(List<string> pathToFiles)
		{
			MiplHDR hdr = new MiplHDR();

			// An access violation from the native reader is turned into a NullReferenceException
			// with a readable message, so callers receive an ordinary exception.
			try
			{
				return hdr.SortPathsByEV(pathToFiles);
			}
			catch (AccessViolationException)
			{
				throw new NullReferenceException("Mipl failed to open image file(s)");
			}
		}

		private string ParseError(MiplReaderErrorCode code, string fileName)
		{
			if (code == MiplReaderErrorCode.IR_NOT_SUPPORTED_IMAGE_SIZE)
			{
				return TranslatorExtension.Translate("Incorrect image size.\\nThe minimum image size is 50x50 pixels.");
			}
			if (code == MiplReaderErrorCode.IR_NOT_SUPPORTED_FORMAT)
			{
				return string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), fileName);
			}
			if (code == MiplReaderErrorCode.IR_FILE_NOT_EXIST)
			{
				return TranslatorExtension.Translate("Incorrect image. File not found.");
			}

			return TranslatorExtension.Translate("Incorrect image.");
		}

		/// <summary>
		/// Returns an empty string when the set is valid, otherwise the translated message of the
		/// first failing check. Checks run in order: non-empty list, count permission, file-name
		/// check and RAW permission for the first file, first file's size, then for each further
		/// file its size, orientation, file name, extension and bit depth against the first.
		/// </summary>
		public string GetHDRPathesError(string[] pathToFiles)
		{
			string errorResult = string.Empty;

			// Both outputs are reset so a failure leaves no size or code from an earlier call.
			_lastImagesSize = new Size();
			_lastHDRPathesError = HDRPathesErrorEnum.Ok;

			if (pathToFiles == null || !pathToFiles.Any())
			{
				errorResult = TranslatorExtension.Translate("No files to open.");
				_lastHDRPathesError = HDRPathesErrorEnum.NoFilesToOpen;
				return errorResult;
			}

			// Without this permission at most three paths pass; four or more fail here.
			if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadMore3ImgesToHDR) && pathToFiles.Length > 3)
			{
				errorResult = TranslatorExtension.Translate("Aurora HDR Express can not merge more than 3 brackets.\\nTo merge 4 and more exposure brackets, get Aurora HDR 2019.\\nYou’ll also get access to additional tools and features.");
				_lastHDRPathesError = HDRPathesErrorEnum.Permission3Images;
				return errorResult;
			}

			if (!ImageFileTypes.CheckFileName(pathToFiles.First()))
			{
				errorResult = string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), pathToFiles[0]);
				_lastHDRPathesError = HDRPathesErrorEnum.NotRecognizedFileFormat;
				return errorResult;
			}

			string firstExtension = Path.GetExtension(pathToFiles[0]);

			if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages))
			{
				if (ImageFileTypes.IsRawExtension(firstExtension?.ToLower()))
				{
					// The result is the bare extension rather than a message; callers tell this
					// case apart by the PermissionNoRaw code.
					errorResult = firstExtension;
					_lastHDRPathesError = HDRPathesErrorEnum.PermissionNoRaw;
					return errorResult;
				}
			}

			Size firstImageSize = GetImageSize(pathToFiles[0]);
			// An empty size from the EXIF loader is taken to mean the file could not be read.
			if (firstImageSize == Size.Empty)
			{
				errorResult = string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), pathToFiles[0]);
				_lastHDRPathesError = HDRPathesErrorEnum.NotRecognizedFileFormat;
				return errorResult;
			}

			// A single file is valid once its size is known; no depth or cross-file checks apply
			// to it.
			if (!pathToFiles.Skip(1).Any())
			{
				_lastImagesSize = firstImageSize;
				return errorResult;
			}

			int firstBitPerChanel = GetColorDepth(pathToFiles[0]);

			for (int i = 1; i < pathToFiles.Length; i++)
			{
				string path = pathToFiles[i];
				Size secondImageSize = GetImageSize(path);
				if (secondImageSize == Size.Empty)
				{
					errorResult = string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), path);
					_lastHDRPathesError = HDRPathesErrorEnum.NotRecognizedFileFormat;
					return errorResult;
				}

				// AreSizesSimilar also accepts swapped width and height, so a rotated frame passes
				// here and is caught by the width check below: first 6000x4000 and second
				// 4000x6000 give DifferentOrientation, not DifferentSize.
				if (!AreSizesSimilar(secondImageSize, firstImageSize))
				{
					// i + 1 turns the zero-based index into the image number shown to the user, so
					// the second file is reported as image 2.
					errorResult = string.Format(TranslatorExtension.Translate("Error\\nFirst image is {0} but image {1} is {2}.\\nImages do not have the same width and height."), firstImageSize, (i + 1), secondImageSize);
					_lastHDRPathesError = HDRPathesErrorEnum.DifferentSize;
					return errorResult;
				}

				if (secondImageSize.Width != firstImageSize.Width)
				{
					errorResult = TranslatorExtension.Translate("Error\\nImages do not have the same orientation.");
					_lastHDRPathesError = HDRPathesErrorEnum.DifferentOrientation;
					return errorResult;
				}

				if (!ImageFileTypes.CheckFileName(path))
				{
					errorResult = string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), path);
					_lastHDRPathesError = HDRPathesErrorEnum.NotRecognizedFileFormat;
					return errorResult;
				}

				if (!IsExtentionsEqual(Path.GetExtension(path), firstExtension))
				{
					errorResult = TranslatorExtension.Translate("Error\\nAll images should have the same file extension.");
					_lastHDRPathesError = HDRPathesErrorEnum.DifferentExtensions;
					return errorResult;
				}

				if (GetColorDepth(path) != firstBitPerChanel)
				{
					errorResult = TranslatorExtension.Translate("Error\\nImages do not have the same number of bits per channel.");
					_lastHDRPathesError = HDRPathesErrorEnum.DifferentDepth;
					return errorResult;
				}
			}

			// The size is recorded only after every file has passed all checks.
			_lastImagesSize = firstImageSize;
			return errorResult;
		}

		public Size GetLastImagesSize()
		{
			return _lastImagesSize;
		}

		public HDRPathesErrorEnum GetLastHDRPathesError()
		{
			return _lastHDRPathesError;
		}

		/// <summary>
		/// Gets single image size.
		/// </summary>
		/// <param name="pathToFile">Path to file to take size for.</param>
		public Size GetImageSize(string pathToFile)
		{
			return _exifLoader.GetImageSize(pathToFile);
		}

		/// <summary>
		/// Gets single image bit depth.
		/// </summary>
		/// <param name="fileName">Path to file to take color depth for.</param>
		public int GetColorDepth(string fileName)
		{
			return _exifLoader.GetColorDepth(fileName);
		}

		#endregion

		#region private methods

		/// <summary>
		/// True for equal sizes or for sizes that match after swapping width and height, e.g.
		/// 4000x6000 against 6000x4000.
		/// </summary>
		private static bool AreSizesSimilar(Size size1, Size size2)
		{
			return (size1.Height == size2.Height && size1.Width == size2.Width) ||
				(size1.Height == size2.Width && size1.Width == size2.Height);
		}

		/// <summary>
		/// The null-conditional call makes raising safe when nothing is subscribed.
		/// </summary>
		private void RaiseMakeHDRStatus(int phase)
		{
			MakeHDRStatus?.Invoke(phase);
		}

		/// <summary>
		/// Comparison ignores case, and .tif and .tiff count as the same, so ".TIF" and ".tiff"
		/// match. A null or empty extension never matches, not even another empty one.
		/// </summary>
		private bool IsExtentionsEqual(string ext1, string ext2)
		{
			if (string.IsNullOrEmpty(ext1) || string.IsNullOrEmpty(ext2))
			{
				return false;
			}

			if (ext1.ToLower() == ext2.ToLower())
			{
				return true;
			}

			if (ext1.ToLower() == ".tiff" || ext1.ToLower() == ".tif")
			{
				if (ext2.ToLower() == ".tiff" || ext2.ToLower() == ".tif")
				{
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
