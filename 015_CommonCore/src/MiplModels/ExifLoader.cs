using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using System.Drawing;
using System;
using System.Runtime.ExceptionServices;
using Unity;

namespace Common.Core.MiplModels
{
	/// <summary>
	/// Wrapper for MIPL.
	/// </summary>
	public class ExifLoader : IExifLoader
	{
		private readonly IMiplExifReader _miplExifReader;


		[InjectionConstructor]
		public ExifLoader(IMiplExifReader miplExifReader)
		{
			// Construction fails at once when no reader is supplied.
			_miplExifReader = miplExifReader.OrThrowIfNull(nameof(miplExifReader));
		}


		#region IExifLoader implementation

		/// <summary>
		/// Gets image size.
		/// </summary>
		/// <param name="fileName">Path to file to take size for.</param>
		public Size GetImageSize(string fileName)
		{
			// Errors from GetImageSize, GetColorDepth and ReadBatchExif reach the caller
			// unchanged; only ReadMetadata catches them.
			return _miplExifReader.GetImageSize(fileName).GetData();
		}

		/// <summary>
		/// Gets image bit depth.
		/// </summary>
		/// <param name="fileName">Path to file to take color depth for.</param>
		public int GetColorDepth(string fileName)
		{
			return _miplExifReader.GetColorDepth(fileName).GetData();
		}

		/// <summary>
		/// Read all image Exif
		/// </summary>
		/// <param name="fileName">Path to file to take exif data for.</param>
		public BatchExifData ReadBatchExif(string fileName)
		{
			return _miplExifReader.ReadBatchExif(fileName).GetData();
		}

		/// <summary>
		/// Read image Exif metadata
		/// </summary>
		/// <param name="path">Path of image file</param>
		[HandleProcessCorruptedStateExceptions]
		public ExifDataWrapper ReadMetadata(string path)
		{
			try
			{
				return _miplExifReader.ReadMetadata(path).GetData();
			}
			catch (Exception e)
			{
				Log.Error(e);
				return null;

			}
		}

		#endregion
	}
}
