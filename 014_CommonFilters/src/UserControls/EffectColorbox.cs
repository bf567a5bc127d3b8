/*
 * A Border that shows a color built from three dependency properties: hue, saturation and
 * lightness. All three share one change callback, which reads their current values, converts them
 * with ColorsHelper.ConvertHSLtoRGB and stores the result in DisplayColor for the style to use.
 * DisplayColor starts as black and follows the components only after one of them changes, because
 * the callback does not run for the defaults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Filters.Helpers;

namespace Common.Filters.UserControls
{
    public class EffectColorbox : Border
    {
        /// <summary>
        /// All three components default to 0 and share the same callback, so changing any one of
        /// them recomputes the whole color from all three.
        /// </summary>
        public static readonly DependencyProperty HueProperty =
            DependencyProperty.Register(
                nameof(Hue),
                typeof(double),
                typeof(EffectColorbox),
                new PropertyMetadata(
                    (double)0, OnColorComponentPropertyChanged));

        public static readonly DependencyProperty SaturationProperty =
            DependencyProperty.Register(
                nameof(Saturation),
                typeof(double),
                typeof(EffectColorbox),
                new PropertyMetadata(
                    (double)0, OnColorComponentPropertyChanged));

        public static readonly DependencyProperty LightnessProperty =
            DependencyProperty.Register(
                nameof(Lightness),
                typeof(double),
                typeof(EffectColorbox),
                new PropertyMetadata(
                    (double)0, OnColorComponentPropertyChanged));

        /// <summary>
        /// This is the callback's output. It can also be set directly, but the next component
        /// change overwrites it.
        /// </summary>
        public static readonly DependencyProperty DisplayColorProperty =
            DependencyProperty.Register(
                nameof(DisplayColor),
                typeof(Color),
                typeof(EffectColorbox),
                new PropertyMetadata(Colors.Black));

        public double Hue
        {
            get { return (double)GetValue(HueProperty); }
            set { SetValue(HueProperty, value); }
        }

        public double Saturation
        {
            get { return (double)GetValue(SaturationProperty); }
            set { SetValue(SaturationProperty, value); }
        }

        public double Lightness
        {
            get { return (double)GetValue(LightnessProperty); }
            set { SetValue(LightnessProperty, value); }
        }

        public Color DisplayColor
        {
            get { return (Color)GetValue(DisplayColorProperty); }
            set { SetValue(DisplayColorProperty, value); }
        }

        static EffectColorbox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EffectColorbox), new FrameworkPropertyMetadata(typeof(EffectColorbox)));
        }

        private static void OnColorComponentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Returns quietly when the sender is not this control type.
            if (!(sender is EffectColorbox effectColorbox))
            {
                return;
            }

            var h = effectColorbox.Hue;
            var s = effectColorbox.Saturation;
            var v = effectColorbox.Lightness;
            // The three values are passed as they stand; nothing here checks or clamps their
            // range.
            var result = ColorsHelper.ConvertHSLtoRGB(h, s, v);

            // SetCurrentValue changes the value without replacing a binding or local value set on
            // DisplayColor, so such a binding stays in place.
            effectColorbox.SetCurrentValue(DisplayColorProperty, result);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
