using System.Windows.Controls;

namespace Common.TabMenu.Views
{
/// <summary>
/// Interaction logic for SmugMugShareDialogAuthView.xaml
/// </summary>
public partial class SmugMugShareDialogAuthView : UserControl
{
  /// <summary>
  /// The constructor.
  /// </summary>
  /// <param name="dataContext">A data context instance.</param>
  public SmugMugShareDialogAuthView(object dataContext)
  {
    // The data context is set after the XAML is loaded, so the bindings resolve against the given
    // instance.
    this.InitializeComponent();

    DataContext = dataContext;
  }
}
}
