/*
 * Shows and hides the attached Grid by animating its MaxHeight over 0.2 seconds whenever the bound
 * IsShowFilterDetails flag changes. SizeChanged and Loaded record the tallest height the grid has
 * had, and that height is the expand target. Loaded also collapses the grid at once, without
 * animation, if details start hidden. Animations run only once that height is known and
 * CheckToggleButton is set, and a finished expand brings each child into view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using Common.Infrastructure.Extensions;

namespace Common.Filters.Behaviors
{
    public class HideFilterDetailsBehavior : Behavior<Grid>
    {
        public static readonly DependencyProperty CheckToggleButtonProperty = DependencyProperty.Register(nameof(CheckToggleButton), typeof(ButtonBase), typeof(HideFilterDetailsBehavior));
        public static readonly DependencyProperty IsShowFilterDetailsProperty = DependencyProperty.Register(nameof(IsShowFilterDetails), typeof(bool), typeof(HideFilterDetailsBehavior), new PropertyMetadata(default(bool), OnIsShowFilterDetailsChanged));

        public bool IsShowFilterDetails
        {
            get => (bool)GetValue(IsShowFilterDetailsProperty);
            set => SetValue(IsShowFilterDetailsProperty, value);
        }

        public ButtonBase CheckToggleButton
        {
            get => (ButtonBase)GetValue(CheckToggleButtonProperty);
            set => SetValue(CheckToggleButtonProperty, value);
        }

        private static void OnIsShowFilterDetailsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as HideFilterDetailsBehavior)?.OnIsShowFilterDetailsChanged();
        }

        private readonly TimeSpan _animationDuration = TimeSpan.FromSeconds(2.0 / 10);
        private double _gridActualHeight;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
        }

        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeping the maximum means a collapse to 0 never erases the expand target: a grid
            // laid out at 120 and then collapsed still expands back to 120.
            _gridActualHeight = Math.Max(_gridActualHeight, e.NewSize.Height);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Used only when no SizeChanged event has supplied a height yet.
            if (_gridActualHeight.IsCloseTo(0))
            {
                _gridActualHeight = AssociatedObject.ActualHeight;
            }

            if (!IsShowFilterDetails)
            {
                // A local MaxHeight of 0 hides the grid immediately; a later expand animation
                // overrides this local value while the animation holds.
                AssociatedObject.MaxHeight = 0;
            }
        }
        
        private void OnIsShowFilterDetailsChanged()
        {
            // A change made before a height is known, or while CheckToggleButton is unset, is
            // dropped and not replayed later.
            if (_gridActualHeight.IsCloseTo(0) || CheckToggleButton == null)
            {
                return;
            }

            var animation = IsShowFilterDetails ? GetExpandAnimation() : GetCollapseAnimation();
            AssociatedObject.BeginAnimation(FrameworkElement.MaxHeightProperty, animation);
        }

        private AnimationTimeline GetExpandAnimation()
        {
            var expandAnimation = GetAnimation(0, _gridActualHeight);
            // Each expand builds a new timeline, so exactly one Completed handler is attached per
            // animation.
            expandAnimation.Completed += OnAnimationCompleted;
            return expandAnimation;
        }

        private AnimationTimeline GetCollapseAnimation()
        {
            // Starting from the current ActualHeight lets a collapse that interrupts an expand
            // continue from where the grid is instead of jumping.
            var collapseAnimation = GetAnimation(AssociatedObject.ActualHeight, 0);
            return collapseAnimation;
        }

        private DoubleAnimation GetAnimation(double from, double to)
        {
            return new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = _animationDuration,
            };
        }

        private void OnAnimationCompleted(object sender, EventArgs eventArgs)
        {
            foreach (FrameworkElement child in AssociatedObject.Children)
            {
                child.BringIntoView();
            }
        }
    }
}
