#region using

using System.Windows.Controls;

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

        #endregion
    }
}
