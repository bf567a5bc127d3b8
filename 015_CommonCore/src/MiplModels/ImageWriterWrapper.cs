using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System;
using System.Collections.Generic;

namespace Common.Core.MiplModels
{
	/// <summary>
	/// Image write wrapper for wrapping MIPL ImageWriter.
	/// </summary>
	public class ImageWriterWrapper : IImageWriterWrapper
	{
		private readonly IImageWriter _writer;

		public ImageWriterWrapper(IImageWriter writer)
		{
			// Construction fails at once when no writer is supplied.
			_writer = writer.OrThrowIfNull(nameof(writer));
		}

		#region IImageWriterWrapper impementation

		/// <summary>
		/// Writes image to file.
		/// </summary>
		/// <param name="parameters">Params to write result image.</param>
		public bool WriteImageToFile(IMiplImage image, MiplExportParameters parameters)
		{
			if (image == null)
			{
				throw new ArgumentNullException(nameof(image));
			}

			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			// This changes the caller's parameters object: a null or empty OriginalFileName is
			// overwritten with FileName before writing.
			if (string.IsNullOrEmpty(parameters.OriginalFileName))
			{
				parameters.OriginalFileName = parameters.FileName;
			}

			return _writer.WriteImageToFile(image, parameters).GetData();
		}

		/// <summary>
		/// Writes layers to file.
		/// </summary>
		/// <param name="parameters">Params to write result image.</param>
		public bool WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters)
		{
			if (layers == null)
			{
				throw new ArgumentNullException(nameof(layers));
			}

			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			// Unlike the single-image overload, this one does not fill in OriginalFileName, and an
			// empty list is passed on as it is.
			return _writer.WriteImageToFile(layers, parameters).GetData();
		}

		#endregion
	}
}
