/*
 * Lets the user reorder ListBox items by dragging them with the left mouse button, and passes the
 * actual move to the bound MoveCommand. A press records the start point and the scroll offset. A
 * move past the system drag threshold over an item checks CanExecute, shows an adorner and starts
 * a drag carrying the item's data context. During the drag, drag-over auto-scrolls near the edges
 * and moves the adorner. Drop executes the command with the dragged and target contexts. The _drag
 * flag links these handlers and is cleared whenever a drag ends or is refused.
 */
using Sydalin.Layers.DataModels;
using Common.UserControls.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Sydalin.Layers.Behaviors
{
    public class ListBoxItemsReorderBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// Band in pixels from the top or bottom edge inside which a drag-over scrolls the list.
        /// </summary>
        private const double ScrollingTolerancePixels = 60;
        /// <summary>
        /// Amount scrolled per drag-over event inside that band, so scrolling speed follows how
        /// often drag-over fires.
        /// </summary>
        private const double ScrollingOffsetPixels = 20;
        /// <summary>
        /// The drag data is stored under this format name, so a drop whose data lacks it yields
        /// null from GetData and executes nothing.
        /// </summary>
        private readonly string FormatSpecifier = typeof(ListBoxItemsReorderBehavior).FullName;

        private Point _dragStartPoint;
        private bool _drag;
        /// <summary>
        /// Scroll offset when the drag started, used to shift the adorner by however far the list
        /// has scrolled since.
        /// </summary>
        private double _dragStartVerticalOffset;
        private DragAdorner _dragAdorner;

        /// <summary>
        /// CanExecute receives the pressed item's context with a null target; Execute receives the
        /// dragged context and the drop target's context, which may be null.
        /// </summary>
        public static readonly DependencyProperty MoveCommandProperty = DependencyProperty.RegisterAttached("MoveCommand",
            typeof(ICommand),
            typeof(ListBoxItemsReorderBehavior),
            new PropertyMetadata(null));

        public ICommand MoveCommand
        {
            get
            {
                return (ICommand)GetValue(MoveCommandProperty);
            }

            set
            {
                SetValue(MoveCommandProperty, value);
            }
        }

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
            InitDrag(AssociatedObject, e);
        }

        private void DraggingElementPreviewMouseMove(object sender, MouseEventArgs e)
        {
            BeginDrag(sender, e);
        }

        private void InitDrag(ListBox parent, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;

            _dragStartPoint = e.GetPosition(parent);

            var scrollViewer = GetFirstVisualChild<ScrollViewer>(parent);

            // Without a ScrollViewer in the template the drag is never armed, so no reorder can
            // start.
            if (scrollViewer == null) return;

            _dragStartVerticalOffset = scrollViewer.VerticalOffset;
            _drag = true;
        }

        private void BeginDrag(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !_drag)
            {
                return;
            }

            Point currentPosition = e.GetPosition(AssociatedObject);
            Vector diff = _dragStartPoint - currentPosition;

            // The drag is ignored only while movement on both axes stays under the system
            // thresholds; exceeding either one starts it.
            if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var element = FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            if (element == null)
            {
                // Clearing the flag stops further mouse moves in this press from retrying until
                // the next left press.
                _drag = false;
                return;
            }

            var commandParameter = new ItemsReorderCommandParameters(element.DataContext, null);

            if (MoveCommand == null || !MoveCommand.CanExecute(commandParameter))
            {
                _drag = false;
                return;
            }

            // Re-records the start point and scroll offset at the moment the drag really begins,
            // so adorner offsets are measured from here rather than from the press.
            InitDrag(AssociatedObject, e);

            _dragAdorner = DragAdorner.CreateAdorner(AssociatedObject, element);

            var dragData = new DataObject(FormatSpecifier, element.DataContext);
            // DoDragDrop returns only after the drop or cancel, so the adorner removal and flag
            // reset below run after EndDrop.
            DragDrop.DoDragDrop(element, dragData, DragDropEffects.Move);

            _dragAdorner.RemoveSelf();
            _drag = false;
        }

        private void EndDrop(object sender, DragEventArgs e)
        {
            _drag = false;

            if (!(sender is UIElement))
            {
                return;
            }

            var source = e.OriginalSource;

            // Dropping on empty list space gives a null item, and the command still runs with a
            // null target context.
            var currentElement = FindParent<ListBoxItem>((DependencyObject)source);
            var parameter = e.Data.GetData(FormatSpecifier);

            if (parameter == null)
            {
                return;
            }

            var currentContext = currentElement?.DataContext;

            var commandParameter = new ItemsReorderCommandParameters(parameter, currentContext);
            MoveCommand?.Execute(commandParameter);
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            var scrollViewer = sender as FrameworkElement;

            if (scrollViewer == null)
            {
                return;
            }

            Point dragOverPosition = args.GetPosition(scrollViewer);

            double newDragAdornerOffsetTop = dragOverPosition.Y;
            // Additional vertical offset from scrolling, if any
            double dragAdornerAdditionalOffsetTop = 0;

            ScrollViewer scrollViewerElement = GetFirstVisualChild<ScrollViewer>(scrollViewer);

            if (scrollViewerElement != null)
            {
                if (dragOverPosition.Y < ScrollingTolerancePixels)
                {
                    // We are close to the view's top edge, so scroll up a bit.
                    scrollViewerElement.ScrollToVerticalOffset(scrollViewerElement.VerticalOffset - ScrollingOffsetPixels);

                }
                else if (dragOverPosition.Y > (scrollViewer.ActualHeight - ScrollingTolerancePixels))
                {
                    // We are close to the view's bottom edge, so scroll down a bit.
                    scrollViewerElement.ScrollToVerticalOffset(scrollViewerElement.VerticalOffset + ScrollingOffsetPixels);
                }

                // Calculate the additional vertical offset.
                dragAdornerAdditionalOffsetTop = scrollViewerElement.VerticalOffset - _dragStartVerticalOffset;
            }

            if (_dragAdorner != null)
            {
                // Update the drag adorner position.
                _dragAdorner.OffsetTop = newDragAdornerOffsetTop - _dragStartPoint.Y + dragAdornerAdditionalOffsetTop;
            }
        }

        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            // Depth-first, pre-order: each child is tested before its own descendants, so the
            // shallowest match on the first branch wins.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }

                T childOfChild = GetFirstVisualChild<T>(child);

                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        private static T FindParent<T>(DependencyObject current) where T : DependencyObject
        {
            // The start element itself is tested first; a null start falls through to a null
            // parent and returns null.
            do
            {
                if (current is T)
                {
                    return (T)current;
                }

                current = GetParentObject(current);
            }
            while (current != null);
            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;

            // Handle content elements separately
            ContentElement contentElement = child as ContentElement;

            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement frameworkContentElement = contentElement as FrameworkContentElement;
                return frameworkContentElement?.Parent;
            }

            // Also try searching for parent in framework elements (such as DockPanel, etc)
            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null)
                {
                    return parent;
                }
            }

            // Used when there is no logical parent, for example for elements created by templates.
            return VisualTreeHelper.GetParent(child);
        }
    }
}
