/*
 * A row of clickable rating items, with the leading items selected to show the rating. Setting
 * Rating updates the items and setting RatingItemsCount rebuilds them, while _currentRating tracks
 * what is shown so a repeated value does nothing. Mouse drags and item clicks change
 * _currentRating and item selection directly. The Rating property is written, and
 * RatingChangedByMouseLeftButton raised, only on button release or item click, and only when the
 * shown rating differs from Rating. IsDisabledItemsVisible controls whether unselected items stay
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common.UserControls.Controls.RatingControl
{
    public partial class RatingControl : UserControl
    {
        /// <summary>
        /// Raised only for mouse-driven changes. Setting Rating in code updates _currentRating
        /// first, so RaiseRatingValueChangedByMouse finds nothing to report.
        /// </summary>
        public event EventHandler RatingChangedByMouseLeftButton;

        public static readonly DependencyProperty IsDisabledItemsVisibleProperty = DependencyProperty.Register(
            nameof(IsDisabledItemsVisible), typeof(bool), typeof(RatingControl),
            new PropertyMetadata(true, DisabledItemsVisiblePropertyChanged));

        public static readonly DependencyProperty IsUncheckedItemsVisibleProperty = DependencyProperty.Register(
        	nameof(IsUncheckedItemsVisible), typeof(bool), typeof(RatingControl),
            new PropertyMetadata(true));

        public static readonly DependencyProperty RatingProperty = DependencyProperty.Register(nameof(Rating),
            typeof(int), typeof(RatingControl), new UIPropertyMetadata(0, RatingPropertyChanged));

        public static readonly DependencyProperty RatingItemsCountProperty = DependencyProperty.Register(
            nameof(RatingItemsCount), typeof(int), typeof(RatingControl), new UIPropertyMetadata(5, ImagesCountPropertyChanged));

        /// <summary>
        /// Set on press and cleared only by this control's button-up handler.
        /// </summary>
        private bool _isLeftMouseButtonPressed;
        /// <summary>
        /// The rating currently shown by the items. It leads Rating during a drag and is copied
        /// into Rating on release or click.
        /// </summary>
        private int _currentRating;

        //Use for set rating by mouse position, false value when press and hold mouse button on selected starts
        private bool _needSetRatingByMousePosition;

        //True when mouse moves during the current press changed the shown rating
        private bool _isRatingChangedByDrag;

        public RatingControl()
        {
            InitializeComponent();
            Init();
        }

        #region Properties

        public bool IsDisabledItemsVisible
        {
            get => (bool)GetValue(IsDisabledItemsVisibleProperty);
            set => SetValue(IsDisabledItemsVisibleProperty, value);
        }

        public bool IsUncheckedItemsVisible
        {
            get => (bool)GetValue(IsUncheckedItemsVisibleProperty);
            set => SetValue(IsUncheckedItemsVisibleProperty, value);
        }

        public int Rating
        {
            get => (int)GetValue(RatingProperty);
            set => SetValue(RatingProperty, value);
        }

        public int RatingItemsCount
        {
            get => (int)GetValue(RatingItemsCountProperty);
            set => SetValue(RatingItemsCountProperty, value);
        }

        #endregion Properties

        #region PropertyChanged

        private static void RatingPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            object _sender = dependencyObject;
            object _value = args.NewValue;

            if (_sender is RatingControl _ratingControl && _value is int _intValue)
            {
                // SetRating does nothing when the value already matches, as when
                // RaiseRatingValueChangedByMouse writes Rating. Visibility is still refreshed, so
                // items selected by the mouse become visible.
                _ratingControl.SetRating(_intValue);
                SetDisabledItemsVisibility(_ratingControl, _ratingControl.IsDisabledItemsVisible);
            }
        }

        private static void ImagesCountPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            object _sender = dependencyObject;
            object _value = args.NewValue;

            if (_sender is RatingControl _ratingControl && _value is int _intValue)
            {
                _ratingControl.CreateRatingItems(_intValue);
            }
        }

        private static void DisabledItemsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (!(args.NewValue is bool _boolValue) || !(dependencyObject is RatingControl _ratingControl))
                return;

            SetDisabledItemsVisibility(_ratingControl, _boolValue);
        }

        private static void SetDisabledItemsVisibility(RatingControl ratingControl, bool isDisabledItemsVisible)
        {
            var _ratingItems = GetRatingControlItems(ratingControl);

            foreach (RatingControlItem _ratingItem in _ratingItems)
            {
                // Selected items are always visible. Unselected ones become Hidden when the flag
                // is false, which keeps their layout space, unlike Collapsed.
                var _isHasNotSelectedDisabledItemVisibility = _ratingItem.IsSelected || isDisabledItemsVisible ? Visibility.Visible : Visibility.Hidden;

                _ratingItem.Visibility = _isHasNotSelectedDisabledItemVisibility;
            }
        }

        private static IEnumerable<RatingControlItem> GetRatingControlItems(RatingControl ratingControl)
        {
            // Entries that aren't RatingControlItem are skipped by OfType.
            return ratingControl == null
                ? Enumerable.Empty<RatingControlItem>()
                : ratingControl.ItemsControl.Items.OfType<RatingControlItem>();
        }

        #endregion PropertyChanged

        #region Inits

        private void Init()
        {
            PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            PreviewMouseMove += OnPreviewMouseMove;
            PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;

            // The default item count doesn't trigger ImagesCountPropertyChanged, so the initial
            // items are built here.
            CreateRatingItems(RatingItemsCount);
        }

        #endregion Inits

        #region Logic

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The first move after a press is skipped, because the press clears the flag and this
            // handler sets it again. Later moves while the button is held set the rating from the
            // pointer's X.
            if (_isLeftMouseButtonPressed && _needSetRatingByMousePosition)
            {
                var _mouseXPos = e.GetPosition(sender as Control).X;
                var _previousRating = _currentRating;
                SetRatingByMousePosition(_mouseXPos);
                // Once a move changes the shown rating, the flag stays true until the next press
                // or click.
                _isRatingChangedByDrag |= _currentRating != _previousRating;
            }

            _needSetRatingByMousePosition = true;
        }

        private void SetRatingByMousePosition(double mouseXPos)
        {
            // A position left of the control gives 0, right of it gives the item count, and
            // anything in between maps by item width.
            var _itemCountValue = mouseXPos < 0
                ? 0
                : mouseXPos > ActualWidth
                    ? ItemsControl.Items.Count
                    : GetRatingByMouseXPosition(mouseXPos);

            SetRating(_itemCountValue);
        }

        private int GetRatingByMouseXPosition(double mouseXPos)
        {
            var _itemWidth = ActualWidth / ItemsControl.Items.Count;

            // Item width is the control's width split evenly. With width 100 and 5 items each item
            // is 20 wide, so X = 45 gives 45 / 20 = 2, plus 1, a rating of 3, and X = 0 already
            // gives 1.
            return (int)(mouseXPos / _itemWidth) + 1;
        }

        private void SetRating(int rating)
        {
            if (_currentRating != rating)
            {
                for (int _i = 0, _count = ItemsControl.Items.Count; _i < _count; _i++)
                {
                    if (!(ItemsControl.Items[_i] is RatingControlItem _ratingItem))
                        continue;

                    // Items before the rating are selected, so rating 3 selects items 0 to 2 and
                    // clears the rest. Visibility isn't refreshed here.
                    _ratingItem.IsSelected = _i < rating;
                }

                _currentRating = rating;
            }
        }

        #endregion Logic

        #region EventHandlers

        private void OnMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            _isLeftMouseButtonPressed = false;

            // Copies a dragged rating into Rating when the button is released.
            RaiseRatingValueChangedByMouse(sender, e);
        }

        private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Each press starts with the move flag cleared and the drag marker reset.
            _needSetRatingByMousePosition = false;
            _isRatingChangedByDrag = false;
            _isLeftMouseButtonPressed = true;
        }

        #endregion EventHandlers

        private void CreateRatingItems(int itemsCount)
        {
            // Rebuilds the items from scratch, numbered 1 to itemsCount, keeping the current
            // selection. For example, rating 2 with 5 items selects the first two.
            ItemsControl.Items.Clear();

            for (var _i = 0; _i < itemsCount; _i++)
            {
                var _ratingItem = new RatingControlItem(_i + 1);
                _ratingItem.IsSelected = _i < _currentRating;
                _ratingItem.Click += OnRatingItemClick;

                ItemsControl.Items.Add(_ratingItem);
            }

            SetDisabledItemsVisibility(this, IsDisabledItemsVisible);
        }

        private void OnRatingItemClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is RatingControlItem _ratingItem))
                return;

            // Clicking the star that equals the current rating clears the rating to 0, unless the
            // press dragged the rating to that star.
            if (_currentRating == _ratingItem.RatingValue && !_isRatingChangedByDrag)
            {
                SetRating(0);
            }
            else
            {
                SetRating(_ratingItem.RatingValue);
            }

            // The drag marker is cleared so that the next click without a drag can toggle again.
            _isRatingChangedByDrag = false;
            RaiseRatingValueChangedByMouse(sender, e);
        }

        private void RaiseRatingValueChangedByMouse(object sender, RoutedEventArgs e)
        {
            // Rating is written and the event raised only when the shown rating differs, so a
            // release without a change raises nothing.
            if (Rating != _currentRating)
            {
                Rating = _currentRating;

                RatingChangedByMouseLeftButton?.Invoke(sender, e);
            }
        }
    }
}
