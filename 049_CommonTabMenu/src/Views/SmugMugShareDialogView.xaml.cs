/*
 * The SmugMug share window, bound to the given data context and owned by the main window when one
 * exists.
 */
using System.Windows;

namespace Common.TabMenu.Views
{
public partial class SmugMugShareDialogView : Window
{
  public SmugMugShareDialogView(object dataContext)
  {
    InitializeComponent();

    DataContext = dataContext;
    Owner = Application.Current?.MainWindow;
  }
}
}
