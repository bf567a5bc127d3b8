using System.Windows;
using System.Windows.Controls;

namespace Common.TabMenu.Views
{
/// <summary>
/// Interaction logic for ShareDialog.xaml
/// </summary>
public partial class ShareDialog : Window
{
  /// <summary>
  /// Builds the window from its XAML; no data context is set here.
  /// </summary>
  public ShareDialog()
  {
    InitializeComponent();
  }
}
}
