/*
 * Reads previews and thumbnails through the injected preview reader, passing the monitor's color
 * profile and color context when building previews. Every method catches any exception, including
 * corrupted-state exceptions from native code, logs it as a warning and returns null, so callers
 * must handle a null result as well as a result without data.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Native.Models;
using MiplWrapper;
using Unity;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.MiplModels
{
	/// <summary>
	/// Wrapper for MIPL.
	/// </summary>
	public class PreviewLoader : IPreviewLoader
	{
		private readonly IPreviewReader _reader;


		[InjectionConstructor]
		public PreviewLoader(IPreviewReader reader)
		{
			_reader = reader.OrThrowIfNull(nameof(reader));
		}


		#region IPreviewLoader implementation

		///<inheritdoc/>
		[HandleProcessCorruptedStateExceptions]
		public IResult<BitmapFrame> GetPreview(string fileName, Size requestedSize)
		{
			try
			{
				return _reader.GetPreview(fileName, requestedSize, false, MonitorInfo.MiplColorProfile, MonitorInfo.ColorContext);
			}
			catch (Exception e)
			{
				Log.Warning(e);
				return null;
			}
		}

		///<inheritdoc/>
		[HandleProcessCorruptedStateExceptions]
		public IResult<BitmapFrame> GetPreviewFromImageData(MiplImageData data, Size size)
		{
			try
			{
				return _reader.GetResizedPreviewFromImageData(data, size, MonitorInfo.MiplColorProfile, MonitorInfo.ColorContext);
			}
			catch (Exception e)
			{
				Log.Warning(e);
				return null;
			}
		}

		///<inheritdoc/>
		[HandleProcessCorruptedStateExceptions]
		public IResult<IMiplImage> GetThumbnail(string fileName, Size requestedSize, ImageOpenFlagWrapper flag)
		{
			try
			{
				return _reader.GetThumbnail(fileName, requestedSize);
			}
			catch (Exception e)
			{
				Log.Warning(e);
				return null;
			}
		}

		///<inheritdoc/>
		[HandleProcessCorruptedStateExceptions]
		public IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize, ImageOpenFlagWrapper flag)
		{
			try
			{
				IResult<IMiplImage> result = _reader.OpenThumbnail(fileName, requestedSize);
				// When the reader's thumbnail has no data, the image reader from the container
				// opens the full file at the requested size with the given flag; its image is put
				// into the same result only when loading reports IR_OK, otherwise the empty result
				// is returned.
				if (result.GetData() == null)
				{
					MiplWrapper.MiplImageLoadResult mipl = IOContainer.Instance.Resolve<Interfaces.IImageReaderWrapper>()
						.OpenImage(fileName, requestedSize, flag).GetData();

					if (mipl != null && mipl.LoadResult == MiplReaderErrorCode.IR_OK)
					{
						result.SetResult(mipl.Image);
					}
				}

				return result;
			}
			catch (Exception e)
			{
				Log.Warning(e);
				return null;
			}
		}

		#endregion
	}
}
