/*
 * Backs the preview page: it receives preview frames from a PreviewImageModel, exposes the frame
 * and its size for binding, and owns the zoom and compare-visibility view models, both built with
 * the same render manager. Init hands the model three callbacks: one for new previews, one that
 * reads the view size from the zoom view model, and one for selection changes. OnNavigateTo loads
 * the model, context menu, zoom model and compare settings, then requests a preview.
 * OnNavigateFrom unloads zoom and resets the compare settings. Right-clicks decide whether the
 * background color popup opens.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.MenuItems;
using Common.ImageView.Models;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Helper;
using Common.Plugin;
using Sydalin.PreviewImage.Models;
using Common.Infrastructure.Extensions;
using Common.Settings;
using Prism.Commands;
using Sydalin.PreviewImage.UserControls;

namespace Sydalin.PreviewImage.ViewModels
{
	public class PreviewImageViewModel : ObservableItem, INavigateAware
	{
		private readonly IContextMenuItemsFactory _contextMenuItemsFactory;
		private readonly IDispatcher _dispatcher;
		private readonly PreviewImageModel _model;

		private BitmapFrame _image;
		private BitmapFrame _originalImage;
		private List<ICommonMenuItem> _imageMenuItems;
		private bool _isColorPopupVisible;
		private double _imageHeight;
		private double _imageWidth;
		private bool _isImageProcessingNow;

		public PreviewImageViewModel(IContextMenuItemsFactory contextMenuItemsFactory,
			IRenderManager renderManager,
			IDispatcher dispatcher,
			PreviewImageModel previewImageModel)
		{
			_contextMenuItemsFactory = contextMenuItemsFactory;
			_dispatcher = dispatcher;
			_model = previewImageModel;
			ZoomImageViewModel = new ZoomImageViewModel(renderManager);
			CompareVisibilityViewModel = new CompareVisibilityViewModel(renderManager);
			Init();
		}

		public List<ICommonMenuItem> ImageMenuItems
		{
			get => _imageMenuItems;
			set
			{
				if (_imageMenuItems != value)
				{
					_imageMenuItems = value;
					RaisePropertyChanged(nameof(ImageMenuItems));
				}
			}
		}


		public bool IsColorPopupVisible
		{
			get => _isColorPopupVisible;
			set
			{
				if (_isColorPopupVisible != value)
				{
					_isColorPopupVisible = value;
					RaisePropertyChanged(nameof(IsColorPopupVisible));
				}
			}
		}

		public BitmapFrame Image
		{
			get => _image;
			set
			{
				if (_image != value)
				{
					_image = value;
					RaisePropertyChanged(nameof(Image));
				}
			}
		}

		public BitmapFrame OriginalImage
		{
			get => _originalImage;
			set
			{
				// Unlike the other properties, this setter raises PropertyChanged on every
				// assignment, even when the same frame is set again.
				_originalImage = value;
				RaisePropertyChanged(nameof(OriginalImage));
			}
		}

		public double ImageWidth
		{
			get => _imageWidth;
			set
			{
				if (_imageWidth.IsNotCloseTo(value))
				{
					_imageWidth = value;
					RaisePropertyChanged(nameof(ImageWidth));
				}
			}
		}

		public double ImageHeight
		{
			get => _imageHeight;
			set
			{
				if (_imageHeight.IsNotCloseTo(value))
				{
					_imageHeight = value;
					RaisePropertyChanged(nameof(ImageHeight));
				}
			}
		}

		public bool IsImageProcessingNow
		{
			get => _isImageProcessingNow;
			set
			{
				if (_isImageProcessingNow!=value)
				{
					_isImageProcessingNow = value;
					RaisePropertyChanged(nameof(IsImageProcessingNow));
				}
			}
		}

		/// <summary>
		/// Evaluates to false when no image model is selected; because it is computed, its change
		/// is raised by hand on navigation and when the selection changes.
		/// </summary>
		public bool IsImageAccesible => _model.SelectedModel?.GetIsPathAccessible() ?? false;

		public CompareVisibilityViewModel CompareVisibilityViewModel { get; }

		public ZoomImageViewModel ZoomImageViewModel { get; }

		/// <summary>
		/// Built with a delegate that passes each entry through Translate.
		/// </summary>
		public BackgroundColorList BackgroundColorList { get; } = new BackgroundColorList((x) => x.Translate());

		/// <summary>
		/// A new command instance is created on each read of this property; the zoom view model
		/// caches its commands instead.
		/// </summary>
		public DelegateCommand<MouseButtonEventArgs> ShowPopupCommand => new DelegateCommand<MouseButtonEventArgs>(OnShowPopup);

		public void OnNavigateTo(IImageDocument document)
		{
			_model.LoadModel();
			ImageMenuItems = _contextMenuItemsFactory.GetContextMenuItems();
			ZoomImageViewModel.LoadModel();
			CompareVisibilityViewModel.LoadControlSettings(new ControlSettings
			{
				IsCanCompare = true,
				IsCanQuickCompare = true
			});
			// Requested after the zoom model is loaded, because an arriving preview calls into the
			// zoom model through SetActualPreviewSize.
			_model.RequestPreview();
			RaisePropertyChanged(nameof(IsImageAccesible));
		}

		public void OnNavigateFrom()
		{
			ZoomImageViewModel.UnloadModel();
			CompareVisibilityViewModel.ResetControlSettings();
		}

		private void Init()
		{
			// Assigned with = rather than +=, so each assignment replaces any callback the model
			// held before.
			_model.SingleImagePreviewUpdated = OnSingleImagePreviewUpdated;
			// The model reads the view size from the zoom view model, whose AvailableWidth and
			// AvailableHeight the view sets on grid size changes.
			_model.GetSizeView = ZoomImageViewModel.OnGetSizeView;
			_model.SelectedImageModelChanged = SelectedImageModelChanged;
		}

		private void SelectedImageModelChanged()
		{
			RaisePropertyChanged(nameof(IsImageAccesible));
		}

		private void OnSingleImagePreviewUpdated(BitmapFrame bitmapSource, System.Drawing.Size imageSize)
		{
			// Updates are queued on the dispatcher; a null frame still clears Image but leaves the
			// zoom size and the width and height at their previous values.
			_dispatcher.InvokeAsync(() =>
			{
				Image = bitmapSource;
				if (bitmapSource == null)
				{
					return;
				}
				ZoomImageViewModel.SetActualPreviewSize(imageSize);
				// These take the frame's WPF Height and Width, in device-independent units, which
				// can differ from the imageSize handed to zoom.
				ImageHeight = bitmapSource.Height;
				ImageWidth = bitmapSource.Width;
			});
		}

		private bool IsClickOverImage(MouseButtonEventArgs args)
		{
			// Walks from the event source up to the nearest UserControl, then down to its
			// FitToScreenPreview and its Image; if any step finds nothing, the click counts as not
			// over the image.
			var userControl = UIHelper.FindParent<System.Windows.Controls.UserControl>(args.Source as DependencyObject);
			var previewUserControl = userControl == null ? null : UIHelper.FindChild<FitToScreenPreview>(userControl);
			var imageControl = previewUserControl == null ? null : UIHelper.FindChild<System.Windows.Controls.Image>(previewUserControl);
			if (imageControl == null)
			{
				return false;
			}
			var position = args.GetPosition(imageControl);
			// HitTest returns null when the point misses the image's rendered content, so a click
			// on empty space inside the Image control counts as outside.
			HitTestResult hitResult = VisualTreeHelper.HitTest(imageControl, position);
			return hitResult != null;
		}

		private void OnShowPopup(MouseButtonEventArgs args)
		{
			var isPluginMode = PluginManager.Instance.IsPluginMode;
			// In plugin mode the popup always opens; otherwise only for clicks off the image.
			// Handled follows the result, so the event keeps routing when no popup is shown.
			IsColorPopupVisible = isPluginMode || !IsClickOverImage(args);
			args.Handled = IsColorPopupVisible;
		}
	}
}
