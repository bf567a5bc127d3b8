/*
 * Dialog window for confirming a look deletion; the look constructor sets the view model before
 * InitializeComponent, and ShowView makes the main window its owner and returns the modal result.
 */
#region using

using System.Windows;
using Common.PresetsList.ViewModels;

#endregion


namespace Common.PresetsList.Views
{
    public partial class DeleteLookView
    {
        #region Constructors

        public DeleteLookView()
        {
            InitializeComponent();
        }

        public DeleteLookView(PresetItemViewModel look)
        {
            DataContext = new DeleteLookViewModel(look);
            InitializeComponent();
        }

        #endregion


        #region Public methods

        public bool? ShowView()
        {
            Owner = Application.Current.MainWindow;
            return ShowDialog();
        }

        #endregion
    }
}
