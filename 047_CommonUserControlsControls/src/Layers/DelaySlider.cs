/*
 * A slider that reports value changes through two commands. PreviewValueChangedCommand runs on
 * binding updates of Value, optionally delayed by a restartable timer. ChangeValueCommand runs
 * with the last value when a left-button release is accepted. Every Value change is stored in
 * _valueNext, which both commands receive. Presses off the thumb reach the base slider only inside
 * the track's width and not far above it, while presses on the thumb capture the mouse. The mouse
 * handlers depend on OnApplyTemplate having found the track and thumb.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Common.UserControls.Controls.Layers
{
    /// <summary>
    ///     Represents a control that allows the user to select from a range of values by moving a Thumb control
    ///     along a Track.
    /// </summary>
    public class DelaySlider : Slider
    {
        /// <summary>
        /// A positive value creates a timer with that interval. Zero, which is the default, or a
        /// negative value leaves any existing timer in place.
        /// </summary>
        public static readonly DependencyProperty UpdateDelayMillisecondsProperty = DependencyProperty.Register(
            "UpdateDelayMilliseconds", typeof(int), typeof(DelaySlider),
            new FrameworkPropertyMetadata(OnUpdateDelayMillisecondsChanged));

        public static readonly DependencyProperty PreviewValueChangedCommandProperty = DependencyProperty.Register(
            "PreviewValueChangedCommand", typeof(ICommand), typeof(DelaySlider),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty ChangeValueCommandProperty = DependencyProperty.Register(
            "ChangeValueCommand", typeof(ICommand), typeof(DelaySlider),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty DefaultProperty = DependencyProperty.Register(
            nameof(Default), typeof(double), typeof(DelaySlider), new PropertyMetadata());

        private Timer _delayTimer;
        /// <summary>
        /// The latest Value seen by OnValuePropertyChanged. It is read when a command runs rather
        /// than captured earlier.
        /// </summary>
        private double _valueNext;

        static DelaySlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(typeof(DelaySlider)));

            // The overridden metadata adds OnValuePropertyChanged, so every Value change, from
            // input or from code, updates _valueNext.
            ValueProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(OnValuePropertyChanged));
        }

        /// <summary>
        ///     Gets the slider thumb instance used in the control template.
        /// </summary>
        public Thumb SliderThumb { get; private set; }

        /// <summary>
        ///     Gets the slider thumb ellipse instance used in the control template.
        /// </summary>
        public Ellipse SliderThumbEllipse { get; private set; }

        /// <summary>
        ///     Gets or sets the update delay.
        /// </summary>
        /// <value>The update delay.</value>
        public int UpdateDelayMilliseconds
        {
            get => (int)GetValue(UpdateDelayMillisecondsProperty);
            set => SetValue(UpdateDelayMillisecondsProperty, value);
        }

        public ICommand PreviewValueChangedCommand
        {
            get => (ICommand)GetValue(PreviewValueChangedCommandProperty);
            set => SetValue(PreviewValueChangedCommandProperty, value);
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

        /// <summary>
        /// Invoked when the <see cref="E:System.Windows.UIElement.PreviewMouseLeftButtonDown" /> event is raised on this
        /// element. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs" /> that contains the event data.</param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Without the thumb template part, the press is ignored and the base slider never sees
            // it.
            if (SliderThumb == null)
            {
                return;
            }

            if (SliderThumb.IsMouseOver)
            {
                // Capturing the mouse on the thumb lets a drag keep going after the pointer leaves
                // the thumb.
                SliderThumb.CaptureMouse();
            }
            else
            {
                var _mousePosition = Mouse.GetPosition(_track);

                var _maxTouchHeight = GetMaxTouchHeight();

                // A press is accepted only inside the track horizontally and no more than half the
                // ellipse height above the track's top. With a 16-unit ellipse the limit is -8, so
                // a press at Y = -10 is ignored and one at Y = -5 moves the value.
                if (_mousePosition.X >= 0 && _mousePosition.X <= _track.ActualWidth &&
                    _mousePosition.Y >= _maxTouchHeight)
                {
                    base.OnPreviewMouseLeftButtonDown(e);
                }
            }
        }

        /// <summary>
        /// Invoked when an unhandled <see cref="E:System.Windows.Input.Mouse.PreviewMouseLeftButtonUpEvent" /> routed event
        /// reaches an element in its route that is derived from this class.  Implement this method to add class handling for
        /// this event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs" /> that contains the event data.</param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (SliderThumb == null)
            {
                // Without a thumb part, every release commits the value.
                ChangeValue();
            }
            else
            {
                if (SliderThumb.IsMouseOver)
                {
                    // A release over the thumb commits, for example after a drag. Other releases
                    // commit only inside the same zone that a press must hit.
                    ChangeValue();

                    return;
                }

                var _mousePosition = Mouse.GetPosition(_track);

                var _maxTouchHeight = GetMaxTouchHeight();

                if (_mousePosition.X >= 0 && _mousePosition.X <= _track.ActualWidth &&
                    _mousePosition.Y >= _maxTouchHeight)
                {
                    ChangeValue();
                }
            }
        }

        private static void OnValuePropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is DelaySlider slider))
            {
                return;
            }

            var newValue = (double)e.NewValue;

            slider.UpdateNextValue(newValue);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A double-click sets Value to Default, which then flows through
            // OnValuePropertyChanged like any other change.
            PreviewMouseDoubleClick += delegate { SetDefaultValue(); };

            // SourceUpdated fires only for bindings that set NotifyOnSourceUpdated, so without
            // that setting PreviewValueChangedCommand never runs.
            SourceUpdated += OnSourceUpdated;
            PreviewTouchDown += OnPreviewTouchDown;
            PreviewTouchUp += OnPreviewTouchUp;

            _track = GetTemplateChild(_partTrack) as Track;

            SliderThumb = GetTemplateChild(_sliderThumbName) as Thumb;
        }

        private void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            // Marking the touch events handled keeps other handlers on the route from acting on
            // them unless they listen for handled events.
            ReleaseTouchCapture(e.TouchDevice);
            e.Handled = true;
        }

        private void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.TouchDevice.Capture(this);
            e.Handled = true;
        }

        #region Private

        private const string _partTrack = "PART_Track";
        private const string _sliderThumbName = "SliderThumb";
        private const string _sliderThumbEllipseName = "EllipseThumb";
        private Track _track;

        private static void OnUpdateDelayMillisecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var milliseconds = (int)e.NewValue;

            if (milliseconds <= 0)
            {
                return;
            }

            var slider = d as DelaySlider;

            slider?.CreateDelayTimer(e, slider);
        }

        private void OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Only binding updates of Value start the preview command; other bound properties are
            // ignored.
            if (e.Property != ValueProperty)
            {
                return;
            }

            OnUpdateValue();
        }

        private void SetDefaultValue()
        {
            Value = Default;
        }

        private void ChangeValue()
        {
            ChangeValueCommand?.Execute(_valueNext);
        }

        private void UpdateNextValue(double valueNext)
        {
            _valueNext = valueNext;
        }

        private void OnUpdateValue(bool force = false)
        {
            if (_delayTimer != null)
            {
                // With a timer, each update restarts it. At a 200 ms delay, updates at 0, 100 and
                // 150 ms give one command run around 350 ms, carrying the value from 150 ms.
                _delayTimer.Stop();
                _delayTimer.Start();

                return;
            }

            // Without a timer, the command runs at once with the latest value.
            PreviewValueChangedCommand?.Execute(_valueNext);
        }

        private void CreateDelayTimer(DependencyPropertyChangedEventArgs e, DelaySlider slider)
        {
            // Setting AutoReset to false makes the timer fire once per restart.
            _delayTimer = new Timer((int)e.NewValue) { AutoReset = false };
            _delayTimer.Elapsed += delegate
            {
                // Elapsed runs on a thread-pool thread, so the command is marshalled to the
                // application's dispatcher before the slider's dependency properties are read.
                Application.Current.Dispatcher.Invoke(
                    delegate { slider.PreviewValueChangedCommand?.Execute(slider._valueNext); }
                );
            };
        }

        private double GetMaxTouchHeight()
        {
            if (SliderThumbEllipse == null)
            {
                // The ellipse is looked up lazily in the thumb's template and cached. If it isn't
                // found, the lookup repeats on the next call. Both callers check that SliderThumb
                // is non-null first.
                SliderThumbEllipse = SliderThumb.Template.FindName(_sliderThumbEllipseName, SliderThumb) as Ellipse;
            }

            // Yields the negative half of the ellipse height, or 0 with no ellipse: the
            // null-conditional makes the whole expression null, and ?? default turns that into 0.
            return -SliderThumbEllipse?.ActualHeight / 2 ?? default;
        }

        #endregion
    }
}
