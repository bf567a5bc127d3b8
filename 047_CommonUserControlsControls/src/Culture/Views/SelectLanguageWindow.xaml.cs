/*
 * Builds the window's components, then sets its data context to a new view model that receives the
 * window's Close method as a callback.
 */
using System.Windows;

namespace Common.UserControls.Controls.Culture.Views
{
    internal partial class SelectLanguageWindow : Window
    {
        public SelectLanguageWindow()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            DataContext = new ViewModels.SelectLanguageWindowViewModel(Close);
        }
    }
}
