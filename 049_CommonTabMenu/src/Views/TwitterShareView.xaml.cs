using System.Windows.Controls;

namespace Common.TabMenu.Views
{
/// <summary>
/// Interaction logic for TwitterShareView.xaml
/// </summary>
public partial class TwitterShareView : UserControl
{
  /// <summary>
  /// Builds the view from its XAML only; no data context is set here.
  /// </summary>
  public TwitterShareView()
  {
    InitializeComponent();
  }
}
}
