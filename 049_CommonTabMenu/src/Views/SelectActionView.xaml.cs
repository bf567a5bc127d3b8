/*
 * Code-behind for the share-action popup. After building the XAML, it gives each view instance its
 * own new SelectActionViewModel as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Common.MVVM.Extensions;
using Common.TabMenu.ViewModels;

namespace Common.TabMenu.Views
{
/// <summary>
/// Interaction logic for SelectActionView.xaml
/// </summary>
public partial class SelectActionView : EffectPopupControl
{
  public SelectActionView()
  {
    InitializeComponent();

    LoadDataContext();
  }

  private void LoadDataContext()
  {
    var viewModel = new SelectActionViewModel();

    DataContext = viewModel;
  }
}
}
