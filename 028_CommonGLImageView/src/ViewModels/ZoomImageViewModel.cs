/*
 * Drives a zoomable image view: it sends mouse, wheel, touch-manipulation and DPI events to move,
 * brush and picker sub-view-models, depending on the current control type. It also copies state
 * pushed from ZoomImageModel and PartImageModel into bindable properties. LoadControlSettings
 * subscribes to both models, loads them and records the control type, double-click action and
 * zoom-on-click flag. ResetControlSettings unsubscribes, unloads the models and resets the same
 * sub-view-models for the recorded type. A single click is held back by a shared 100 ms timer so a
 * double click can cancel it. Holding Space in most drawing modes turns a left-button drag into
 * panning.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Image;
using Common.Cursors.Helpers;
using Common.GLImageView.Models;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Common.Plugin;
using Prism.Commands;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Common.GLImageView.ViewModels
{
	public class ZoomImageViewModel : ObservableItem, IZoomImageViewModel
	{
		/// <summary>
		/// Shared by all instances; its Tag points at whichever instance ran Init last, and the
		/// tick handler acts only on that instance. The handler stops the timer after each firing,
		/// so every button-up gives at most one tick.
		/// </summary>
		private static readonly DispatcherTimer ClickWaitTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Background, OnMouseWaitTimerTick, Dispatcher.CurrentDispatcher);

		private double _partImageActualWidth;
		private double _partImageActualHeight;
		/// <summary>
		/// AvailableWidth and AvailableHeight make up the view size that OnGetSizeView hands to
		/// both models and to the margin calculation.
		/// </summary>
		private double _availableWidth;
		private double _availableHeight;

		/// <summary>
		/// Filled only through PartImageModel callbacks; Unsubscribe sets both images back to null
		/// so the view drops them.
		/// </summary>
		private ImageVary _partOriginalImage;
		private ImageVary _partImage;

		private bool _isZoomImagesVisible;
		private NavigationToViewEnum _controlType;
		private SolidColorBrush _backgroundColor;
		private Size _controlSize;
		private ImageStateInfo _imageStateInfo;
		private ZoomModeEnum _zoomMode;
		private double _scale;
		private Size _imageMarginSize;

		private readonly ZoomImageModel _zoomImageModel;
		private readonly PartImageModel _partImageModel;

		private readonly BrushViewModel _brushViewModel;
		private readonly MoveViewModel _moveViewModel;

		/// <summary>
		/// Pointer position at left button down, relative to the pressed element; the timer tick
		/// compares it with the button-up position to tell a click from a drag.
		/// </summary>
		private Point _previousPosition;
		/// <summary>
		/// Last button-up arguments, kept so the delayed timer tick can read the release position.
		/// </summary>
		private MouseButtonEventArgs _buttonUnpArgs;
		private Action _doubleClickAction;

		private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;
		private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;
		private DelegateCommand<MouseEventArgs> _mouseMoveCommand;
		private DelegateCommand<MouseEventArgs> _mouseEnterCommand;
		private DelegateCommand<MouseEventArgs> _mouseLeaveCommand;
		private DelegateCommand<MouseWheelEventArgs> _mouseWheelCommand;
		private DelegateCommand<DpiChangedEventArgs> _dpiChangedCommand;
		private DelegateCommand _parentGridSizeChangedCommand;
		private DelegateCommand<ManipulationStartedEventArgs> _manipulationStartedCommand;
		private DelegateCommand<ManipulationDeltaEventArgs> _manipulationDeltaCommand;
		private DelegateCommand<ManipulationInertiaStartingEventArgs> _manipulationInertiaStartingCommand;
		private DelegateCommand<ManipulationCompletedEventArgs> _manipulationCompletedCommand;

		/// <summary>
		/// Copied from control settings; when false, the timer tick never zooms on a single click.
		/// </summary>
		private bool _isCanZoomOnClick;
		/// <summary>
		/// True between left button down and up; it picks the closed-hand cursor and, together with
		/// Space, switches drawing modes to panning.
		/// </summary>
		private bool _isMousePressed;
		/// <summary>
		/// Set when Space goes down while the button is held; the next mouse move consumes it to
		/// end the brush stroke and start a move.
		/// </summary>
		private bool _forceStartMove;
		/// <summary>
		/// Set when a one-finger manipulation starts in Mark mode, so the first delta after the
		/// start is not also passed to the brush.
		/// </summary>
		private bool _firstBrushStroke;

		private System.Windows.Input.Cursor _handOpen => CursorHelper.Instance.HandOpen;

		private System.Windows.Input.Cursor _handClosed => CursorHelper.Instance.HandClosed;

		private System.Windows.Input.Cursor _zoom => CursorHelper.Instance.Zoom;

		private bool _isCanMoveImage => _zoomImageModel.IsCanMoveImage;

		public event Action<Size> PartImageSizeChanged;

		private bool IsSpacePressed => Keyboard.IsKeyDown(Key.Space);

		/// <summary>
		/// Returns a hand cursor only in Move mode or while Space is held, and only when the model
		/// allows moving. Example: Brush mode, Space held, image movable, button pressed gives the
		/// closed hand; if the image is not movable it gives the zoom cursor. All other cases
		/// return null.
		/// </summary>
		public System.Windows.Input.Cursor ZoomCursor
		{
			get
			{
				if (_controlType == NavigationToViewEnum.Move || IsSpacePressed)
				{
					if (_isCanMoveImage)
					{
						if (!_isMousePressed)
						{
							return _handOpen;
						}

						return _handClosed;
					}

					return _zoom;
				}

				return null;
			}
		}

		/// <summary>
		/// Does not change, but UpdateCursor still raises a change for it so bindings re-read the
		/// picker's cursor.
		/// </summary>
		public System.Windows.Input.Cursor PickerCursor => CursorHelper.Instance.Picker;

		public ImageStateInfo ImageStateInfo
		{
			get { return _imageStateInfo; }
			set
			{
				if (_imageStateInfo != value)
				{
					_imageStateInfo = value;
					RaisePropertyChanged("ImageStateInfo");
				}
			}
		}

		public Size ControlSize
		{
			get
			{
				return _controlSize;
			}

			set
			{
				if (_controlSize != value)
				{
					_controlSize = value;
					RaisePropertyChanged("ControlSize");
				}
			}
		}

		public double Scale
		{
			get
			{
				return _scale;
			}

			set
			{
				if (_scale != value)
				{
					_scale = value;
					RaisePropertyChanged("Scale");
				}
			}
		}

		public ZoomModeEnum ZoomMode
		{
			get
			{
				return _zoomMode;
			}

			set
			{
				if (_zoomMode != value)
				{
					_zoomMode = value;
					RaisePropertyChanged("ZoomMode");
				}
			}
		}

		public bool IsZoomImagesVisible
		{
			get { return _isZoomImagesVisible; }
			set
			{
				if (_isZoomImagesVisible != value)
				{
					_isZoomImagesVisible = value;
					RaisePropertyChanged("IsZoomImagesVisible");
				}
			}
		}

		public SolidColorBrush BackgroundColor
		{
			get { return _backgroundColor; }
			set
			{
				if (_backgroundColor != value)
				{
					_backgroundColor = value;
					RaisePropertyChanged("BackgroundColor");
				}
			}
		}

		public Size ImageMarginSize
		{
			get
			{
				return _imageMarginSize;
			}

			set
			{
				if (_imageMarginSize != value)
				{
					_imageMarginSize = value;
					RaisePropertyChanged(nameof(ImageMarginSize));
				}
			}
		}

		public double PartImageActualWidth
		{
			get { return _partImageActualWidth; }
			set
			{
				if (_partImageActualWidth != value)
				{
					_partImageActualWidth = value;
					RaisePropertyChanged("PartImageActualWidth");
				}
			}
		}

		public double PartImageActualHeight
		{
			get { return _partImageActualHeight; }
			set
			{
				if (_partImageActualHeight != value)
				{
					_partImageActualHeight = value;
					RaisePropertyChanged("PartImageActualHeight");
				}
			}
		}

		public double AvailableWidth
		{
			get { return _availableWidth; }
			set
			{
				if (_availableWidth != value)
				{
					_availableWidth = value;
					RaisePropertyChanged("AvailableWidth");
				}
			}
		}

		public double AvailableHeight
		{
			get { return _availableHeight; }
			set
			{
				if (_availableHeight != value)
				{
					_availableHeight = value;
					RaisePropertyChanged("AvailableHeight");
				}
			}
		}

		public ImageVary PartOriginalImage
		{
			get { return _partOriginalImage; }
			set
			{
				if (_partOriginalImage != value)
				{
					_partOriginalImage = value;
					RaisePropertyChanged("PartOriginalImage");
				}
			}
		}

		public ImageVary PartImage
		{
			get { return _partImage; }
			set
			{
				if (_partImage != value)
				{
					_partImage = value;
					RaisePropertyChanged("PartImage");
				}
			}
		}

		/// <summary>
		/// Created in Init; the setter can replace it, and every picker call in this class goes
		/// through this field.
		/// </summary>
		private IPickerViewModel _pickerViewModel;

		public IPickerViewModel PickerViewModel
		{
			get { return _pickerViewModel; }
			set
			{
				if (_pickerViewModel != value)
				{
					_pickerViewModel = value;
					RaisePropertyChanged("PickerViewModel");
				}
			}
		}

		public DelegateCommand ParentGridSizeChangedCommand
		{
			get
			{
				if (_parentGridSizeChangedCommand == null)
				{
					_parentGridSizeChangedCommand = new DelegateCommand(ParentGridSizeChangedCommandExecute);
				}

				return _parentGridSizeChangedCommand;
			}
		}

		/// <summary>
		/// Unlike the other commands, this one is not cached: each read of the property builds a
		/// new command.
		/// </summary>
		public DelegateCommand<MouseButtonEventArgs> MouseDoubleClickCommand => new DelegateCommand<MouseButtonEventArgs>(MouseDoubleClickCommandExecute);

		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand
		{
			get
			{
				if (_mouseLeftButtonDownCommand == null)
				{
					_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonDownCommandExecute);
				}

				return _mouseLeftButtonDownCommand;
			}
		}

		public DelegateCommand<DpiChangedEventArgs> DpiChangedCommand
		{
			get
			{
				if (_dpiChangedCommand == null)
				{
					_dpiChangedCommand = new DelegateCommand<DpiChangedEventArgs>(DpiChangedCommandExecute);
				}

				return _dpiChangedCommand;
			}
		}

		public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand
		{
			get
			{
				if (_mouseLeftButtonUpCommand == null)
				{
					_mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUpCommandExecute);
				}

				return _mouseLeftButtonUpCommand;
			}
		}

		public DelegateCommand<MouseEventArgs> MouseMoveCommand
		{
			get
			{
				if (_mouseMoveCommand == null)
				{
					_mouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMoveCommandExecute);
				}

				return _mouseMoveCommand;
			}
		}

		public DelegateCommand<MouseEventArgs> MouseEnterCommand
		{
			get
			{
				if (_mouseEnterCommand == null)
				{
					_mouseEnterCommand = new DelegateCommand<MouseEventArgs>(MouseEnterCommandExecute);
				}

				return _mouseEnterCommand;
			}
		}

		public DelegateCommand<MouseEventArgs> MouseLeaveCommand
		{
			get
			{
				if (_mouseLeaveCommand == null)
				{
					_mouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeaveCommandExecute);
				}

				return _mouseLeaveCommand;
			}
		}

		public DelegateCommand<MouseWheelEventArgs> MouseWheelCommand
		{
			get
			{
				if (_mouseWheelCommand == null)
				{
					_mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(MouseWheelCommandExecute);
				}

				return _mouseWheelCommand;
			}
		}

		public DelegateCommand<ManipulationDeltaEventArgs> ManipulationDeltaCommand
		{
			get
			{
				if (_manipulationDeltaCommand == null)
				{
					_manipulationDeltaCommand = new DelegateCommand<ManipulationDeltaEventArgs>(OnManipulationDeltaChanged);
				}

				return _manipulationDeltaCommand;
			}
		}

		public DelegateCommand<ManipulationInertiaStartingEventArgs> ManipulationInertiaStartingCommand
		{
			get
			{
				if (_manipulationInertiaStartingCommand == null)
				{
					_manipulationInertiaStartingCommand = new DelegateCommand<ManipulationInertiaStartingEventArgs>(OnManipulationInertiaStarting);
				}

				return _manipulationInertiaStartingCommand;
			}
		}

		public DelegateCommand<ManipulationStartedEventArgs> ManipulationStartedCommand
		{
			get
			{
				if (_manipulationStartedCommand == null)
				{
					_manipulationStartedCommand = new DelegateCommand<ManipulationStartedEventArgs>(OnManipulationStarted);
				}

				return _manipulationStartedCommand;
			}
		}

		public DelegateCommand<ManipulationCompletedEventArgs> ManipulationCompletedCommand
		{
			get
			{
				if (_manipulationCompletedCommand == null)
				{
					_manipulationCompletedCommand = new DelegateCommand<ManipulationCompletedEventArgs>(OnManipulationCompleted);
				}

				return _manipulationCompletedCommand;
			}
		}

		/// <summary>
		/// MoveViewModel gets the same PartImageModel instance that this class subscribes to. Init
		/// then creates the picker and claims the shared click timer for this instance.
		/// </summary>
		public ZoomImageViewModel(IRenderManager renderManager)
		{
			_partImageModel = new PartImageModel(renderManager);
			_zoomImageModel = new ZoomImageModel(renderManager);

			_moveViewModel = new MoveViewModel(renderManager, _partImageModel);
			_brushViewModel = new BrushViewModel(renderManager);

			Init();
		}

		/// <summary>
		/// Subscribe runs even when the settings are null; in that case the models are not loaded
		/// and the previous control type, actions and flags stay as they were.
		/// </summary>
		public void LoadControlSettings(IControlSettings controlSettings)
		{
			Subscribe();

			if (controlSettings == null)
			{
				return;
			}

			_zoomImageModel.LoadModel();
			_partImageModel.LoadModel();

			_controlType = controlSettings.ControlType;
			_doubleClickAction = controlSettings.DoubleClickAction;
			_isCanZoomOnClick = controlSettings.IsCanZoomOnClick;

			// When the new mode is not Picker but the picker is still processing, its popup is
			// hidden and its updates stop so it does not linger over other tools.
			if (_controlType != NavigationToViewEnum.Picker)
			{
				if (_pickerViewModel.IsProcessing)
				{
					_pickerViewModel.HidePopup();
					_pickerViewModel.StopUpdate();
				}
			}

			// Picker mode also loads move settings so panning and wheel zoom keep working. The
			// drawing modes load both move and brush settings. Types not listed here load no
			// sub-view-model.
			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.LoadControlSettings(controlSettings);
					break;
				case NavigationToViewEnum.Picker:
					_moveViewModel.LoadControlSettings(controlSettings);
					_pickerViewModel.StartProcessing();
					_pickerViewModel.StartUpdate();
					// MouseEnter will not fire again if the pointer is already over the control,
					// so the popup is shown here.
					if (_pickerViewModel.IsMouseOver)
					{
						_pickerViewModel.ShowPopup();
					}

					break;
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Brush:
				case NavigationToViewEnum.Erase:
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Message:
				case NavigationToViewEnum.Blur:
				case NavigationToViewEnum.Clone:
				case NavigationToViewEnum.Retouch:
					_moveViewModel.LoadControlSettings(controlSettings);
					_brushViewModel.LoadControlSettings(controlSettings);
					break;
			}
		}

		public void ResetControlSettings()
		{
			Unsubscribe();

			_zoomImageModel.UnloadModel();
			_partImageModel.UnloadModel();

			// Switches on the type recorded by the last LoadControlSettings, so the
			// sub-view-models reset here match the ones that were loaded.
			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.ResetControlSettings();
					break;
				case NavigationToViewEnum.Picker:
					_moveViewModel.ResetControlSettings();
					_pickerViewModel.StopProcessing();
					break;
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Brush:
				case NavigationToViewEnum.Erase:
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Message:
				case NavigationToViewEnum.Blur:
				case NavigationToViewEnum.Clone:
				case NavigationToViewEnum.Retouch:
					_moveViewModel.ResetControlSettings();
					_brushViewModel.ResetControlSettings();
					break;
			}
		}

		public void SetCurrentValues()
		{
			_zoomImageModel.SetCurrentValues();
		}

		private void Init()
		{
			_pickerViewModel = new PickerViewModel();

			ClickWaitTimer.Tag = this;
		}

		/// <summary>
		/// Events are added with +=, while the callback properties are plain assignments that
		/// replace any earlier handler. Both models get the same view-size callback.
		/// </summary>
		private void Subscribe()
		{
			_zoomImageModel.ImageStateInfoChanged += OnImageStateInfoChanged;
			_zoomImageModel.BackgroundColorChanged += BackgroundColorChanged;
			_zoomImageModel.GetSizeView = OnGetSizeView;
			_zoomImageModel.SpacePressedChanged += OnSpacePressedChanged;

			_partImageModel.ImageOriginalChanged = OnImageOriginalChanged;
			_partImageModel.ImageCurrentChanged = OnImageCurrentChanged;
			_partImageModel.PartImageSizeChanged = OnPartImageSizeChanged;
			_partImageModel.PartImagesVisibleChanged = OnPartImagesVisibleChanged;
			_partImageModel.GetSizeView = OnGetSizeView;

			// Starts from the model's current colour so the view shows it before any change event
			// arrives.
			BackgroundColor = _zoomImageModel.SelectedColor;
		}

		private void Unsubscribe()
		{
			_zoomImageModel.BackgroundColorChanged -= BackgroundColorChanged;
			_zoomImageModel.SpacePressedChanged -= OnSpacePressedChanged;
			_zoomImageModel.GetSizeView = null;

			_partImageModel.ImageOriginalChanged = null;
			_partImageModel.ImageCurrentChanged = null;
			_partImageModel.PartImageSizeChanged = null;
			_partImageModel.PartImagesVisibleChanged = null;
			_partImageModel.GetSizeView = null;

			PartImage = null;
			PartOriginalImage = null;
		}

		private void BackgroundColorChanged(SolidColorBrush color)
		{
			BackgroundColor = color;
		}

		private void OnPartImageSizeChanged(Size size)
		{
			PartImageActualWidth = size.Width;
			PartImageActualHeight = size.Height;
			PartImageSizeChanged?.Invoke(size);
		}

		private void OnImageOriginalChanged(ImageVary image)
		{
			PartOriginalImage = image;
		}

		/// <summary>
		/// The grid size is applied before the margin is computed, and the margin uses both the
		/// current view size and the new grid size.
		/// </summary>
		private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
		{
			ImageStateInfo = imageStateInfo;
			Scale = imageStateInfo.Scale;
			ZoomMode = imageStateInfo.ZoomMode;
			SetImagesGridSizeChanged(imageStateInfo.ImagesGridSize);
			ImageMarginSize = GetImageMargin(OnGetSizeView(), imageStateInfo.ImagesGridSize);
		}

		/// <summary>
		/// Lets a Space press during a drag take over on the next mouse move rather than waiting
		/// for a new button press.
		/// </summary>
		private void OnSpacePressedChanged()
		{
			UpdateCursor();
			if (IsSpacePressed && _isMousePressed)
			{
				_forceStartMove = true;
			}
		}

		private void UpdateCursor()
		{
			RaisePropertyChanged(nameof(ZoomCursor));
			RaisePropertyChanged(nameof(PickerCursor));
		}

		/// <summary>
		/// In plugin mode a double click is treated as a button release. Otherwise the double-click
		/// action runs.
		/// </summary>
		private void MouseDoubleClickCommandExecute(MouseButtonEventArgs obj)
		{
			if (PluginHelper.Instance.IsPluginMode)
			{
				MouseLeftButtonUpCommandExecute(obj);
				return;
			}

			NavigateToGallery();
		}

		private void NavigateToGallery()
		{
			// Stopping the timer drops the pending single-click zoom from the first click of the
			// double click.
			ClickWaitTimer.Stop();

			_doubleClickAction?.Invoke();
		}

		/// <summary>
		/// Zooms only when zoom-on-click is enabled and the release position exactly equals the
		/// press position. Any movement between down and up, even one unit, means no zoom.
		/// </summary>
		private static void OnMouseWaitTimerTick(object sender, EventArgs e)
		{
			if (ClickWaitTimer.Tag is ZoomImageViewModel zoomImageViewModel)
			{
				if (zoomImageViewModel?._buttonUnpArgs != null && zoomImageViewModel != null && zoomImageViewModel._isCanZoomOnClick)
				{
					var args = zoomImageViewModel._buttonUnpArgs;
					var pos = args.GetPosition(args.OriginalSource as IInputElement);
					if (pos == zoomImageViewModel._previousPosition)
					{
						zoomImageViewModel._moveViewModel.StartZoom(zoomImageViewModel._zoomMode, args);
					}
				}
			}

			ClickWaitTimer.Stop();
		}

		private void MouseLeftButtonDownCommandExecute(MouseButtonEventArgs args)
		{
			// Position is taken relative to the element that received the press, matching how the
			// timer tick reads the release position.
			_previousPosition = args.GetPosition(args.OriginalSource as IInputElement);
			_isMousePressed = true;

			UpdateCursor();

			// Brush and Erase always paint, even with Space held. The other drawing modes pan
			// instead of painting while Space is down.
			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.StartMove(ImageStateInfo.ZoomMode, args);
					break;
				case NavigationToViewEnum.Picker:
					_pickerViewModel.SelectPixel(args);
					break;
				case NavigationToViewEnum.Brush:
				case NavigationToViewEnum.Erase:
					_brushViewModel.StartBrush(ImageStateInfo.ZoomMode, args, _controlType);
					break;
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Message:
				case NavigationToViewEnum.Blur:
				case NavigationToViewEnum.Clone:
				case NavigationToViewEnum.Retouch:
					if (IsSpacePressed)
					{
						_moveViewModel.StartMove(ImageStateInfo.ZoomMode, args);
					}
					else
					{
						_brushViewModel.StartBrush(ImageStateInfo.ZoomMode, args, _controlType);
					}

					break;
			}
		}

		private void MouseLeftButtonUpCommandExecute(MouseButtonEventArgs args)
		{
			// Every release arms the timer, whatever the mode; the tick decides whether a zoom
			// happens.
			_buttonUnpArgs = args;
			ClickWaitTimer.Start();

			_isMousePressed = false;
			UpdateCursor();

			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.StopMove(ImageStateInfo.ZoomMode, args);
					break;
				case NavigationToViewEnum.Brush:
				case NavigationToViewEnum.Erase:
					_brushViewModel.StopBrush(ImageStateInfo.ZoomMode, args);
					break;
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Selection:
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Message:
				case NavigationToViewEnum.Blur:
				case NavigationToViewEnum.Clone:
				case NavigationToViewEnum.Retouch:
					if (IsSpacePressed)
					{
						_moveViewModel.StopMove(ImageStateInfo.ZoomMode, args);
					}
					else
					{
						_brushViewModel.StopBrush(ImageStateInfo.ZoomMode, args);
					}

					break;
			}
		}

		private void MouseMoveCommandExecute(MouseEventArgs args)
		{
			// The cursor is refreshed on every move because Space can be pressed or released
			// without any other event reaching this view model.
			UpdateCursor();

			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.Move(ImageStateInfo.Position, args);
					break;
				case NavigationToViewEnum.Picker:
					_moveViewModel.Move(ImageStateInfo.Position, args);
					_pickerViewModel.UpdatePickerPosition(args);
					break;
				case NavigationToViewEnum.Brush:
				case NavigationToViewEnum.Erase:
					_brushViewModel.MoveMouse(ImageStateInfo.Position, args);
					break;
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Selection:
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Message:
				case NavigationToViewEnum.Blur:
				case NavigationToViewEnum.Clone:
				case NavigationToViewEnum.Retouch:
					// A left-button-down event is built from the move arguments so the brush
					// stroke can end and a move can start at the current pointer position. It
					// passes ZoomMode, which OnImageStateInfoChanged copies from the same state
					// info.
					if (_forceStartMove)
					{
						_forceStartMove = false;
						var startEvent = new MouseButtonEventArgs(args.MouseDevice, args.Timestamp, MouseButton.Left)
						{
							RoutedEvent = UIElement.MouseLeftButtonDownEvent,
							Source = args.Source
						};
						_brushViewModel.StopBrush(ZoomMode, startEvent);
						_moveViewModel.StartMove(ZoomMode, startEvent);
					}

					// Without the button held, MoveMouse still runs, so the brush also receives
					// hover movement.
					if (IsSpacePressed && _isMousePressed)
					{
						_moveViewModel.Move(ImageStateInfo.Position, args);
					}
					else
					{
						_brushViewModel.MoveMouse(ImageStateInfo.Position, args);
					}

					break;
			}
		}

		private void MouseEnterCommandExecute(MouseEventArgs args)
		{
			// The picker tracks pointer presence in every mode; LoadControlSettings reads it to
			// decide whether to show the popup at once.
			_pickerViewModel.IsMouseOver = true;

			switch (_controlType)
			{
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Marker:
					_brushViewModel.Enter(ImageStateInfo.Position, args);
					break;
				case NavigationToViewEnum.Picker:
					_pickerViewModel.StartUpdate();
					_pickerViewModel.ShowPopup();
					break;
			}
		}

		private void DpiChangedCommandExecute(DpiChangedEventArgs arg)
		{
			// Only the horizontal pixels-per-inch value of the new DPI is passed on.
			_zoomImageModel.DpiChanged(arg.NewDpi.PixelsPerInchX);
		}

		private void MouseLeaveCommandExecute(MouseEventArgs args)
		{
			_pickerViewModel.IsMouseOver = false;

			switch (_controlType)
			{
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Marker:
					_brushViewModel.Leave(ImageStateInfo.Position, args);
					break;
				case NavigationToViewEnum.Picker:
					_pickerViewModel.TryHidePopup(args);
					break;
			}
		}

		/// <summary>
		/// Modes not listed get no wheel zoom. In Mark, Marker and Message, the wheel is ignored
		/// here while either Shift key is held.
		/// </summary>
		private void MouseWheelCommandExecute(MouseWheelEventArgs args)
		{
			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.ZoomToPoint(args);
					break;
				case NavigationToViewEnum.Picker:
					_moveViewModel.ZoomToPoint(args);
					_pickerViewModel.UpdatePickerPosition(args);
					break;
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Message:
					if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
					{
						_moveViewModel.ZoomToPoint(args);
					}

					break;
			}
		}

		private void SetImagesGridSizeChanged(Size size)
		{
			// Returns early when the size is unchanged so PartImageModel is not told about the
			// same grid size twice.
			if (ControlSize == size)
			{
				return;
			}

			ControlSize = size;

			_partImageModel.GridSizeChanged(size);
		}

		/// <summary>
		/// Centres the image grid by giving it half the free space on each axis, and no margin
		/// where the grid is larger. Example: view 1000x800 and grid 600x900 give (200, 0).
		/// Truncating to int means a gap under one unit, such as 0.6, counts as none. A zero-sized
		/// view gives (0, 0).
		/// </summary>
		private Size GetImageMargin(Size parentGrid, Size imageGrid)
		{
			if (parentGrid.Width == 0 || parentGrid.Height == 0)
			{
				return new Size(0, 0);
			}

			double horizontalMargin = parentGrid.Width - imageGrid.Width;
			double verticalMargin = parentGrid.Height - imageGrid.Height;

			if ((int)horizontalMargin <= 0)
			{
				horizontalMargin = 0;
			}
			else
			{
				horizontalMargin /= 2;
			}

			if ((int)verticalMargin <= 0)
			{
				verticalMargin = 0;
			}
			else
			{
				verticalMargin /= 2;
			}

			return new Size(horizontalMargin, verticalMargin);
		}

		private void ParentGridSizeChangedCommandExecute()
		{
			// Sends the current available size to the zoom model, so AvailableWidth and
			// AvailableHeight must already hold the new size when the command runs.
			_zoomImageModel.SetParentGridSize(OnGetSizeView());
		}

		private Size OnGetSizeView()
		{
			return new Size(AvailableWidth, AvailableHeight);
		}

		private void OnImageCurrentChanged(ImageVary imageVary)
		{
			PartImage = imageVary;
		}

		private void OnPartImagesVisibleChanged(bool isVisible)
		{
			IsZoomImagesVisible = isVisible;
		}

		private void OnManipulationStarted(ManipulationStartedEventArgs args)
		{
			UpdateCursor();

			// Only a one-finger touch in Mark mode starts a stroke here. The flag makes the next
			// delta be skipped so it is not painted twice.
			if (_controlType == NavigationToViewEnum.Mark && args.Manipulators.Count() == 1)
			{
				_firstBrushStroke = true;
				_brushViewModel.StartBrush(ImageStateInfo.ZoomMode, args);
			}
		}

		private void OnManipulationDeltaChanged(ManipulationDeltaEventArgs args)
		{
			// A delta with no manipulators is ignored before the cursor update and mode handling.
			if (!args.Manipulators.Any())
			{
				return;
			}

			UpdateCursor();

			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.HandleManipulation(ImageStateInfo.Position, args, isPaintingMode: false);
					break;
				case NavigationToViewEnum.Picker:
					// Two or more fingers pan and zoom in painting mode; a single finger only
					// moves the picker.
					if (args.Manipulators.Count() > 1)
					{
						_moveViewModel.HandleManipulation(ImageStateInfo.Position, args, isPaintingMode: true);
					}
					else
					{
						_pickerViewModel.UpdatePickerPosition(args.Source, args.Manipulators.First());
					}
					break;
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Message:
					// Two or more fingers pan and zoom. A single finger paints, except for the
					// first delta after a Mark stroke starts, which only clears the flag.
					if (args.Manipulators.Count() > 1)
					{
						_moveViewModel.HandleManipulation(ImageStateInfo.Position, args, isPaintingMode: true);
					}
					else if (!_firstBrushStroke)
					{
						_brushViewModel.HandleManipulation(ImageStateInfo.Position, args);
					}
					else
					{
						_firstBrushStroke = false;
					}
					break;
			}
		}

		private void OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs args)
		{
			// Custom deceleration applies only in Move mode; other modes keep the default inertia.
			// The values come to 0.00096 (translation) and 0.0000096 (expansion)
			// device-independent units per millisecond squared.
			if (_controlType == NavigationToViewEnum.Move)
			{
				args.TranslationBehavior.DesiredDeceleration = 960 * 1e-6;
				args.ExpansionBehavior.DesiredDeceleration = 0.1 * 96 / (1000.0 * 1000.0);
				args.Handled = true;
			}
		}

		private void OnManipulationCompleted(ManipulationCompletedEventArgs args)
		{
			switch (_controlType)
			{
				case NavigationToViewEnum.Move:
					_moveViewModel.StopMove();
					break;
				case NavigationToViewEnum.Picker:
					_moveViewModel.StopMove();
					// On touch release in Picker mode, the pixel at the manipulation origin is
					// selected after the move stops.
					_pickerViewModel.SelectPixel(args.Source, args.ManipulationOrigin);
					break;
				case NavigationToViewEnum.Mark:
				case NavigationToViewEnum.Marker:
				case NavigationToViewEnum.Message:
					// The brush stroke is ended before the move, so whichever one the gesture used
					// is stopped.
					_brushViewModel.StopBrush(ImageStateInfo.ZoomMode, args);
					_moveViewModel.StopMove();
					break;
			}
		}
	}
}
