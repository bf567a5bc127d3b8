/*
 * Loads the XAML and then sets a new ProgressIndicatorViewModel as DataContext. Each instance of
 * the view has its own model and its own aggregator subscriptions.
 */
using Common.ProgressIndicator.ViewModels;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Views
{
    public partial class ProgressIndicatorView : UserControl
    {
        public ProgressIndicatorView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            ProgressIndicatorViewModel dataContext = new ProgressIndicatorViewModel();
            this.DataContext = dataContext;
        }
    }
}
