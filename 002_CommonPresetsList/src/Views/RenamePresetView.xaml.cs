/*
 * Dialog window for renaming a preset; ShowView makes the application main window its owner and
 * returns the ShowDialog result.
 */
#region using

using System.Windows;

#endregion


namespace Common.PresetsList.Views
{
    public partial class RenamePresetView
    {
        #region Constructors

        public RenamePresetView()
        {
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
