#region using

using System.Windows.Controls;
using System.Windows.Input;
using Common.PresetsList.ViewModels;

#endregion


namespace Common.PresetsList.Views.Sydalin
{
    public partial class SydalinGroupPresetView
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="T:Common.PresetsList.Views.Sydalin.SydalinGroupPresetView" /> class.
        /// </summary>
        public SydalinGroupPresetView()
        {
            // Loads the XAML layout; this view takes its data context from its parent.
            InitializeComponent();
        }

        /// <summary>
        /// A click on a group (the list has selected it on the press) shows its looks.
        /// </summary>
        private void OnGroupsMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as GroupPresetsViewModel)?.GroupChangeCommand.Execute();
        }

        #endregion
    }
}
