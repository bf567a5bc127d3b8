using System.Windows.Controls;
using System.Windows.Input;
using Common.UserControls.Controls.History.ViewModel;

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

        /// <summary>
        /// A click on a step (the list has selected it on the press) takes the document to it.
        /// </summary>
        private void OnHistoryListBoxMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as HistoryStepsViewModel)?.HistoryStepCommand.Execute();
        }
    }
}
