/*
 * The files page of the SmugMug share dialog, bound to the data context it is given.
 */
using System.Windows.Controls;

namespace Common.TabMenu.Views
{
public partial class SmugMugShareDialogFilesView : UserControl
{
  public SmugMugShareDialogFilesView(object dataContext)
  {
    this.InitializeComponent();

    DataContext = dataContext;
  }
}
}
