/*
 * Converts a WPF bitmap frame from its first embedded color profile to the monitor's profile for
 * display. A frame without a profile, one already equal to the monitor's, or any frame when no
 * monitor profile is known comes back unchanged. A failed conversion is logged and gives null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Common.Infrastructure.Logics.Loggers;
using Common.Native.Models;

namespace Common.Core.Models.Image
{
	public static class ColorContextConverter
	{
		public static BitmapFrame Convert(BitmapFrame frame)
		{
			// CheckAccess false means the caller is not on the frame's thread, so the frame is
			// returned untouched.
			if (frame == null || !frame.CheckAccess())
				return frame;

			var monitorColorContext = MonitorInfo.ColorContext;
			if (monitorColorContext == null)
				return frame;

			var frameColorContext = frame.ColorContexts?.FirstOrDefault();
			if (frameColorContext == monitorColorContext || frameColorContext == null)
				return frame;

			// A frame that is already frozen or cannot be frozen is cloned before conversion.
			var baseFrame = frame.CanFreeze && !frame.IsFrozen ? frame : frame.Clone();

			try
			{
				var convertedFrame = Convert(baseFrame, frameColorContext, monitorColorContext);

				// Freezing lets the result be used from other threads.
				if (convertedFrame.CanFreeze)
					convertedFrame.Freeze();

				return convertedFrame;
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
				return null;
			}
		}

		private static BitmapFrame Convert(BitmapSource source, ColorContext srcColorContext, ColorContext dstColorContext)
		{
			// Keeps the source pixel format, adds no thumbnail or metadata, and tags the new frame
			// with only the destination profile.
			return BitmapFrame.Create(new ColorConvertedBitmap(source, srcColorContext, dstColorContext, source.Format), null, null, CreateContexts(dstColorContext));
		}

		private static ReadOnlyCollection<ColorContext> CreateContexts(ColorContext colorContext)
		{
			return new ReadOnlyCollection<ColorContext>(new System.Collections.Generic.List<ColorContext> { colorContext });
		}
	}
}
