/*
 * Wraps a native clone-and-stamp controller for one layer and keeps a local copy of its brush
 * settings. Neither constructor sends settings to the controller; only SetBrushSetting both stores
 * and forwards them. Point, stroke and preview calls pass straight through. The image getters
 * unwrap the controller's result with GetData, returning either a BitmapSource or a MiplGLImage
 * for the last result over a region, a low-resolution full result, or the preview, while
 * GetFullResult returns the image without unwrapping.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Drawing = System.Drawing;
using MiplWrapper;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Common.Core.MiplModels
{
	public class CloneAndStampControllerWrapper : IDisposable
	{
		private MiplCloneAndStampController _controller;
		private BrushSettingWrapper _brushSetting;

		public uint IdLayer { get; private set; }

		public CloneAndStampControllerWrapper(MiplCloneAndStampController controller, uint idLayer)
		{
			_controller = controller;
			_brushSetting = new BrushSettingWrapper();

			IdLayer = idLayer;
		}

		/// <summary>
		/// Stores the given settings without forwarding them to the controller; SetBrushSetting
		/// must be called to apply them.
		/// </summary>
		public CloneAndStampControllerWrapper(MiplCloneAndStampController controller, BrushSettingWrapper brushSetting, uint idLayer)
		{
			_controller = controller;
			_brushSetting = brushSetting;

			IdLayer = idLayer;
		}

		public void Dispose()
		{
			_controller.Dispose();
		}

		/// <summary>
		/// Returns a fresh object with Opacity, Radius and Softness copied, so edits by the caller
		/// leave the stored settings unchanged.
		/// </summary>
		public BrushSettingWrapper GetBrushSetting()
		{
			return new BrushSettingWrapper
			{
				Opacity = _brushSetting.Opacity,
				Radius = _brushSetting.Radius,
				Softness = _brushSetting.Softness
			};
		}

		public void SetBrushSetting(BrushSettingWrapper brushSetting)
		{
			_brushSetting = brushSetting;
			_controller?.SetBrushSettings(brushSetting);
		}

		public void SetBrushMode(BrushModeEnum brushMode)
		{
			_controller.SetBrushMode(brushMode);
		}

		public void StartStroke()
		{
			_controller.StartStroke();
		}

		public void FinishStroke()
		{
			_controller.FinishStroke();
		}

		public void Stroke(Point point)
		{
			_controller.Stroke(point);
		}

		public void CancelStroke()
		{
			_controller.CancelStroke();
		}

		public Point GetClonePoint()
		{
			return _controller.GetClonePoint();
		}

		public void SetClonePoint(Point clonePoint)
		{
			_controller.SetClonePoint(clonePoint);
		}

		public Point GetStampPoint()
		{
			return _controller.GetStampPoint();
		}

		public void SetStampPoint(Point stampPoint)
		{
			_controller.SetStampPoint(stampPoint);
		}

		public Drawing.Rectangle GetWorkingImageUpdateRect()
		{
			return _controller.GetWorkingImageUpdateRect();
		}

		public Drawing.Rectangle GetPreviewUpdateRect()
		{
			return _controller.GetPreviewUpdateRect();
		}

		public void Preview(Point point)
		{
			_controller.Preview(point);
		}

		public void CancelPreview()
		{
			_controller.CancelPreview();
		}

		public BitmapSource GetLastResult(Drawing.Rectangle roi, Drawing.Size size, Drawing.Rectangle finalRect)
		{
			return _controller.GetLastResult(roi, size, finalRect).GetData();
		}

		public BitmapSource GetFullResultLowRes()
		{
			return _controller.GetFullResultLowRes().GetData();
		}

		public BitmapSource GetPreview()
		{
			return _controller.GetPreview().GetData();
		}

		public MiplGLImage GetLastGLResult(Drawing.Rectangle roi, Drawing.Size size, Drawing.Rectangle finalRect)
		{
			return _controller.GetLastGLResult(roi, size, finalRect).GetData();
		}

		public MiplGLImage GetFullGLResultLowRes()
		{
			return _controller.GetFullGLResultLowRes().GetData();
		}

		public MiplGLImage GetGLPreview()
		{
			return _controller.GetGLPreview().GetData();
		}

		public IMiplImage GetFullResult()
		{
			return _controller.GetFullResult();
		}

		/// <summary>
		/// A rect whose size is empty (width and height both zero) is returned unchanged without
		/// calling the controller: (10,20,0,0) comes back as is, while (10,20,0,5) is not empty and
		/// goes to the controller with the given size.
		/// </summary>
		public Drawing.Rectangle GeVisualUpdateRect(Drawing.Rectangle rect, Drawing.Size size)
		{
			if (rect.Size.IsEmpty)
			{
				return rect;
			}
			return _controller.GeVisualUpdateRect(rect, size);
		}
	}
}
