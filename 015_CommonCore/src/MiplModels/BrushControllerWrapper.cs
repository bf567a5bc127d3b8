/*
 * Wraps a native brush controller for one layer and keeps a local copy of the brush settings so
 * they can be read back without asking the controller. The three-argument constructor and
 * SetBrushSetting store settings and also push them to the controller; the two-argument
 * constructor starts from a default settings object and pushes nothing. A stroke is driven as
 * StartStroke, repeated Stroke calls, then FinishStroke or CancelStroke. Dispose releases the
 * controller and clears the reference, after which the methods using null-conditional calls do
 * nothing.
 */
using MiplWrapper;
using System;
using System.Windows;

namespace Common.Core.MiplModels
{
	public class BrushControllerWrapper : IDisposable
	{
		private MiplBrushController _brushController;
		private BrushSettingWrapper _brushSetting;

		public uint IdLayer { get; private set; }

		public BrushControllerWrapper(MiplBrushController brushController, uint idLayer)
		{
			_brushController = brushController;
			_brushSetting = new BrushSettingWrapper();

			IdLayer = idLayer;
		}

		public BrushControllerWrapper(MiplBrushController brushController, BrushSettingWrapper brushSetting, uint idLayer)
		{
			_brushController = brushController;
			_brushSetting = brushSetting;

			IdLayer = idLayer;

			_brushController?.SetBrushSettings(brushSetting);
		}

		/// <summary>
		/// Returns a new object with Opacity, Radius and Softness copied, so a caller editing it
		/// does not change the stored settings.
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
			_brushController?.SetBrushSettings(brushSetting);
		}

		public void SetMaskSetting(MaskSettingWrapper maskSetting)
		{
			_brushController?.SetMaskSetting(maskSetting);
		}

		public void ForceDensityFeatherApplying()
		{
			_brushController?.ForceDensityFeatherApplying();
		}

		public void SetBrushMode(BrushModeEnum brushMode)
		{
			_brushController.SetBrushMode(brushMode);
		}

		public void StartStroke()
		{
			_brushController.StartStroke();
		}

		/// <summary>
		/// The attribute lets the catch below receive an access violation raised in native code;
		/// such a failure is swallowed and the method returns normally.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public void FinishStroke()
		{
			try
			{
				_brushController.FinishStroke();
			}
			catch (AccessViolationException)
			{
			}
		}

		public void CancelStroke()
		{
			_brushController.CancelStroke();
		}

		public void Stroke(Point point)
		{
			_brushController.Stroke(point);
		}

		public void Dispose()
		{
			if (_brushController != null)
			{
				_brushController.Dispose();
				// Clearing the reference makes a second Dispose do nothing and turns the
				// null-conditional calls into no-ops.
				_brushController = null;
			}
		}

		public void ClearMask()
		{
			if (_brushController != null)
			{
				_brushController.Clear();
			}
		}

		public void FillMask()
		{
			_brushController.SetFill();
		}

		public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
		{
			_brushController.ApplyLinearGradient(setting, isPreview);
		}

		public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
		{
			_brushController.ApplyRadialGradient(setting, isPreview);
		}

		public void GetMask()
		{

		}

		public void InvertMask()
		{
			_brushController.Invert();
		}

		public void SetMask(uint layerID)
		{

		}

		public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation)
		{
			_brushController.SetImageOrientation(imageOrientation);
		}
	}
}
