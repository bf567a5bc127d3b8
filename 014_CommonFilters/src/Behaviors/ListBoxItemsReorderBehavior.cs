/*
 * Lets the user reorder ListBox items by dragging and reports each drop to a command. Setting the
 * MoveCommand attached property on a ListBox creates one behavior instance for that list and
 * stores it in ItemsReorderBehavior. Elements inside items that carry a behavior with
 * AllowDragByThisElement set act as drag handles. Their mouse moves are routed to the list's
 * instance, which, after a few pressed moves and the system drag distance, runs DoDragDrop with
 * the item's DataContext. During DragOver it auto-scrolls and moves an adorner, and a Drop on an
 * item executes MoveCommand with the source and target data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Common.MVVM.Helper;
using Common.Filters.DataModels;
using Common.UserControls.Controls;
using DragEventArgs = System.Windows.DragEventArgs;

namespace Common.Filters.Behaviors
{
    public class ListBoxItemsReorderBehavior : Behavior<FrameworkElement>
    {
        
        /// <summary>
        /// Within 60 pixels of the list's top or bottom edge, each DragOver scrolls by 20 pixels;
        /// in a 400-pixel list a cursor at Y 350 scrolls down and one at Y 30 scrolls up.
        /// </summary>
        private const double ScrollingTolerancePixels = 60.0;
        private const double ScrollingOffsetPixels = 20.0;
        private const int MinMouseMovements = 2;

        
        /// <summary>
        /// The drag data format is the type's full name, so any instance's EndDrop can read data
        /// put there by another instance's BeginDrag, and data in other formats yields null.
        /// </summary>
        private readonly string FormatSpecifier = typeof(ListBoxItemsReorderBehavior).FullName;

        
        public static ListBoxItemsReorderBehavior GetItemsReorderBehavior(DependencyObject obj)
        {
            return (ListBoxItemsReorderBehavior)obj.GetValue(ItemsReorderBehaviorProperty);
        }

        public static void SetItemsReorderBehavior(DependencyObject obj, ListBoxItemsReorderBehavior value)
        {
            obj.SetValue(ItemsReorderBehaviorProperty, value);
        }

        public static bool GetAllowDragByThisElement(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDragByThisElementProperty);
        }

        public static void SetAllowDragByThisElement(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDragByThisElementProperty, value);
        }

        public static ICommand GetMoveCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MoveCommandProperty);
        }

        public static void SetMoveCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MoveCommandProperty, value);
        }

        
        public static readonly DependencyProperty ItemsReorderBehaviorProperty =
            DependencyProperty.RegisterAttached("ItemsReorderBehavior", typeof(ListBoxItemsReorderBehavior), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty AllowDragByThisElementProperty =
            DependencyProperty.RegisterAttached("AllowDragByThisElement", typeof(bool), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(false, AllowDragByThisElementPropertyChanged));

        public static readonly DependencyProperty MoveCommandProperty =
            DependencyProperty.RegisterAttached("MoveCommand", typeof(ICommand), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(null, MoveCommandPropertyChanged));

        
        /// <summary>
        /// Static, so the pressed-move count is shared by every list and instance; it resets on a
        /// move without the left button and after a drop.
        /// </summary>
        private static int _countMouseMovements = 0;
        private Point _dragStartPoint;
        private bool _drag;
        private double _dragStartVerticalOffset;
        private DragAdorner _dragAdorner;

        private static void MoveCommandPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Clearing the command leaves the behavior in place; EndDrop then finds no command and
            // executes nothing.
            if (args.NewValue == null)
            {
                return;
            }
            if (!(sender is ListBox listBox))
            {
                return;
            }
            // There is one behavior per ListBox: a later new command reuses it, and the command is
            // read afresh at drop time.
            if (GetItemsReorderBehavior(listBox) != null)
            {
                return;
            }
            var itemsReorderBehavior = new ListBoxItemsReorderBehavior();
            SetItemsReorderBehavior(listBox, itemsReorderBehavior);
            Interaction.GetBehaviors(listBox).Add(itemsReorderBehavior);
        }

        private static void AllowDragByThisElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Only a true value subscribes; a behavior that isn't attached yet is left to
            // OnAttached.
            if ((bool)args.NewValue == false)
            {
                return;
            }
            if (!(sender is ListBoxItemsReorderBehavior behavior))
            {
                return;
            }
            if (behavior.AssociatedObject == null)
            {
                return;
            }
            behavior.AssociatedObject.MouseMove += DraggingElementPreviewMouseMove;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Loaded is hooked for every attached element, but DraggingElementLoaded wires up only
            // elements that sit inside a ListBoxItem.
            AssociatedObject.Loaded += DraggingElementLoaded;
            // Set in XAML, the flag arrives before the behavior is attached.
            if (GetAllowDragByThisElement(this))
            {
                AssociatedObject.MouseMove += DraggingElementPreviewMouseMove;
            }
        }

        private static void DraggingElementLoaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is UIElement element))
            {
                return;
            }
            var parent = element.FindParent<ListBoxItem>();
            if (parent == null)
            {
                return;
            }
            // AllowDrop makes the handle a drop target; its bubbling Drop event reaches the
            // ListBoxItem handled below.
            element.AllowDrop = true;
            // Removing first keeps repeated Loaded events from subscribing Parent_Drop twice,
            // which would run the move command twice per drop.
            parent.Drop -= Parent_Drop;
            parent.Drop += Parent_Drop;
        }

        private static void Parent_Drop(object sender, DragEventArgs e)
        {
            if (!(sender is ListBoxItem item))
            {
                return;
            }
            var listBox = item.FindParent<ListBox>();
            if (listBox == null)
            {
                return;
            }
            // The drop goes to the instance stored on the item's ListBox, the one created from
            // MoveCommand, not to the handle's own behavior.
            var itemsReorderBehavior = GetItemsReorderBehavior(listBox);
            if (itemsReorderBehavior == null)
            {
                return;
            }
            itemsReorderBehavior.EndDrop(item, e);
        }

        /// <summary>
        /// This is a static handler shared by all handles: it finds the handle's ListBox and runs
        /// the drag on that list's instance.
        /// </summary>
        private static void DraggingElementPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _countMouseMovements = 0;
                return;
            }
            if (!(sender is UIElement element))
            {
                return;
            }
            var parent = element.FindParent<ListBox>();
            if (parent == null)
            {
                return;
            }
            var itemsReorderBehavior = GetItemsReorderBehavior(parent);
            if (itemsReorderBehavior == null)
            {
                return;
            }
            if (!itemsReorderBehavior.IsEnoughDelayed())
            {
                return;
            }
            itemsReorderBehavior.InitDrag(parent, e);
            itemsReorderBehavior.BeginDrag(sender, e);
        }

        private bool IsEnoughDelayed()
        {
            // A drag needs more than MinMouseMovements pressed moves: counts 0, 1 and 2 return
            // false and increment, so the fourth pressed move goes on to start the drag.
            var result = _countMouseMovements > MinMouseMovements;
            if (result)
            {
                return true;
            }
            _countMouseMovements++;
            return false;
        }

        private void InitDrag(ListBox parent, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            // While a drag is pending, the first start point and scroll offset are kept.
            if (_drag)
            {
                return;
            }
            _dragStartPoint = e.GetPosition(parent);
            var scrollViewer = parent.FindChild<ScrollViewer>();
            if (scrollViewer == null)
            {
                return;
            }
            // Stored so that ListDragOver can add any scrolling done since the drag began to the
            // adorner offset.
            _dragStartVerticalOffset = scrollViewer.VerticalOffset;
            _drag = true;
        }

        private void BeginDrag(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var currentPoint = e.GetPosition(null);
            var diff = _dragStartPoint - currentPoint;
            // Dragging starts only once the pointer has moved the system minimum drag distance on
            // either axis; smaller moves return, and later moves try again.
            if (Math.Abs(diff.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {
                var listBoxItem = ((DependencyObject)e.OriginalSource).FindParent<ListBoxItem>();
                if (listBoxItem == null)
                {
                    return;
                }
                var parent = listBoxItem.FindParent<ListBox>();
                if (parent == null)
                {
                    return;
                }
                _dragAdorner = DragAdorner.CreateAdorner(parent, listBoxItem);

                parent.PreviewDragOver += ListDragOver;

                var dragData = new DataObject(FormatSpecifier, listBoxItem.DataContext);

                // DoDragDrop blocks until the drop finishes or is cancelled, so the cleanup below
                // runs afterwards in either case.
                DragDrop.DoDragDrop(listBoxItem, dragData, DragDropEffects.Move);
                _drag = false;

                parent.PreviewDragOver -= ListDragOver;
                parent.Drop -= EndDrop;
                _dragAdorner.RemoveSelf();
            }
        }

        private void EndDrop(object sender, DragEventArgs e)
        {
            _drag = false;
            if (!(sender is UIElement element))
            {
                return;
            }
            // target is null when the drop lands on something other than a ListBoxItem, and the
            // command then receives null target data.
            var target = sender as ListBoxItem;
            var parent = element.FindParent<ListBox>();
            if (parent == null)
            {
                return;
            }
            // Only data stored under this type's format is accepted; other drags stop here.
            var data = e.Data.GetData(FormatSpecifier);
            if (data == null)
            {
                return;
            }
            var targetData = target?.DataContext;

            var itemsReorderCommandParameters = new ItemsReorderCommandParameters(data, targetData);
            // The command comes from the ListBox that holds the drop target, so the dragged data
            // goes to that list's command.
            GetMoveCommand(parent)?.Execute(itemsReorderCommandParameters);
            _countMouseMovements = 0;
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            if (!(sender is FrameworkElement container))
            {
                return;
            }
            var currentPoint = args.GetPosition(container);
            var cursorVerticalOffset = currentPoint.Y;
            double scrollOffset = 0;

            var scrollViewer = container.FindChild<ScrollViewer>();
            if (scrollViewer != null)
            {
                if (cursorVerticalOffset < ScrollingTolerancePixels)
                {
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - ScrollingOffsetPixels);
                }
                else if (cursorVerticalOffset > container.ActualHeight - ScrollingTolerancePixels)
                {
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + ScrollingOffsetPixels);
                }

                // How far the list has scrolled since the drag began.
                scrollOffset = scrollViewer.VerticalOffset - _dragStartVerticalOffset;
            }

            if (_dragAdorner != null)
            {
                // Example: a start Y of 100, a cursor Y of 150 and 40 pixels scrolled since the
                // start give an OffsetTop of 90.
                _dragAdorner.OffsetTop = cursorVerticalOffset - _dragStartPoint.Y + scrollOffset;
            }
        }
    }
}
