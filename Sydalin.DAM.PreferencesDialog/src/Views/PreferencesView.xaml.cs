using System.Windows;

namespace Sydalin.DAM.PreferencesDialog.Views
{
    /// <summary>
    /// The catalog's Preferences dialog; its opener gives it its view model.
    /// </summary>
    public partial class PreferencesView : Window
    {
        public PreferencesView()
        {
            InitializeComponent();
        }
    }
}
