/*
 * Turns mouse, wheel and touch input on the preview into calls on two models that share the render
 * manager. ZoomImageModel owns zoom mode, scale and position and reports them through three
 * events, which are copied into bindable properties. MoveModel handles panning and zoom-to-point,
 * taking the current ZoomMode or ZoomPosition as input. Available size flows both ways: the view
 * writes AvailableWidth and AvailableHeight, and the zoom model and PreviewImageModel read them
 * back through OnGetSizeView. SetActualPreviewSize records the pixel size of a new preview and
 * asks the zoom model to recompute. The cursor shows whether the image can be moved.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Cursors.Helpers;
using Common.MVVM;
using Common.Infrastructure.Enums;
using Sydalin.PreviewImage.Models;
using Prism.Commands;
using Point = System.Windows.Point;
using Common.Core.Interfaces;

namespace Sydalin.PreviewImage.ViewModels
{
	/// <summary>
	/// Contains the logic for zoom operation
	/// </summary>
	public class ZoomImageViewModel : ObservableItem
	{
		private readonly ZoomImageModel _zoomImageModel;
		private readonly MoveModel _moveModel;
		/// <summary>
		/// Replaced on each button press, button release and mouse move.
		/// </summary>
		private Cursor _zoomCursor;
		private bool _imageIsVisible;
		private double _availableWidth;
		private double _availableHeight;
		private double _scale;
		private Size _imagePixelSize;
		private Size _controlSize;
		private Point _zoomPosition;
		private ZoomModeEnum _zoomMode;
		private DelegateCommand _sizeChangedCommand;
		private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;
		private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;
		private DelegateCommand<MouseEventArgs> _mouseEnterCommand;
		private DelegateCommand<MouseEventArgs> _mouseLeaveCommand;
		private DelegateCommand<MouseEventArgs> _mouseMoveCommand;
		private DelegateCommand<MouseWheelEventArgs> _mouseWheelCommand;
		private DelegateCommand<ManipulationStartedEventArgs> _manipulationStartedCommand;
		private DelegateCommand<ManipulationDeltaEventArgs> _manipulationDeltaCommand;
		private DelegateCommand<ManipulationInertiaStartingEventArgs> _manipulationInertiaStartingCommand;
		private DelegateCommand<ManipulationCompletedEventArgs> _manipulationCompletedCommand;

		public ZoomImageViewModel(IRenderManager renderManager)
		{
			_zoomImageModel = new ZoomImageModel(renderManager);
			_moveModel = new MoveModel(renderManager);
			// Starts true; nothing else here changes it.
			ImageIsVisible = true;
			Init();
		}

		/// <summary>
		/// Gets or sets the zoom cursor
		/// </summary>
		public Cursor ZoomCursor
		{
			get => _zoomCursor;
			set
			{
				if (_zoomCursor != value)
				{
					_zoomCursor = value;
					RaisePropertyChanged(nameof(ZoomCursor));
				}
			}
		}

		/// <summary>
		/// Gets the current image pixel size
		/// </summary>
		public Size ImagePixelSize
		{
			get => _imagePixelSize;
			set
			{
				if (_imagePixelSize != value)
				{
					_imagePixelSize = value;
					RaisePropertyChanged(nameof(ImagePixelSize));
				}
			}
		}

		/// <summary>
		/// Width of thr viewer.
		/// The part of the window that the viewer can be located.
		/// </summary>
		public double AvailableWidth
		{
			get => _availableWidth;
			set
			{
				if (_availableWidth != value)
				{
					_availableWidth = value;
					RaisePropertyChanged(nameof(AvailableWidth));
				}
			}
		}

		/// <summary>
		/// Height of thr viewer.
		/// The part of the window that the viewer can be located.
		/// </summary>
		public double AvailableHeight
		{
			get => _availableHeight;
			set
			{
				if (_availableHeight != value)
				{
					_availableHeight = value;
					RaisePropertyChanged(nameof(AvailableHeight));
				}
			}
		}

		public double Scale
		{
			get => _scale;
			set
			{
				if (_scale != value)
				{
					_scale = value;
					RaisePropertyChanged(nameof(Scale));
				}
			}
		}

		/// <summary>
		/// Gets or sets the current grid size
		/// </summary>
		public Size ControlSize
		{
			get => _controlSize;
			set
			{
				if (_controlSize != value)
				{
					_controlSize = value;
					RaisePropertyChanged(nameof(ControlSize));
				}
			}
		}

		public ZoomModeEnum ZoomMode
		{
			get => _zoomMode;
			set
			{
				if (_zoomMode != value)
				{
					_zoomMode = value;
					RaisePropertyChanged(nameof(ZoomMode));
				}
			}
		}

		public Point ZoomPosition
		{
			get => _zoomPosition;
			set
			{
				if (_zoomPosition != value)
				{
					_zoomPosition = value;
					RaisePropertyChanged(nameof(ZoomPosition));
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

		/// <summary>
		/// Each command is created on first read and cached, so bindings and the code-behind
		/// receive the same instance.
		/// </summary>
		public DelegateCommand SizeChangedCommand => _sizeChangedCommand
			?? (_sizeChangedCommand = new DelegateCommand(SizeChangedCommandExecute));

		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand => _mouseLeftButtonDownCommand
			?? (_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonDownCommandExecute));

		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand => _mouseLeftButtonUpCommand
			?? (_mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUpCommandExecute));

		public DelegateCommand<MouseEventArgs> MouseMoveCommand => _mouseMoveCommand
			?? (_mouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMoveCommandExecute));

		public DelegateCommand<MouseEventArgs> MouseEnterCommand => _mouseEnterCommand
			?? (_mouseEnterCommand = new DelegateCommand<MouseEventArgs>(MouseEnterCommandExecute));

		public DelegateCommand<MouseEventArgs> MouseLeaveCommand => _mouseLeaveCommand
			?? (_mouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeaveCommandExecute));

		public DelegateCommand<MouseWheelEventArgs> MouseWheelCommand => _mouseWheelCommand
			?? (_mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(MouseWheelCommandExecute));

		public DelegateCommand<ManipulationStartedEventArgs> ManipulationStartedCommand => _manipulationStartedCommand
			?? (_manipulationStartedCommand = new DelegateCommand<ManipulationStartedEventArgs>(ManipulationStartedCommandExecute));

		public DelegateCommand<ManipulationDeltaEventArgs> ManipulationDeltaCommand => _manipulationDeltaCommand
			?? (_manipulationDeltaCommand = new DelegateCommand<ManipulationDeltaEventArgs>(ManipulationDeltaCommandExecute));

		public DelegateCommand<ManipulationInertiaStartingEventArgs> ManipulationInertiaStartingCommand => _manipulationInertiaStartingCommand
			?? (_manipulationInertiaStartingCommand = new DelegateCommand<ManipulationInertiaStartingEventArgs>(ManipulationInertiaStartingCommandExecute));

		public DelegateCommand<ManipulationCompletedEventArgs> ManipulationCompletedCommand => _manipulationCompletedCommand
			?? (_manipulationCompletedCommand = new DelegateCommand<ManipulationCompletedEventArgs>(ManipulationCompletedCommandExecute));

		public void LoadModel()
		{
			_zoomImageModel.LoadModel();
		}

		public void UnloadModel()
		{
			_zoomImageModel.UnloadModel();
		}

		public void SetActualPreviewSize(System.Drawing.Size imageSize)
		{
			// Converts the integer System.Drawing.Size into a WPF Size; for example 4000 by 3000
			// becomes 4000.0 by 3000.0. Then the zoom model is asked to SetCurrentValues.
			ImagePixelSize = new Size(imageSize.Width, imageSize.Height);
			_zoomImageModel.SetCurrentValues();
		}

		private void Init()
		{
			_zoomImageModel.ZoomModeChanged += OnZoomModeChanged;
			_zoomImageModel.ZoomScaleChanged += OnZoomScaleChanged;
			_zoomImageModel.ZoomPositionChanged += OnZoomPositionChanged;
			// The zoom model pulls the view size through this callback when it needs it, so it
			// sees the latest AvailableWidth and AvailableHeight.
			_zoomImageModel.GetSizeView = OnGetSizeView;
		}

		/// <summary>
		/// Public because PreviewImageViewModel passes it to its own model; returns a size of 0 by
		/// 0 until the view has reported a size.
		/// </summary>
		public Size OnGetSizeView()
		{
			return new Size(AvailableWidth, AvailableHeight);
		}

		/// <summary>
		/// The three handlers copy model events into properties, whose equality checks suppress
		/// repeated notifications for unchanged values.
		/// </summary>
		private void OnZoomPositionChanged(Point newPosition)
		{
			ZoomPosition = newPosition;
		}

		private void OnZoomScaleChanged(double scale)
		{
			Scale = scale;
		}

		private void OnZoomModeChanged(ZoomModeEnum zoomMode)
		{
			ZoomMode = zoomMode;
		}

		private void SizeChangedCommandExecute()
		{
			// Runs after the view has written the new AvailableWidth and AvailableHeight, so
			// GridSizeChanged receives the new size.
			_zoomImageModel.GridSizeChanged(OnGetSizeView());
		}

		private void MouseLeftButtonDownCommandExecute(MouseButtonEventArgs args)
		{
			// Mouse.LeftButton is read live, so the cursor reflects the button state when the
			// event is handled.
			UpdateZoomCursor();
			_moveModel.StartMove(ZoomMode, args);
		}

		private void MouseLeftButtonUpCommandExecute(MouseButtonEventArgs args)
		{
			UpdateZoomCursor();
			_moveModel.StopMove(ZoomMode, args);
		}

		private void MouseMoveCommandExecute(MouseEventArgs args)
		{
			UpdateZoomCursor();
			// A move passes the current ZoomPosition, while start and stop pass ZoomMode.
			_moveModel.Move(ZoomPosition, args);
		}

		private void MouseEnterCommandExecute(MouseEventArgs args)
		{
		}

		private void MouseLeaveCommandExecute(MouseEventArgs args)
		{
		}

		private void MouseWheelCommandExecute(MouseWheelEventArgs args)
		{
			// The wheel goes straight to MoveModel, and the cursor is not updated.
			_moveModel.ZoomToPoint(args);
		}

		private void ManipulationStartedCommandExecute(ManipulationStartedEventArgs args)
		{
			_moveModel.StartMove(ZoomMode, args);
			// Marked handled so the touch manipulation is not routed further.
			args.Handled = true;
		}

		private void ManipulationDeltaCommandExecute(ManipulationDeltaEventArgs args)
		{
			// Deltas with no active manipulators are ignored.
			if (args.Manipulators.Any())
			{
				_moveModel.HandleManipulation(ZoomPosition, args, false);
			}
		}

		private void ManipulationInertiaStartingCommandExecute(ManipulationInertiaStartingEventArgs args)
		{
			// WPF measures translation deceleration in device-independent units per millisecond
			// squared: 0.96 * 0.001 = 0.00096.
			args.TranslationBehavior.DesiredDeceleration = 0.96 * 0.001;
			// Expansion deceleration is 0.0000096, one hundredth of the translation value, so
			// pinch inertia fades far more slowly than pan inertia.
			args.ExpansionBehavior.DesiredDeceleration = 0.96 * 0.001 * 0.01;
			args.Handled = true;
		}

		private void ManipulationCompletedCommandExecute(ManipulationCompletedEventArgs args)
		{
			// Uses the StopMove overload without mode or arguments, unlike mouse-up.
			_moveModel.StopMove();
		}

		private void UpdateZoomCursor()
		{
			// When the image can be moved, the hand is closed while the left button is pressed and
			// open otherwise; when it cannot, the zoom cursor is shown.
			if (_zoomImageModel.IsCanMoveImage)
			{
				ZoomCursor = Mouse.LeftButton == MouseButtonState.Pressed ? CursorHelper.Instance.HandClosed : CursorHelper.Instance.HandOpen;
			}
			else
			{
				ZoomCursor = CursorHelper.Instance.Zoom;
			}
		}
	}
}
