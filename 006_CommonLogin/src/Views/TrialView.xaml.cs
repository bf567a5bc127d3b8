/*
 * Hosts the trial screen. After InitializeComponent loads the markup, it builds a LoginViewModel
 * from the success callback and review flag and sets it as the DataContext.
 */
using System;
using System.Windows.Controls;
using Common.Login.ViewModels;

namespace Common.Login.Views
{
    public partial class TrialView : UserControl
    {
        public TrialView(Action onChecSuccess, bool isReview = false)
        {
            InitializeComponent();

            LoadDataContext(onChecSuccess, isReview);
        }

        private void LoadDataContext(Action onCheckSuccess, bool isReview = false)
        {
            LoginViewModel viewModel = new LoginViewModel(onCheckSuccess, isReview);
            DataContext = viewModel;
        }
    }
}
