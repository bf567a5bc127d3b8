namespace Sydalin.RightPanel.Views
{
    /// <summary>
    /// The catalog's develop panel; its filters' views are stacked one under another.
    /// </summary>
    public partial class RightPanelView
    {
        public RightPanelView(object dataContext)
        {
            DataContext = dataContext;
            InitializeComponent();
        }
    }
}
