/*
 * Holds three visibility flags, for the processed image, the original image and a splitter, and
 * switches them among three layouts: default (processed image only), compare (all three shown) and
 * quick compare (original only). The model built from the render manager raises two events whose
 * bool argument picks the layout. Init subscribes to both events during construction and applies
 * the default layout. Quick compare saves the splitter state on entry, so leaving it returns to
 * compare or default layout to match.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.MVVM;
using Sydalin.PreviewImage.Models;

namespace Sydalin.PreviewImage.ViewModels
{
	public class CompareVisibilityViewModel : ObservableItem
	{
		private readonly CompareVisibilityModel _compareVisibilityModel;
		private bool _originalImageIsVisible;
		private bool _imageIsVisible;
		private bool _splitterImageIsVisible;
		/// <summary>
		/// Splitter state captured on entering quick compare and read on leaving it to choose the
		/// layout to return to.
		/// </summary>
		private bool _splitterImageIsVisibleBeforeQuickCompare;
		/// <summary>
		/// Set while quick compare is active so that a repeated activation does not overwrite the
		/// saved splitter state.
		/// </summary>
		private bool _isQuickCompareActivate;

		public CompareVisibilityViewModel(IRenderManager renderManager)
		{
			_compareVisibilityModel = new CompareVisibilityModel(renderManager);
			Init();
		}

		public bool OriginalImageIsVisible
		{
			get => _originalImageIsVisible;
			set
			{
				if (_originalImageIsVisible != value)
				{
					_originalImageIsVisible = value;
					RaisePropertyChanged(nameof(OriginalImageIsVisible));
				}
			}
		}

		public bool ImageIsVisible
		{
			get => _imageIsVisible;
			set
			{
				if (_imageIsVisible != value)
				{
					_imageIsVisible = value;
					RaisePropertyChanged(nameof(ImageIsVisible));
				}
			}
		}

		public bool SplitterImageIsVisible
		{
			get => _splitterImageIsVisible;
			set
			{
				if (_splitterImageIsVisible != value)
				{
					_splitterImageIsVisible = value;
					RaisePropertyChanged(nameof(SplitterImageIsVisible));
				}
			}
		}

		public void LoadControlSettings(IControlSettings controlSettings)
		{
			_compareVisibilityModel.LoadModel(controlSettings);
		}

		public void ResetControlSettings()
		{
			_compareVisibilityModel.UnloadModel();
		}

		public void SetDefaultVisibility()
		{
			SplitterImageIsVisible = false;
			OriginalImageIsVisible = false;
			ImageIsVisible = true;
		}

		public void SetQuickCompareVisibility()
		{
			// Without this guard a second activation would save the splitter flag already cleared
			// by the first one (false), and leaving would then fall back to default instead of
			// compare.
			if (_isQuickCompareActivate)
			{
				return;
			}

			// Must be read before the next line clears the splitter flag.
			_splitterImageIsVisibleBeforeQuickCompare = SplitterImageIsVisible;
			SplitterImageIsVisible = false;
			OriginalImageIsVisible = true;
			ImageIsVisible = false;
			_isQuickCompareActivate = true;
		}

		public void RemoveQuickCompareVisibility()
		{
			// Example: entered from compare layout, the saved flag is true, so all three views
			// come back; entered from default layout, it is false, so only the processed image is
			// shown again.
			if (_splitterImageIsVisibleBeforeQuickCompare)
			{
				SetCompareVisibility();
			}
			else
			{
				SetDefaultVisibility();
			}

			_isQuickCompareActivate = false;
		}

		public void SetCompareVisibility()
		{
			SplitterImageIsVisible = true;
			OriginalImageIsVisible = true;
			ImageIsVisible = true;
		}

		private void Init()
		{
			_compareVisibilityModel.CompareVisibilityChanged += OnModelCompareVisibilityChanged;
			_compareVisibilityModel.QuickCompareVisibilityChanged += OnModelQuickCompareVisibilityChanged;
			SetDefaultVisibility();
		}

		private void OnModelCompareVisibilityChanged(bool isVisible)
		{
			if (isVisible)
			{
				SetCompareVisibility();
			}
			else
			{
				SetDefaultVisibility();
			}
		}

		private void OnModelQuickCompareVisibilityChanged(bool isVisible)
		{
			if (isVisible)
			{
				SetQuickCompareVisibility();
			}
			else
			{
				RemoveQuickCompareVisibility();
			}
		}
	}
}
