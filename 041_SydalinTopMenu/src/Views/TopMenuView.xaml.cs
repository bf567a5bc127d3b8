namespace Sydalin.TopMenu.Views;

/// <summary>
/// Interaction logic for TopMenuView.xaml
/// </summary>
public partial class TopMenuView
{
    public TopMenuView()
    {
        // Loads the XAML menu; the named menu items stay null until this runs.
        InitializeComponent();
    }
}
