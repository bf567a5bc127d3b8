/*
 * Loads the XAML and then sets a new ProgressIndicatorViewModel as DataContext. Each instance
 * therefore gets its own model and its own aggregator subscriptions.
 */
using Common.ProgressIndicator.ViewModels;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Views
{
    public partial class AuroraProgressIndicatorView : UserControl
    {
        public AuroraProgressIndicatorView()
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
