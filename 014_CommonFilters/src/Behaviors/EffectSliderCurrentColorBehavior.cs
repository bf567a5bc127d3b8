/*
 * Exposes the colour under an EffectSlider's current value as the CurrentColor and CurrentBrush
 * dependency properties. UpdateProperties runs once on attach and again whenever the slider's
 * value or background changes. It reads the slider background: a null or unsupported brush gives
 * transparent, and a solid brush is passed through unchanged. A linear gradient is sampled by
 * interpolating between the two stops around the value's fraction of the slider range. Both
 * handlers are removed again on detach.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using Common.Filters.UserControls;

namespace Common.Filters.Behaviors
{
    using Brush = System.Windows.Media.Brush;

    public class EffectSliderCurrentColorBehavior : Behavior<EffectSlider>
    {
        #region Data

        /// <summary>
        /// Both properties are only written by UpdateProperties, so anything set on them from
        /// outside is overwritten at the next value or background change.
        /// </summary>
        public static DependencyProperty CurrentColorProperty = DependencyProperty.Register(
            "CurrentColor", typeof(Color), typeof(EffectSliderCurrentColorBehavior),
            new PropertyMetadata(Colors.Transparent));

        public static DependencyProperty CurrentBrushProperty = DependencyProperty.Register(
            "CurrentBrush", typeof(Brush), typeof(EffectSliderCurrentColorBehavior),
            new PropertyMetadata(null));

        #endregion

        #region Properties

        public Color CurrentColor
        {
            get { return (Color)GetValue(CurrentColorProperty); }
            set { SetValue(CurrentColorProperty, value); }
        }

        public Brush CurrentBrush
        {
            get { return (Brush)GetValue(CurrentBrushProperty); }
            set { SetValue(CurrentBrushProperty, value); }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// UpdateProperties runs before subscribing, so the properties already match the slider's
        /// initial value even if no change event ever fires.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            UpdateProperties();
            AssociatedObject.ValueChanged += EffectSliderOnValueChanged;
            AssociatedObject.BackgroundChanged += EffectSliderOnBackgroundChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Removing the handlers stops the slider from calling back into a detached behaviour,
            // where UpdateProperties would still read AssociatedObject.
            AssociatedObject.ValueChanged -= EffectSliderOnValueChanged;
            AssociatedObject.BackgroundChanged -= EffectSliderOnBackgroundChanged;
        }

        #endregion

        #region Event Handlers

        private void EffectSliderOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateProperties();
        }

        private void EffectSliderOnBackgroundChanged(object sender, EventArgs eventArgs)
        {
            UpdateProperties();
        }

        #endregion

        #region Private

        private void UpdateProperties()
        {
            // A transparent SolidColorBrush is still created, so CurrentBrush is never left null.
            if (AssociatedObject.Background == null)
            {
                CurrentColor = Colors.Transparent;
                CurrentBrush = new SolidColorBrush(CurrentColor);
                return;
            }

            var solidColorBrush = AssociatedObject.Background as SolidColorBrush;

            if (solidColorBrush != null)
            {
                // The slider's own brush instance is reused as CurrentBrush rather than copied.
                CurrentColor = solidColorBrush.Color;
                CurrentBrush = solidColorBrush;
                return;
            }

            var linearGradientBrush = AssociatedObject.Background as LinearGradientBrush;

            // Any other brush type, such as radial or image brushes, is not sampled and falls back
            // to transparent.
            if (linearGradientBrush == null)
            {
                CurrentColor = Colors.Transparent;
                CurrentBrush = new SolidColorBrush(CurrentColor);
                return;
            }

            // Stops are matched against the value's place between Minimum and Maximum. Value 25 on
            // a 0-100 slider gives 0.25, value 0 on a -100-100 slider gives 0.5.
            var gsc = linearGradientBrush.GradientStops;

            //текущая точка от 0 до 1
            var progress = (AssociatedObject.Value - AssociatedObject.Minimum) / (AssociatedObject.Maximum - AssociatedObject.Minimum);

            //Вычисление промежуточного цвета.
            var minGradientStop = gsc.First(w => w.Offset == gsc.Min(m => m.Offset));
            // Both bounds start at the outermost stops. When several stops share an offset, First
            // picks the earliest in collection order.
            var maxGradientStop = gsc.First(w => w.Offset == gsc.Max(m => m.Offset));
            // The loop narrows the bounds. The lower one ends at the highest stop at or below
            // progress, and the upper one at the lowest stop above it. With stops at 0, 0.5 and 1
            // and progress 0.25, the lower bound stays at 0 and the upper becomes 0.5.
            foreach (var gradientStop in gsc)
            {
                // A stop sitting exactly at the progress is the lower bound, so its own colour is
                // taken; the outermost upper stop stays the upper bound.
                if (gradientStop.Offset <= progress
                    && gradientStop.Offset > minGradientStop.Offset
                    && gradientStop.Offset < maxGradientStop.Offset)
                {
                    minGradientStop = gradientStop;
                }

                if (gradientStop.Offset > progress
                    && gradientStop.Offset < maxGradientStop.Offset)
                {
                    maxGradientStop = gradientStop;
                }
            }

            // Each scRGB channel is interpolated linearly in float space, not in sRGB bytes. With
            // bounds at offsets 0 and 0.5 and progress 0.25 the fraction is 0.5, so every channel
            // lands halfway between the two stop colours.
            var currentColor = new System.Windows.Media.Color
            {
                ScA = (float)((progress - minGradientStop.Offset) * (maxGradientStop.Color.ScA - minGradientStop.Color.ScA) / (maxGradientStop.Offset - minGradientStop.Offset) + minGradientStop.Color.ScA),
                ScR = (float)((progress - minGradientStop.Offset) * (maxGradientStop.Color.ScR - minGradientStop.Color.ScR) / (maxGradientStop.Offset - minGradientStop.Offset) + minGradientStop.Color.ScR),
                ScG = (float)((progress - minGradientStop.Offset) * (maxGradientStop.Color.ScG - minGradientStop.Color.ScG) / (maxGradientStop.Offset - minGradientStop.Offset) + minGradientStop.Color.ScG),
                ScB = (float)((progress - minGradientStop.Offset) * (maxGradientStop.Color.ScB - minGradientStop.Color.ScB) / (maxGradientStop.Offset - minGradientStop.Offset) + minGradientStop.Color.ScB)
            };

            CurrentColor = currentColor;
            // A new brush is built on every gradient update, so bindings to CurrentBrush see a new
            // instance each time the value moves.
            CurrentBrush = new SolidColorBrush(CurrentColor);
        }
        #endregion
    }
}
