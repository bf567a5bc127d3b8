/*
 * Shows an Expander's content in the first Popup found in its visual tree and keeps that popup's
 * settings in line with the behavior. On Loaded the popup is looked up, its Opened and Closed
 * events are hooked, and the current VerticalOffset and StaysOpen values are copied to it. Later
 * changes to either property are forwarded by their callbacks once the popup has been found. Each
 * opening centers the popup horizontally on the Expander, and each closing collapses the Expander
 * unless the pointer is over it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Common.MVVM.Behaviors
{
    public class ContentOnPopupBehavior : System.Windows.Interactivity.Behavior<Expander>
    {
        #region DependencyProperties

        /// <summary>
        /// Defaults to false; a value set before Loaded reaches the popup when Loaded copies the
        /// current value.
        /// </summary>
        public static DependencyProperty StaysOpenProperty = DependencyProperty.Register("StaysOpen", typeof(bool), typeof(ContentOnPopupBehavior),
              new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnStaysOpenChanged)));

        /// <summary>
        /// Defaults to 0.0 and is forwarded to the popup's VerticalOffset in the same way.
        /// </summary>
        public static DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(ContentOnPopupBehavior),
              new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnVerticalOffsetChanged)));
        #endregion DependencyProperties

        private Popup _contentContener;
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Takes the first Popup in depth-first order; if there is none, nothing is hooked and
            // both properties have no effect.
            _contentContener = FindVisualChildren<Popup>(sender as DependencyObject).FirstOrDefault();
            if (_contentContener != null)
            {
                _contentContener.Closed += OncCntentContenerClosed;
                _contentContener.Opened += OnContentContenerOpened;
                _contentContener.VerticalOffset = VerticalOffset;
                _contentContener.StaysOpen = StaysOpen;
            }
        }

        private void OnContentContenerOpened(object sender, EventArgs e)
        {
            // Example: an Expander 300 wide and popup content 200 wide give an offset of 50,
            // leaving 50 on each side.
            _contentContener.HorizontalOffset = AssociatedObject.ActualWidth / 2 - _contentContener.Child.RenderSize.Width / 2;
        }

        private void OncCntentContenerClosed(object sender, EventArgs e)
        {
            // The Expander stays expanded while the pointer is over it; otherwise it is collapsed
            // so its state matches the closed popup.
            if(AssociatedObject.IsExpanded && !AssociatedObject.IsMouseOver)
                AssociatedObject.IsExpanded = false;
        }

        public bool StaysOpen
        {
            get { return (bool)GetValue(StaysOpenProperty); }
            set { SetValue(StaysOpenProperty, value); }
        }

        private static void OnStaysOpenChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            ContentOnPopupBehavior behavior = dp as ContentOnPopupBehavior;
            if (behavior == null)
            {
                return;
            }
            bool newValue = (bool)args.NewValue;
            if (behavior._contentContener != null)
            {
                behavior._contentContener.StaysOpen = newValue;
            }
        }

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        //Callback
        private static void OnVerticalOffsetChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            ContentOnPopupBehavior behavior = dp as ContentOnPopupBehavior;
            if (behavior == null)
            {
                return;
            }
            double newValue = (double)args.NewValue;
            if (behavior._contentContener != null)
            {
                behavior._contentContener.VerticalOffset = newValue;
            }
        }

        /// <summary>
        /// Lazy pre-order walk in which each child is yielded before its own descendants; a null
        /// root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if ((child != null) && (child is T))
                    {
                        yield return (T)child;
                    }
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }

                }
            }
        }

    }
}
