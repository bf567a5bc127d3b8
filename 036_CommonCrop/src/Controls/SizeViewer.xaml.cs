/*
 * Code-behind for a user control that exposes a width and a height as int dependency properties
 * for its markup to bind to; InitializeComponent loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Crop.Controls
{
    /// <summary>
    /// Interaction logic for SizeViewer.xaml
    /// </summary>
    public partial class SizeViewer : UserControl
    {
        /// <summary>
        /// Both sizes default to 1 and have no coercion or validation, so zero or negative values
        /// are stored as given.
        /// </summary>
        public static readonly DependencyProperty ViewWidthProperty = DependencyProperty.Register("ViewWidth", typeof(int), typeof(SizeViewer), new UIPropertyMetadata(1));
        public int ViewWidth
        {
            get { return (int)GetValue(ViewWidthProperty); }
            set { SetValue(ViewWidthProperty, value); }
        }
        public static readonly DependencyProperty ViewHeightProperty = DependencyProperty.Register("ViewHeight", typeof(int), typeof(SizeViewer), new UIPropertyMetadata(1));
        public int ViewHeight
        {
            get { return (int)GetValue(ViewHeightProperty); }
            set { SetValue(ViewHeightProperty, value); }
        }

        public SizeViewer()
        {
            InitializeComponent();
        }
    }
}
