using System.Windows.Controls;

namespace Common.UserControls.Controls.History.View
{
    public partial class HistoryStepsView : UserControl
    {
        /// <summary>
        /// Content comes entirely from XAML.
        /// </summary>
        public HistoryStepsView()
        {
            InitializeComponent();
        }
    }
}
