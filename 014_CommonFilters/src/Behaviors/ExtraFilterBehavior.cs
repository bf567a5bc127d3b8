/*
 * Animates the attached Grid's Height from 0 up to the height it had when first loaded, over 0.2
 * seconds, each time its visibility changes. Loaded records that height once and IsVisibleChanged
 * starts the animation, so nothing animates until the grid has loaded with a non-zero height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using Common.Infrastructure.Extensions;

namespace Common.Filters.Behaviors
{
    public class ExtraFilterBehavior : Behavior<Grid>
    {
        private double _gridActualHeight;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Recorded only on Loaded, so later size changes don't alter the target height of the
            // animation.
            _gridActualHeight = AssociatedObject.ActualHeight;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            StartAnimation();
        }

        private void StartAnimation()
        {
            // Zero means Loaded hasn't run yet or the grid laid out with no height, and an
            // animation to 0 would hold Height at 0.
            if (_gridActualHeight == 0)
            {
                return;
            }

            var animation = new DoubleAnimation
            {
                From = 0,
                To = _gridActualHeight,
                Duration = TimeSpan.FromSeconds(2.0 / 10),
            };

            // Visible and Hidden start the same animation; Collapsed matches no case and the grid
            // is left as it is.
            switch (AssociatedObject.Visibility)
            {
                case Visibility.Visible:
                    AssociatedObject.BeginAnimation(FrameworkElement.HeightProperty, animation);
                    break;
                case Visibility.Hidden:
                    AssociatedObject.BeginAnimation(FrameworkElement.HeightProperty, animation);
                    break;
            }
        }
    }
}
