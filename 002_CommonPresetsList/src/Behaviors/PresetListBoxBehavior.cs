/*
 * Scrolls a horizontal preset ListBox with the mouse wheel and keeps the selected preset, plus the
 * one after it, in view. Both handlers share one ScrollViewer from the list's visual tree, and
 * they are hooked in OnAttached and unhooked in OnDetaching.
 */
#region Using

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

using Common.MVVM.Helper;

#endregion Using

namespace Common.PresetsList.Behaviors
{
    /// <summary>
    /// Поведение для прокрутки горизонтального списка listbox колесиком мыши
    /// Плавная прокрутка до
    /// </summary>
    public class PresetListBoxBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// Looked up on first use and reused afterwards, so the visual tree is searched only until
        /// a ScrollViewer is found.
        /// </summary>
        private ScrollViewer _associateScroll;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseWheel += PreviewOnMouseWheel;
            AssociatedObject.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= PreviewOnMouseWheel;
            AssociatedObject.SelectionChanged -= OnSelectionChanged;

            base.OnDetaching();
        }

        /// <summary>
        /// Searches with FindChild only while nothing is cached; a null result is not cached, so
        /// the next call searches again.
        /// </summary>
        private ScrollViewer GetAssociateScroll(ListBox list)
        {
            _associateScroll = _associateScroll ?? list.FindChild<ScrollViewer>();
            return _associateScroll;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var list = sender as ListBox;

            // Queued on the dispatcher so it runs after the selection change is processed, when
            // layout can be refreshed and item containers exist.
            list.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                list.UpdateLayout();
                if (list.SelectedItem != null)
                {
                    var scroll = GetAssociateScroll(list);
                    // прокрутка до выбранного элемента
                    var index = list.SelectedIndex;
                    // The last index is excluded because index + 1 would be out of range. For 5
                    // items and index 2, item 2 and then item 3 are brought into view, so the next
                    // preset shows too.
                    if (index >= 0 && index < list.Items.Count - 1)
                    {
                        list.UpdateLayout();
                        list.ScrollIntoView(list.SelectedItem);
                        list.UpdateLayout();
                        list.ScrollIntoView(list.Items[index + 1]);
                    }
                    
                    // For the last item, for example index 4 of 5, the view jumps to the right
                    // edge instead.
                    if (index == list.Items.Count - 1)
                    {
                        scroll?.ScrollToRightEnd();
                    }
                }
            })
            );
        }

        /// <summary>
        /// Горизонтальная прокрутка списка колесиком
        /// </summary>
        private void PreviewOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!(sender is ListBox list))
            {
                return;
            }

            var scroll = GetAssociateScroll(list);

            // Wheel Delta is positive when rolled forward, so one notch of +120 moves the offset
            // 120 left and -120 moves it right.
            scroll
                ?.ScrollToHorizontalOffset(_associateScroll.ContentHorizontalOffset - e.Delta); // прокрута
        } // PreviewOnMouseWheel (object, object) method
    } // PresetListBoxBehavior class
} // namespace Common.PresetsList.Behaviors
