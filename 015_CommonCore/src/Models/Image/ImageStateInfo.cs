/*
 * Holds the view state of a shown image: its pixel size, position, scale, zoom mode, compare
 * visibility and flip/rotate state. It also keeps a DPI factor that scales the images grid size.
 * The scaled grid size is worked out only inside SetImagesGridSize, so the scale must be set
 * before the grid size for the two to agree.
 */
using System;
using System.Windows;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Common.Native.Models;

namespace Common.Core.Models.Image
{
	public class ImageStateInfo : ICloneable
	{
		private double _dpiScale;
		private Size _imagesGridSize;
		private Size _imagesGridSizeWithDpiScale;

		public System.Drawing.Size ImagePixelSize { get; internal set; }
		public bool IsUseDpiScale { get; private set; }
		public double DpiScale => _dpiScale;
		public Point Position { get; internal set; }
		public double Scale { get; internal set; }
		public ZoomModeEnum ZoomMode { get; internal set; }
		public bool IsCompareVisibile { get; internal set; }
		public FlipRotateInfo FlipRotateInfo { get; internal set; }
		public Size ImagesGridSize => _imagesGridSize;
		internal Size ParentGridSize { get; set; }
		internal Size ImagesGridSizeWithDpiScale => _imagesGridSizeWithDpiScale;

		public object Clone()
		{
			// Sizes and points are copied by value, but FlipRotateInfo is rebuilt so that changes
			// to the clone's copy do not reach the original.
			var res = (ImageStateInfo) MemberwiseClone();
			if (FlipRotateInfo != null)
			{
				var flipRotateInfo = new FlipRotateInfo(FlipRotateInfo.Angle, FlipRotateInfo.FlipVertical, FlipRotateInfo.FlipHorizontal);
				res.FlipRotateInfo = flipRotateInfo;
			}
			return res;
		}

		internal void DpiChanged(double dpi)
		{
			SetScale(dpi);
			// The grid size is cleared because its scaled copy used the old factor. The caller
			// must set the grid size again after a DPI change.
			SetImagesGridSize(Size.Empty);
		}

		internal void SetImagesGridSize(Size imagesGridSize)
		{
			_imagesGridSize = imagesGridSize;
			// With DpiScale 1.5, an 800x600 grid gives 1200x900. Size.Empty stays empty rather
			// than being scaled.
			_imagesGridSizeWithDpiScale = imagesGridSize != Size.Empty ? new Size(imagesGridSize.Width * DpiScale, imagesGridSize.Height * DpiScale) : Size.Empty;
		}

		internal void SetIsUseDpiScale(bool isUseDpiScale)
		{
			IsUseDpiScale = isUseDpiScale;
			// This recomputes the factor from the current monitor DPI, but leaves the scaled grid
			// size as it was.
			SetScale(MonitorInfo.Dpi);
		}

		private void SetScale(double dpi)
		{
			if (!IsUseDpiScale)
			{
				_dpiScale = 1d;
			}
			else
			{				
				// A dpi twice DefaultDpi gives a factor of 2. When DPI scaling is off, the factor
				// stays at 1 whatever the dpi.
				_dpiScale = dpi / MonitorInfo.DefaultDpi;
			}
		}
	}
}
