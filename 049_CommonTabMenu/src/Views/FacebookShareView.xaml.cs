using System.Windows;
using System.Windows.Controls;

namespace Common.TabMenu.Views
{
/// <summary>
/// Interaction logic for FacebookShareView.xaml
/// </summary>
public partial class FacebookShareView : UserControl
{
  /// <summary>
  /// Builds the view from its XAML only; no data context is set here, so the owner must assign one
  /// for the bindings to resolve.
  /// </summary>
  public FacebookShareView()
  {
    InitializeComponent();
  }
}
}
