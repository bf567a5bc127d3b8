/*
 * Lets the user reorder a ListBox by dragging its items, and lets a press on an earlier item
 * reselect it. A left press on a Border records the start point and scroll offset. Once the mouse
 * passes the system drag distance, the item's data is checked against MoveCommand and carried
 * through WPF drag-and-drop, with an adorner following the pointer. While dragging, hovering near
 * the list's top or bottom edge scrolls it. On drop, the dragged data and the item under the
 * pointer go to MoveCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Sydalin.Layers.DataModels;
using Common.UserControls.Controls;

namespace Sydalin4.RightPanel.Behaviors
{
    public class ListBoxItemsReorderBehavior : Behavior<ListBox>
    {
        #region Dependency properties
        /// <summary>
        /// Registered as attached but read through the instance wrapper below. While it is null, no
        /// drag starts and a drop executes nothing.
        /// </summary>
        public static readonly DependencyProperty MoveCommandProperty = DependencyProperty.RegisterAttached(
            nameof(MoveCommand), typeof(ICommand), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// Band, in device-independent pixels, next to the list's top or bottom edge inside which a
        /// drag-over scrolls the list.
        /// </summary>
        private const double ScrollingTolerancePixels = 60;
        /// <summary>
        /// Amount scrolled by each drag-over event inside that band, so holding the pointer near an
        /// edge keeps scrolling in steps.
        /// </summary>
        private const double ScrollingOffsetPixels = 20;

        public ICommand MoveCommand
        {
            get { return (ICommand) GetValue(MoveCommandProperty); }
            set { SetValue(MoveCommandProperty, value); }
        }

        /// <summary>
        /// Every instance of this behavior uses the same format name, so EndDrop ignores any data
        /// that lacks it.
        /// </summary>
        private readonly string FormatSpecifier = typeof (ListBoxItemsReorderBehavior).FullName;
        /// <summary>
        /// Pointer position relative to the list when the drag was last initialised; the adorner's
        /// vertical offset is measured from its Y.
        /// </summary>
        private Point _dragStartPoint;
        private bool _drag;
        /// <summary>
        /// Scroll position at that same moment, so that later auto-scrolling can be added to the
        /// adorner offset.
        /// </summary>
        private double _dragStartVerticalOffset;
        private DragAdorner _dragAdorner;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseMove += DraggingElementPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += DraggingElementPreviewMouseDown;
            AssociatedObject.PreviewDragOver += ListDragOver;
            AssociatedObject.Drop += EndDrop;
        }

        private void DraggingElementPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses whose original source is a Border arm the drag; presses on other
            // elements leave _drag as it was.
            if (e.OriginalSource is Border)
            {
                InitDrag(AssociatedObject, e);
            }
        }

        private void DraggingElementPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.OriginalSource is Border)
            {
                BeginDrag(sender, e);
            }
        }

        private void InitDrag(ListBox parent, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;
            _dragStartPoint = e.GetPosition(parent);
            var internalScrollViewer = GetFirstVisualChild<ScrollViewer>(parent);
            // Without a ScrollViewer in the template, the start point is stored but _drag is not
            // set.
            if (internalScrollViewer == null)
                return;
            _dragStartVerticalOffset = internalScrollViewer.VerticalOffset;
            _drag = true;
        }
        
        private void BeginDrag(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !_drag)
                return;
            var position = e.GetPosition(AssociatedObject);
            var diff =_dragStartPoint - position;
            // The move is ignored only while both axes stay under the system minimums; e.g. with
            // 4-pixel minimums, a move of (2, 3) returns, while (5, 0) goes on.
            if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            // get the item that is the source of this event
            var listBoxItem = FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            // The pointer is over no item container, so the drag is disarmed until the next press
            // on a Border.
            if (listBoxItem == null)
            {
                _drag = false;
                return;
            }
            // CanExecute is asked with the dragged item and a null target, because the drop target
            // is not known yet.
            var data = new ItemsReorderCommandParameters(listBoxItem.DataContext, null);
            if (MoveCommand == null || !MoveCommand.CanExecute(data))
            {
                _drag = false;
                return;
            }
            // Re-records the start point and scroll offset at the current pointer position, so the
            // adorner offset in ListDragOver is measured from where the drag actually begins
            // rather than from the press.
            InitDrag(AssociatedObject, e);
            _dragAdorner = DragAdorner.CreateAdorner(AssociatedObject, listBoxItem);
            var dragData = new DataObject(FormatSpecifier, listBoxItem.DataContext);
            // DoDragDrop blocks until the drop completes or is cancelled, with DragOver and Drop
            // raised meanwhile, so the adorner is removed and the drag disarmed only afterwards.
            DragDrop.DoDragDrop(listBoxItem, dragData, DragDropEffects.Move);
            _dragAdorner.RemoveSelf();
            _drag = false;
        }
        
        private void EndDrop(object sender, DragEventArgs e)
        {
            _drag = false;
            if (!(sender is UIElement))
                return;
            // Null when the drop lands outside any item; the command then receives a null target.
            var dropTarget = FindParent<ListBoxItem>((DependencyObject) e.OriginalSource);
            var draggingItem = e.Data.GetData(FormatSpecifier);
            if (draggingItem == null) return;

            var target = dropTarget?.DataContext;
            var data = new ItemsReorderCommandParameters(draggingItem, target);
            MoveCommand?.Execute(data);
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            if (!(sender is FrameworkElement listBox))
                return;
            var position = args.GetPosition(listBox);
            var verticalPos = position.Y;
            double scrollOffset = 0;
            var internalScrollViewer = GetFirstVisualChild<ScrollViewer>(listBox);
            if (internalScrollViewer != null)
            {
                // E.g. with ActualHeight 400, a pointer at Y 30 scrolls up 20 pixels, one at Y 350
                // (past 340) scrolls down 20, and anything in between leaves the scroll alone.
                if (verticalPos < ScrollingTolerancePixels)
                {
                    internalScrollViewer.ScrollToVerticalOffset(internalScrollViewer.VerticalOffset - ScrollingOffsetPixels);
                }
                else if (verticalPos > listBox.ActualHeight - ScrollingTolerancePixels)
                {
                    internalScrollViewer.ScrollToVerticalOffset(internalScrollViewer.VerticalOffset + ScrollingOffsetPixels);
                }
                scrollOffset = internalScrollViewer.VerticalOffset - _dragStartVerticalOffset;
            }
            if (_dragAdorner != null)
            {
                // E.g. the drag started at Y 100, the pointer is now at Y 150, and the list has
                // scrolled 40 since then: OffsetTop = 150 - 100 + 40 = 90.
                _dragAdorner.OffsetTop = verticalPos - _dragStartPoint.Y + scrollOffset;
            }
        }


        /// <summary>
        /// Starts with current itself and walks upward, returning the first object of type T, or
        /// null once no parent remains.
        /// </summary>
        private static T FindParent<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T currentAsT)
                    return currentAsT;
                current = GetParentObject(current);
            }
            while (current != null);
            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
                return null;
            // Content elements are not visuals, so their parent comes from the content or logical
            // tree, and this branch returns before reaching VisualTreeHelper.
            var contentElement = child as ContentElement;
            if (contentElement != null)
            {
                var parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                var fce = contentElement as FrameworkContentElement;
                return fce?.Parent;
            }

            // The logical parent is preferred; when it is null, the visual parent is used.
            if (child is FrameworkElement frameworkElement)
            {
                var parent = frameworkElement.Parent;
                if (parent != null)
                    return parent;
            }

            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Depth-first search that tests each child before descending into it, returning the first
        /// T met in that order, or null.
        /// </summary>
        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }

                var childOfChild = GetFirstVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return null;
        }

    }

    public class OptionalSelectOnClickBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var listBoxItem = Common.MVVM.Helper.UIHelper.FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            var itemsControl = ItemsControl.ItemsControlFromItemContainer(listBoxItem);
            // Presses outside any item, or on items that this ListBox does not own, are left
            // alone.
            if (itemsControl != AssociatedObject)
                return;

            var index = listBoxItem?.GetValue(ItemsControl.AlternationIndexProperty);
            // Only when the container's AlternationIndex is an int below SelectedIndex is its item
            // selected and the press marked handled, so later handlers of the routed press ignore
            // it.
            if (index is int i && i < AssociatedObject.SelectedIndex)
            {
                AssociatedObject.SelectedItem = listBoxItem.DataContext;
                e.Handled = true;
            }
        }
    }
}
