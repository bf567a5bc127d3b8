using System.Windows;
using System.Windows.Controls;

namespace Common.UserControls.Controls.RatingControl
{
    /// <summary>
    /// One star of the rating control: a button that knows its rating and whether it is lit.
    /// </summary>
    public class RatingControlItem : Button
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected), typeof(bool), typeof(RatingControlItem), new PropertyMetadata(false));

        public RatingControlItem(int ratingValue)
        {
            RatingValue = ratingValue;
        }

        public int RatingValue { get; }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
