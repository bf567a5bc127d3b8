/*
 * Recolors the step-name text of history list entries whenever the selection changes. Among the
 * entries that have a container and a StepNameText TextBlock, those before the selected index get
 * the unapplied brush, and the selected entry and every entry after it get the applied brush. Both
 * brushes are static, so every instance of the behavior shares them.
 */
using Common.MVVM.Helper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Sydalin.TopToolbar.Behaviors
{
    public class HistoryListBoxActiveItemsBehavior : Behavior<ListBox>
    {
        private static readonly SolidColorBrush _unAppliedStepTextColor =
            (SolidColorBrush)new BrushConverter().ConvertFrom("#a1a1a1");

        private static readonly SolidColorBrush _appliedStepTextColor =
            (SolidColorBrush)new BrushConverter().ConvertFrom("#ffffff");

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
        }

        private static void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RecolorItems(sender);
        }

        private static void RecolorItems(object sender)
        {
            ListBox listBox = sender as ListBox;
            // With no selection, nothing is recolored and the entries keep their previous brushes.
            if (listBox == null || listBox.SelectedItem == null)
            {
                return;
            }

            // The brush starts as unapplied and switches once i reaches SelectedIndex, never
            // switching back. With five items and index 2 selected, items 0 and 1 are unapplied
            // and items 2, 3 and 4 are applied.
            SolidColorBrush selectorColor = _unAppliedStepTextColor;

            for (int i = 0; i < listBox.Items.Count; i++)
            {
                if (i == listBox.SelectedIndex)
                {
                    selectorColor = _appliedStepTextColor;
                }
                // Items without a generated container, such as virtualized ones off screen, are
                // skipped and keep their old color until a later selection change.
                if (!(listBox.ItemContainerGenerator.ContainerFromIndex(i) is ListBoxItem item))
                {
                    continue;
                }
                TextBlock txtBlock = UIHelper.FindChild(item, "StepNameText") as TextBlock;

                // Foreground is reassigned only when it is not already the same brush object,
                // because DependencyObject equality compares references.
                if (txtBlock != null && !(txtBlock.Foreground.Equals(selectorColor)))
                {
                    txtBlock.Foreground = selectorColor;
                }
            }
        }
    }
}
