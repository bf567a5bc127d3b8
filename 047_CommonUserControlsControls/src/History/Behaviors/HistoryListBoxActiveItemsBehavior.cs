/*
 * Recolors the step-name text of a ListBox's items whenever its selection changes. Items before
 * the selected index get the unapplied brush, and the selected item and every item after it get
 * the applied brush. The behavior hooks SelectionChanged when attached and unhooks it when
 * detaching, so recoloring happens only while it is attached.
 */
using Common.MVVM.Helper;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Common.UserControls.Controls.History.Behaviors
{
    public class HistoryListBoxActiveItemsBehavior : Behavior<ListBox>
    {
        private static readonly SolidColorBrush _unAppliedStepTextColor = (SolidColorBrush)new BrushConverter().ConvertFrom(@"#a1a1a1");
        private static readonly SolidColorBrush _appliedStepTextColor =(SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffffff");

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
            var _listBox = sender as ListBox;

            // With nothing selected, the items keep whatever colors they already have.
            if (_listBox == null || _listBox.SelectedItem == null)
            {
                return;
            }

            var _newBrush = _unAppliedStepTextColor;
            
            for (int _i = 0; _i < _listBox.Items.Count; _i++)
            {
                // Once the loop reaches the selected index, the brush switches and stays switched.
                // With 5 items and index 2 selected, items 0 and 1 get the unapplied brush and
                // items 2 to 4 get the applied one.
                if (_i == _listBox.SelectedIndex)
                {
                    _newBrush = _appliedStepTextColor;
                }

                // Items with no generated container, or with no TextBlock named StepNameText, are
                // skipped.
                if (_listBox.ItemContainerGenerator.ContainerFromIndex(_i) is ListBoxItem _container 
                    && UIHelper.FindChild(_container, "StepNameText") is TextBlock _itemTextBlock)
                {
                    if (!Equals(_itemTextBlock.Foreground, _newBrush))
                    {
                        _itemTextBlock.Foreground = _newBrush;
                    }
                }
            }
        }
    }
}
