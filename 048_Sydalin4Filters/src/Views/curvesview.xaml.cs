/*
 * Code-behind for the curves view; it only loads its XAML.
 */
namespace Sydalin4.Filters.Views
{
    public partial class CurvesView
    {
        public CurvesView()
        {
            this.InitializeComponent();
        }
    }
}
