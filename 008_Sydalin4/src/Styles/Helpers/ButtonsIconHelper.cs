/*
 * Declares attached properties that let a style or template read icon settings from the element
 * they sit on: a path geometry, an icon width and height, and four path styles for the resting,
 * hover, selected and edited states. Each value is stored on the element that carries it and is
 * read and written through the paired static accessors. No metadata is given, so unset values come
 * back as null for the Geometry and Style properties and 0 for the doubles, and no callback runs
 * when a value changes.
 */
using System.Windows;
using System.Windows.Media;

namespace Sydalin4.Styles.Helpers
{
    public static class ButtonsIconHelper
    {
        /// <summary>
        /// Geometry that the icon path draws; it stays null until set, and a Path whose Data is
        /// null draws nothing.
        /// </summary>
        public static readonly DependencyProperty PathDataProperty =
            DependencyProperty.RegisterAttached("PathData", typeof(Geometry), typeof(ButtonsIconHelper));

        /// <summary>
        /// Icon width; with no registered default, reading it before it is set yields 0.0.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.RegisterAttached("IconWidth", typeof(double), typeof(ButtonsIconHelper));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.RegisterAttached("IconHeight", typeof(double), typeof(ButtonsIconHelper));

        /// <summary>
        /// Style for the icon path in its resting state; the hover, selected and edited styles
        /// below are separate slots, so a template can pick one per state.
        /// </summary>
        public static readonly DependencyProperty IconPathStyleProperty =
            DependencyProperty.RegisterAttached("IconPathStyle", typeof(Style), typeof(ButtonsIconHelper));
        public static readonly DependencyProperty IconPathStyleHoverProperty =
            DependencyProperty.RegisterAttached("IconPathStyleHover", typeof(Style), typeof(ButtonsIconHelper));

        public static readonly DependencyProperty IconPathStyleSelectedProperty =
            DependencyProperty.RegisterAttached("IconPathStyleSelected", typeof(Style), typeof(ButtonsIconHelper));
        public static readonly DependencyProperty IconPathStyleEditedProperty =
            DependencyProperty.RegisterAttached("IconPathStyleEdited", typeof(Style), typeof(ButtonsIconHelper));

        /// <summary>
        /// The accessors take FrameworkElement, so code that uses them can only reach framework
        /// elements, though the registration itself accepts any DependencyObject.
        /// </summary>
        public static Geometry GetPathData(FrameworkElement frameworkElement)
        {
            return (Geometry)frameworkElement.GetValue(PathDataProperty);
        }

        public static void SetPathData(FrameworkElement frameworkElement, Geometry data)
        {
            frameworkElement.SetValue(PathDataProperty, data);
        }

        /// <summary>
        /// The cast unboxes the stored value; an unset width returns the type default 0.0 instead
        /// of failing.
        /// </summary>
        public static double GetIconWidth(FrameworkElement frameworkElement)
        {
            return (double)frameworkElement.GetValue(IconWidthProperty);
        }

        public static void SetIconWidth(FrameworkElement frameworkElement, double iconWidth)
        {
            frameworkElement.SetValue(IconWidthProperty, iconWidth);
        }

        public static double GetIconHeight(FrameworkElement frameworkElement)
        {
            return (double)frameworkElement.GetValue(IconHeightProperty);
        }

        public static void SetIconHeight(FrameworkElement frameworkElement, double iconHeight)
        {
            frameworkElement.SetValue(IconHeightProperty, iconHeight);
        }

        /// <summary>
        /// Returns null when no style was assigned, because no default is registered.
        /// </summary>
        public static Style GetIconPathStyle(FrameworkElement frameworkElement)
        {
            return (Style)frameworkElement.GetValue(IconPathStyleProperty);
        }

        public static void SetIconPathStyle(FrameworkElement frameworkElement, Style style)
        {
            frameworkElement.SetValue(IconPathStyleProperty, style);
        }

        public static Style GetIconPathStyleHover(FrameworkElement frameworkElement)
        {
            return (Style)frameworkElement.GetValue(IconPathStyleHoverProperty);
        }

        public static void SetIconPathStyleHover(FrameworkElement frameworkElement, Style style)
        {
            frameworkElement.SetValue(IconPathStyleHoverProperty, style);
        }

        public static Style GetIconPathStyleSelected(FrameworkElement frameworkElement)
        {
            return (Style)frameworkElement.GetValue(IconPathStyleSelectedProperty);
        }

        public static void SetIconPathStyleSelected(FrameworkElement frameworkElement, Style style)
        {
            frameworkElement.SetValue(IconPathStyleSelectedProperty, style);
        }

        /// <summary>
        /// Reads the value stored under IconPathStyleEdited and returns null when it is unset.
        /// </summary>
        public static Style GetIconPathStylEdited(FrameworkElement frameworkElement)
        {
            return (Style)frameworkElement.GetValue(IconPathStyleEditedProperty);
        }

        public static void SetIconPathStyleEdited(FrameworkElement frameworkElement, Style style)
        {
            frameworkElement.SetValue(IconPathStyleEditedProperty, style);
        }
    }
}
