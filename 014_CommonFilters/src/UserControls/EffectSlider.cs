/*
 * A WPF slider that forwards drags, clicks, typed text and double taps to bound commands. Each
 * change of Value is clamped into _valueNext, sent to PreviewValueChangedCommand, and echoed to
 * ValueUI and the formatted ValueStr. Releasing the left button over the thumb or track, or
 * leaving the text box with parseable text, then sends _valueNext to ChangeValueCommand. The
 * template must supply the track and thumb parts, which OnApplyTemplate looks up and the mouse
 * handlers dereference. A double click or double tap sends Default to SetDefaultValueCommand.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using Common.MVVM.Helper;

namespace Common.Filters.UserControls
{
    using Brush = System.Windows.Media.Brush;

    /// <summary>
    /// Declares the text box part that OnApplyTemplate hooks for typed input. When the part is
    /// absent, typed text is neither filtered nor read back.
    /// </summary>
    [TemplatePart(Name = Parts.ValueTextBoxName, Type = typeof(TextBox))]
    public class EffectSlider : Slider
    {
        /// <summary>
        /// Fallback used when ValueFormatString is null. Either format goes to string.Format with
        /// the value as argument 0, in the current culture.
        /// </summary>
        public const string DefaultValueFormat = "{0:0.}";
        public const int UpdateDelayMilliseconds = 100;
        /// <summary>
        /// Built once in the static constructor and shared by all instances. IsMatch succeeds when
        /// the text contains at least one digit, '.' or '-' anywhere, not only when the whole text
        /// consists of them.
        /// </summary>
        private static readonly Regex _regex;

        /// <summary>
        /// Names looked up in the control template. The mouse handlers depend on the track and
        /// thumb being found.
        /// </summary>
        private static class Parts
        {
            public const string SliderThumbName = "SliderThumb";
            public const string SliderThumbEllipseName = "EllipseThumb";
            public const string TrackName = "PART_Track";
            public const string SelectionRangeName = "PART_SelectionRange";
            public const string ValueTextBoxName = "TextBoxEffect";
        }

        private Track _track;
        private readonly Common.MVVM.Helper.TapHelper _tapHelper = new Common.MVVM.Helper.TapHelper();
        private Border _selectionRange;
        private TextBox _textBox;
        /// <summary>
        /// The last requested value, clamped to Minimum..Maximum by RequestValueChange; the path
        /// taken when there is no DataContext stores it unclamped. It is 0 until the first change.
        /// The preview and change commands and every text refresh use this value, not Value.
        /// </summary>
        private double _valueNext;
        /// <summary>
        /// Invoked from OnApplyTemplate once the thumb part is found, before the thumb's MouseEnter
        /// handler is attached.
        /// </summary>
        public Action ThumbInitialized;

        /// <summary>
        /// The value shown to the user. SetValueStr writes it, either directly or through
        /// SetValueUICommand, and then formats whatever it holds into ValueStr.
        /// </summary>
        public static readonly DependencyProperty ValueUIProperty =
            DependencyProperty.Register(
                nameof(ValueUI),
                typeof(double),
                typeof(EffectSlider),
                new PropertyMetadata((double)0));

        /// <summary>
        /// When set, this command receives the raw _valueNext and ValueUI is not written directly,
        /// so the command decides what ValueUI ends up holding.
        /// </summary>
        public static readonly DependencyProperty SetValueUICommandProperty =
            DependencyProperty.Register(
                nameof(SetValueUICommand),
                typeof(ICommand),
                typeof(EffectSlider),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Written by ParseUiValueToModel from typed text and then read back as the value to
        /// request.
        /// </summary>
        public static readonly DependencyProperty ValueModelProperty =
            DependencyProperty.Register(
                nameof(ValueModel),
                typeof(double),
                typeof(EffectSlider),
                new PropertyMetadata((double)0));

        public static readonly DependencyProperty SetValueModelCommandProperty =
            DependencyProperty.Register(
                nameof(SetValueModelCommand),
                typeof(ICommand),
                typeof(EffectSlider),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(
                nameof(Caption),
                typeof(string),
                typeof(EffectSlider),
                new PropertyMetadata());

        /// <summary>
        /// Set to true by every Value change that reaches the commands. Its callback runs only when
        /// the flag actually flips, and it refreshes the text then.
        /// </summary>
        public static readonly DependencyProperty IsValueChangedProperty =
            DependencyProperty.Register(
                nameof(IsValueChanged),
                typeof(bool),
                typeof(EffectSlider),
                new PropertyMetadata(false, OnIsValueChanged));

        public static readonly DependencyProperty ValueStrProperty =
            DependencyProperty.Register(
                nameof(ValueStr),
                typeof(string),
                typeof(EffectSlider),
                new PropertyMetadata());

        public static readonly DependencyProperty ValueFormatStringProperty =
            DependencyProperty.Register(
                nameof(ValueFormatString),
                typeof(string),
                typeof(EffectSlider),
                new PropertyMetadata(DefaultValueFormat));

        public static readonly DependencyProperty PreviewValueChangedCommandProperty =
            DependencyProperty.Register(
                nameof(PreviewValueChangedCommand),
                typeof(ICommand),
                typeof(EffectSlider),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty SetDefaultValueCommandProperty =
            DependencyProperty.Register(
                nameof(SetDefaultValueCommand),
                typeof(ICommand),
                typeof(EffectSlider),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty ChangeValueCommandProperty =
            DependencyProperty.Register(
                nameof(ChangeValueCommand),
                typeof(ICommand),
                typeof(EffectSlider),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty DefaultProperty =
            DependencyProperty.Register(
                nameof(Default),
                typeof(double),
                typeof(EffectSlider),
                new PropertyMetadata());

        /// <summary>
        /// The midpoint of Minimum and Maximum, kept up to date by OnMinMaxChanged; it is read-only
        /// from outside.
        /// </summary>
        public static readonly DependencyProperty MediumProperty =
            DependencyProperty.Register(
                nameof(Medium),
                typeof(double),
                typeof(EffectSlider),
                new PropertyMetadata());

        /// <summary>
        /// The anchor of the highlighted selection. Changing it runs the same callback that Value
        /// changes end with.
        /// </summary>
        public static readonly DependencyProperty StartSelProperty =
            DependencyProperty.Register(
                nameof(StartSel),
                typeof(double),
                typeof(EffectSlider),
                new PropertyMetadata(OnValueStartSelChanged));

        public static readonly DependencyProperty SelectionRangeBrushProperty =
            DependencyProperty.Register(
                nameof(SelectionRangeBrush),
                typeof(Brush),
                typeof(EffectSlider),
                new PropertyMetadata());

        public static readonly DependencyProperty InactiveCoverBrushProperty =
            DependencyProperty.Register(
                nameof(InactiveCoverBrush),
                typeof(Brush),
                typeof(EffectSlider),
                new PropertyMetadata());

        public static readonly DependencyProperty AltDownCommandProperty =
            DependencyProperty.Register(
                nameof(AltDownCommand),
                typeof(ICommand),
                typeof(EffectSlider),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty AltUpCommandProperty =
            DependencyProperty.Register(
                nameof(AltUpCommand),
                typeof(ICommand),
                typeof(EffectSlider),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsInputEnabledProperty =
            DependencyProperty.Register(
                nameof(IsInputEnabled),
                typeof(bool),
                typeof(EffectSlider),
                new PropertyMetadata(true));

        /// <summary>
        /// Raised from the Background change callback registered in the static constructor.
        /// </summary>
        public event EventHandler BackgroundChanged;

        public Thumb SliderThumb { get; private set; }

        public Ellipse SliderThumbEllipse { get; private set; }

        public double ValueUI
        {
            get => (double)GetValue(ValueUIProperty);
            set => SetValue(ValueUIProperty, value);
        }

        public ICommand SetValueUICommand
        {
            get => (ICommand)GetValue(SetValueUICommandProperty);
            set => SetValue(SetValueUICommandProperty, value);
        }

        public double ValueModel
        {
            get => (double)GetValue(ValueModelProperty);
            set => SetValue(ValueModelProperty, value);
        }

        public ICommand SetValueModelCommand
        {
            get => (ICommand)GetValue(SetValueModelCommandProperty);
            set => SetValue(SetValueModelCommandProperty, value);
        }

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public bool IsValueChanged
        {
            get => (bool)GetValue(IsValueChangedProperty);
            set => SetValue(IsValueChangedProperty, value);
        }

        public string ValueStr
        {
            get => (string)GetValue(ValueStrProperty);
            set => SetValue(ValueStrProperty, value);
        }

        public string ValueFormatString
        {
            get => (string)GetValue(ValueFormatStringProperty);
            set => SetValue(ValueFormatStringProperty, value);
        }

        public ICommand PreviewValueChangedCommand
        {
            get => (ICommand)GetValue(PreviewValueChangedCommandProperty);
            set => SetValue(PreviewValueChangedCommandProperty, value);
        }

        public ICommand SetDefaultValueCommand
        {
            get => (ICommand)GetValue(SetDefaultValueCommandProperty);
            set => SetValue(SetDefaultValueCommandProperty, value);
        }

        public ICommand ChangeValueCommand
        {
            get => (ICommand)GetValue(ChangeValueCommandProperty);
            set => SetValue(ChangeValueCommandProperty, value);
        }

        public double Default
        {
            get => (double)GetValue(DefaultProperty);
            set => SetValue(DefaultProperty, value);
        }

        public double Medium
        {
            get => (double)GetValue(MediumProperty);
            private set => SetValue(MediumProperty, value);
        }

        public double StartSel
        {
            get => (double)GetValue(StartSelProperty);
            set => SetValue(StartSelProperty, value);
        }

        public Brush SelectionRangeBrush
        {
            get => (Brush)GetValue(SelectionRangeBrushProperty);
            set => SetValue(SelectionRangeBrushProperty, value);
        }

        public Brush InactiveCoverBrush
        {
            get => (Brush)GetValue(InactiveCoverBrushProperty);
            set => SetValue(InactiveCoverBrushProperty, value);
        }

        public ICommand AltDownCommand
        {
            get => (ICommand)GetValue(AltDownCommandProperty);
            set => SetValue(AltDownCommandProperty, value);
        }

        public ICommand AltUpCommand
        {
            get => (ICommand)GetValue(AltUpCommandProperty);
            set => SetValue(AltUpCommandProperty, value);
        }

        public bool IsInputEnabled
        {
            get => (bool)GetValue(IsInputEnabledProperty);
            set => SetValue(IsInputEnabledProperty, value);
        }

        /// <summary>
        /// A press on the thumb captures the mouse and skips the base Slider handling. Anywhere
        /// else, the base handling runs only inside the track's width, and no higher than half the
        /// thumb ellipse above the track's top. Example: an ellipse 20 high gives a limit of -10,
        /// so a press 8 above the track counts and one 12 above does not.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (SliderThumb.IsMouseOver)
            {
                SliderThumb.CaptureMouse();
                return;
            }

            var position = Mouse.GetPosition(_track);
            if (position.X >= 0.0 && position.X <= _track.ActualWidth && position.Y >= GetMaxTouchHeight())
            {
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }

        /// <summary>
        /// Commits _valueNext through ChangeValueCommand on a release over the thumb, or within the
        /// same area as the press test. The base release handling is never called.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (SliderThumb.IsMouseOver)
            {
                ChangeValue();
                return;
            }

            var position = Mouse.GetPosition(_track);
            if (position.X >= 0.0 && position.X <= _track.ActualWidth && position.Y >= GetMaxTouchHeight())
            {
                ChangeValue();
            }
        }

        static EffectSlider()
        {
            _regex = new Regex("[0-9.-]+", RegexOptions.Compiled);

            DefaultStyleKeyProperty.OverrideMetadata(typeof(EffectSlider), new FrameworkPropertyMetadata(typeof(EffectSlider)));
            // Overriding the metadata adds these change callbacks for this type; WPF still runs
            // the callbacks registered by the base classes.
            BackgroundProperty.OverrideMetadata(typeof(EffectSlider), new FrameworkPropertyMetadata(OnBackgroundChanged));
            MinimumProperty.OverrideMetadata(typeof(EffectSlider), new FrameworkPropertyMetadata(OnMinMaxChanged));
            MaximumProperty.OverrideMetadata(typeof(EffectSlider), new FrameworkPropertyMetadata(OnMinMaxChanged));
            ValueProperty.OverrideMetadata(typeof(EffectSlider), new FrameworkPropertyMetadata(OnValuePropertyChanged));
        }

        /// <summary>
        /// Subscribes the handlers and reads the template parts each time a template is applied.
        /// Focusable lets the control take focus, and no focus rectangle is drawn.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Focusable = true;
            FocusVisualStyle = null;
            Loaded += OnLoaded;
            TouchDown += OnTouchDown;
            PreviewTouchDown += OnPreviewTouchDown;
            PreviewTouchUp += OnPreviewTouchUp;
            UpdateValueStr();
            _track = GetTemplateChild(Parts.TrackName) as Track;
            // A mouse double click anywhere on the slider sends Default to SetDefaultValueCommand;
            // OnPreviewTouchDown does the same for a touch double tap.
            PreviewMouseDoubleClick += ((object o, MouseButtonEventArgs e) =>
            {
                SetDefaultValue();
            });
            _selectionRange = GetTemplateChild(Parts.SelectionRangeName) as Border;
            if (_selectionRange != null)
            {
                // Entering either the selection range or the thumb with the left button held
                // starts a drag; see OnMouseEnter.
                _selectionRange.MouseEnter += OnMouseEnter;
            }
            SliderThumb = GetTemplateChild(Parts.SliderThumbName) as Thumb;
            if (SliderThumb != null)
            {
                ThumbInitialized?.Invoke();
                SliderThumb.MouseEnter += OnMouseEnter;
            }
            _textBox = GetTemplateChild(Parts.ValueTextBoxName) as TextBox;
            if (_textBox != null)
            {
                _textBox.PreviewTextInput += OnPreviewTextInput;
                _textBox.LostFocus += OnLostFocus;
            }
        }

        private static bool IsCorrectInput(string str)
        {
            return _regex.IsMatch(str);
        }

        /// <summary>
        /// Every Value change passes through here. With no DataContext, the value is only stored
        /// and shown, and no command runs. A DisconnectedSource DataContext, which WPF uses for a
        /// detached item container, stops all work. Otherwise the value is clamped, previewed,
        /// flagged as changed and shown, and the selection range follows.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is EffectSlider effectSlider))
            {
                return;
            }

            var valueNext = (double)e.NewValue;
            if (effectSlider.DataContext == null)
            {
                effectSlider.SetValueWithoutRaise(valueNext);
                OnValueStartSelChanged(sender, e);
                return;
            }

            if (effectSlider.DataContext == BindingOperations.DisconnectedSource)
            {
                return;
            }

            effectSlider.RequestValueChange(valueNext);
            effectSlider.SetCurrentValue(IsValueChangedProperty, true);
            effectSlider.UpdateValueStr();
            OnValueStartSelChanged(sender, e);
        }

        /// <summary>
        /// Keeps the selection between StartSel and Value in either order. StartSel 50 with Value
        /// 20 gives 20..50, and with Value 80 gives 50..80. The cast throws if the sender is not an
        /// EffectSlider.
        /// </summary>
        private static void OnValueStartSelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var slider = (EffectSlider)sender;
            slider.SelectionStart = Math.Min(slider.StartSel, slider.Value);
            slider.SelectionEnd = Math.Max(slider.StartSel, slider.Value);
        }

        private static void OnIsValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var effectSlider = (EffectSlider)sender;
            effectSlider.UpdateValueStr();
        }

        private static void OnBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var effectSlider = (EffectSlider)sender;
            effectSlider.BackgroundChanged?.Invoke(effectSlider, new EventArgs());
        }

        private static void OnMinMaxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var effectSlider = (EffectSlider)sender;
            // Example: Minimum 0 and Maximum 10 give Medium 5. A change to either bound recomputes
            // it.
            effectSlider.Medium = (effectSlider.Minimum + effectSlider.Maximum) / 2.0;
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed text; only text the regex matches reaches
            // the text box.
            e.Handled = !IsCorrectInput(e.Text);
        }

        private void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            // Releases the touch capture taken in OnPreviewTouchDown and marks the release
            // handled.
            ReleaseTouchCapture(e.TouchDevice);
            e.Handled = true;
        }

        private void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Captures the touch device to the slider so later touch events come here. The tap
            // helper checks for a double tap, and the press is marked handled.
            e.TouchDevice.Capture(this);
            if (_tapHelper.IsDoubleTap(e))
            {
                SetDefaultValue();
            }

            e.Handled = true;
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Leaving the text box commits parseable text. Whether or not it parsed, the text is then
        /// rebuilt from _valueNext, so unparseable text reverts to the last value. Example, with
        /// range 0..100 and no SetValueModelCommand: typing 150 sets ValueModel to 150,
        /// RequestValueChange clamps it to 100, and both commands receive 100.
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox && ParseUiValueToModel(textBox.Text, out var newOne))
            {
                RequestValueChange(newOne);
                ChangeValue();
            }

            SetValueStr(_valueNext);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateValueStr();
        }

        /// <summary>
        /// When the left button is already down as the pointer enters the thumb or the selection
        /// range, a synthetic MouseLeftButtonDown is raised on the track's thumb, so a drag begins
        /// without a fresh press.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (_track == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            _track.Thumb.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left)
            {
                RoutedEvent = MouseLeftButtonDownEvent,
                Source = e.Source
            });
        }

        /// <summary>
        /// Sends the pending value to PreviewValueChangedCommand; nothing runs when the command is
        /// null.
        /// </summary>
        private void OnUpdateValue(bool force = false)
        {
            PreviewValueChangedCommand?.Execute(_valueNext);
        }

        /// <summary>
        /// The commit step sends the pending value, not Value, to ChangeValueCommand.
        /// </summary>
        private void ChangeValue()
        {
            ChangeValueCommand?.Execute(_valueNext);
        }

        private void SetDefaultValue()
        {
            SetDefaultValueCommand?.Execute(Default);
        }

        /// <summary>
        /// When the text parses, the model's value is taken from ValueModel after the command or
        /// property update, so the command can change the value; TryParse uses the invariant culture
        /// and reads a comma (FormatValue shows one in a comma culture) as the decimal point.
        /// </summary>
        private bool ParseUiValueToModel(string valueStr, out double newValue)
        {
            bool result = double.TryParse(valueStr.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out newValue);
            if (result)
            {
                if (SetValueModelCommand != null)
                {
                    SetValueModelCommand.Execute(newValue);
                }
                else
                {
                    SetCurrentValue(ValueModelProperty, newValue);
                }

                newValue = ValueModel;
            }

            return result;
        }

        /// <summary>
        /// Converts the pointer position into a slider value along the track, or returns 0 when no
        /// track part was found.
        /// </summary>
        private double GetNewValue(MouseEventArgs e)
        {
            if (_track == null)
            {
                return 0;
            }

            var position = e.GetPosition(_track);
            return _track.ValueFromPoint(position);
        }

        /// <summary>
        /// Looks up the thumb's ellipse while it is still unknown and caches it once found. Returns
        /// minus half its height, or 0 if it is not found, which is how far above the track's top a
        /// press may land. SliderThumb must be non-null here.
        /// </summary>
        private double GetMaxTouchHeight()
        {
            if (SliderThumbEllipse == null)
            {
                SliderThumbEllipse = SliderThumb.Template.FindName(Parts.SliderThumbEllipseName, SliderThumb) as Ellipse;
            }

            return SliderThumbEllipse?.ActualHeight / -2 ?? 0;
        }

        private void UpdateValueStr()
        {
            SetValueStr(_valueNext);
        }

        /// <summary>
        /// Used when there is no DataContext. It stores the value without clamping and without
        /// running any command, then refreshes the shown text.
        /// </summary>
        private void SetValueWithoutRaise(double value)
        {
            _valueNext = value;
            UpdateValueStr();
        }

        /// <summary>
        /// When SetValueUICommand is set, ValueUI is not written here, so ValueStr formats whatever
        /// ValueUI holds once the command returns.
        /// </summary>
        private void SetValueStr(double value)
        {
            if (SetValueUICommand != null)
            {
                SetValueUICommand.Execute(value);
            }
            else
            {
                SetCurrentValue(ValueUIProperty, value);
            }

            ValueStr = FormatValue(ValueUI);
        }

        private string FormatValue(double value)
        {
            return string.Format(ValueFormatString ?? DefaultValueFormat, value);
        }

        /// <summary>
        /// Clamps into Minimum..Maximum before previewing: with range 0..100, 120 becomes 100 and
        /// -5 becomes 0.
        /// </summary>
        private void RequestValueChange(double valueNext)
        {
            _valueNext = Math.Min(Maximum, Math.Max(Minimum, valueNext));
            OnUpdateValue();
        }
    }
}
