/*
 * Shows a slider that can go below and above zero: a main slider takes mouse input, and its Value
 * is split onto two display sliders, one for the negative part and one for the positive part. A
 * single click jumps the value to the clicked point, and a double click resets it to zero.
 * Pressing and releasing the thumb toggles IsValueChanging, which runs ValueChangingStateCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Common.Styles.UserControls
{
	public partial class TelmeniaSlider
	{
		public static readonly DependencyProperty TextLeftProperty = DependencyProperty.Register("TextLeft", typeof(string), typeof(TelmeniaSlider), new UIPropertyMetadata(string.Empty));
		public static readonly DependencyProperty TextRightProperty = DependencyProperty.Register("TextRight", typeof(string), typeof(TelmeniaSlider), new UIPropertyMetadata(string.Empty));

		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(TelmeniaSlider), new UIPropertyMetadata(0.0d));
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(TelmeniaSlider), new UIPropertyMetadata(0.0d, OnValuePropertyChanged));
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(TelmeniaSlider), new UIPropertyMetadata(1.0d));
		public static readonly DependencyProperty IsShowValueProperty = DependencyProperty.Register("IsShowValue", typeof(bool), typeof(TelmeniaSlider), new UIPropertyMetadata(false));

		public static readonly DependencyProperty IsValueChangingProperty = DependencyProperty.Register("IsValueChanging", typeof(bool), typeof(TelmeniaSlider),
			new UIPropertyMetadata(false, OnValueChangingPropertyChanged));

		public static readonly DependencyProperty ValueChangingStateCommandProperty =
			DependencyProperty.Register("ValueChangingStateCommand", typeof(ICommand), typeof(TelmeniaSlider));

		public TelmeniaSlider()
		{
			InitializeComponent();
		}

		public string TextLeft
		{
			get => (string)GetValue(TextLeftProperty);
			set => SetValue(TextLeftProperty, value);
		}

		public string TextRight
		{
			get => (string)GetValue(TextRightProperty);
			set => SetValue(TextRightProperty, value);
		}

		public double Minimum
		{
			get => (double)GetValue(MinimumProperty);
			set => SetValue(MinimumProperty, value);
		}

		public double Value
		{
			get => (double)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		public double Maximum
		{
			get => (double)GetValue(MaximumProperty);
			set => SetValue(MaximumProperty, value);
		}

		public bool IsShowValue
		{
			get => (bool)GetValue(IsShowValueProperty);
			set => SetValue(IsShowValueProperty, value);
		}

		public bool IsValueChanging
		{
			get => (bool)GetValue(IsValueChangingProperty);
			set => SetValue(IsValueChangingProperty, value);
		}

		public ICommand ValueChangingStateCommand
		{
			get => (ICommand)GetValue(ValueChangingStateCommandProperty);
			set => SetValue(ValueChangingStateCommandProperty, value);
		}

		private static void OnValueChangingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is TelmeniaSlider slider))
			{
				return;
			}

			// Runs on every change, to true or false, with this control as the command parameter;
			// a null command is skipped.
			slider.ValueChangingStateCommand?.Execute(d);
		}

		private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var slider = d as TelmeniaSlider;
			var newValue = (double)e.NewValue;
			// Each display slider holds only its own sign and the other is zeroed: -0.3 gives
			// negative -0.3 and positive 0, 0.5 gives 0 and 0.5, and 0 gives both 0.
			if (newValue < 0)
			{
				slider.NegativeSlider.Value = newValue;
			}
			else
			{
				slider.NegativeSlider.Value = 0;
			}

			if (newValue > 0)
			{
				slider.PositiveSlider.Value = newValue;
			}
			else
			{
				slider.PositiveSlider.Value = 0;
			}
		}

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The second press of a double click has ClickCount 2 and passes through, which leaves
			// the double-click handler to reset the value.
			if (e.ClickCount == 1)
			{
				SetCurrentValue(ValueProperty, GetNewValue(e));
				// Handling the press stops later mouse-down handlers from acting on it, so the
				// value jumps to the clicked point.
				e.Handled = true;
			}
		}

		private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// SetCurrentValue resets the value to zero without removing a binding on Value.
			SetCurrentValue(ValueProperty, 0.0d);
		}

		private double GetNewValue(MouseEventArgs e)
		{
			var position = e.GetPosition(MainSlider);
			// PART_Track exists only once MainSlider's template is applied. ValueFromPoint turns
			// the pointer position into a value within the track's range.
			return (MainSlider.Template.FindName("PART_Track", MainSlider) as Track).ValueFromPoint(position);
		}

		private void OnMouseEnter(object sender, MouseEventArgs e)
		{
			// When the pointer enters with the left button already held, a left-button-down event
			// is raised on the track's thumb, so a press begun outside the control is handed to
			// the thumb.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				var track = MainSlider.Template.FindName("PART_Track", MainSlider) as Track;
				var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left)
				{
					RoutedEvent = MouseLeftButtonDownEvent,
					Source = e.Source
				};
				track.Thumb.RaiseEvent(args);
			}
		}

		private void Thumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Pressing the thumb marks a change in progress and the release handler below ends it;
			// each of these fires the state command.
			SetCurrentValue(IsValueChangingProperty, true);
		}

		private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			SetCurrentValue(IsValueChangingProperty, false);
		}
	}
}
