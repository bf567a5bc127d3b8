#region using

using System.Windows.Controls;

#endregion


namespace Common.PresetsList.Views
{
    public partial class GroupPresetView
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="T:Common.PresetsList.Views.GroupPresetView" /> class.
        /// </summary>
        public GroupPresetView()
        {
            // Loads the XAML layout; this view takes its data context from its parent.
            InitializeComponent();
        }

        #endregion
    }
}
