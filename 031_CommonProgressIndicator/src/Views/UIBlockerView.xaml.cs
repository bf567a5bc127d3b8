/*
 * Loads the XAML and then sets a new UIBlockerViewModel as DataContext, so each overlay instance
 * tracks block and unblock events on its own.
 */
using Common.ProgressIndicator.ViewModels;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Views
{   
    public partial class UIBlockerView : UserControl
    {
        public UIBlockerView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            UIBlockerViewModel dataContext = new UIBlockerViewModel();
            this.DataContext = dataContext;
        }
    }
}
