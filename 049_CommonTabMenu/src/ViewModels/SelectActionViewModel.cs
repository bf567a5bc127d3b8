/*
 * Backs the share-action popup. Each of the five commands runs the matching SelectActionModel
 * action and then closes the popup through the same model. The model is created once during
 * construction, and every command is created lazily on first access and cached, so bindings reuse
 * one instance.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Common.TabMenu.Models;
using Common.TabMenu.Views;
using Prism.Commands;

namespace Common.TabMenu.ViewModels
{
/// <summary>
/// Implements application's logic for the share action selection popup.
/// </summary>
public class SelectActionViewModel : ObservableItem
{
  #region Constructors

  public SelectActionViewModel()
  {
    // Init must run here, because every command handler calls _model.
    Init();
  }

  #endregion Constructors

  #region .Commdands

  private DelegateCommand _shareFacebookCommand;
  /// <summary>
  /// Share rendered image to Facebook.
  /// </summary>
  public DelegateCommand ShareFacebookCommand
  {
    get
    {
      if (_shareFacebookCommand == null)
      {
        _shareFacebookCommand = new DelegateCommand(ShareFacebookCommandExecute);
      }

      return _shareFacebookCommand;
    }
  }

  private DelegateCommand _shareTwitterCommand;
  public DelegateCommand ShareTwitterCommand
  {
    get
    {
      if (_shareTwitterCommand == null)
      {
        _shareTwitterCommand = new DelegateCommand(ShareTwitterCommandExecute);
      }
      return _shareTwitterCommand;
    }
  }

  private DelegateCommand _shareSmugMugCommand;
  public DelegateCommand ShareSmugMugCommand
  {
    get
    {
      // Same lazy pattern as the other commands, written with the null-coalescing operator.
      return _shareSmugMugCommand ?? (_shareSmugMugCommand = new DelegateCommand(ShareSmugMugCommandExecute));
    }
  }

  private DelegateCommand _shareEmailCommand;
  public DelegateCommand ShareEmailCommand
  {
    get
    {
      return _shareEmailCommand ?? (_shareEmailCommand = new DelegateCommand(ShareEmailCommandExecute));
    }
  }

  private DelegateCommand _exportCommand;
  public DelegateCommand ExportCommand
  {
    get
    {
      if (_exportCommand == null)
      {
        _exportCommand = new DelegateCommand(ExportCommandExecute);
      }
      return _exportCommand;
    }
  }




  #endregion .Commands

  #region Private methods

  /// <summary>
  /// Initialize models and variables.
  /// </summary>
  private void Init()
  {
    _model = new SelectActionModel();
  }

  private void ShareFacebookCommandExecute()
  {
    // The share action runs before the popup is closed, so the popup is still open while
    // ShareFacebook runs.
    _model.ShareFacebook();
    _model.ClosePopup();
  }

  private void ShareTwitterCommandExecute()
  {
    _model.ShareTwitter();
    _model.ClosePopup();
  }

  private void ShareSmugMugCommandExecute()
  {
    _model.ShareSmugMug();
    _model.ClosePopup();
  }

  private void ShareEmailCommandExecute()
  {
    _model.ShareEmail();
    _model.ClosePopup();
  }

  private void ExportCommandExecute()
  {
    _model.Export();
    _model.ClosePopup();
  }

  #endregion

  #region Fields

  #region .Models

  /// <summary>
  /// Assigned only in Init; all command handlers depend on it.
  /// </summary>
  SelectActionModel _model;

  #endregion

  #endregion Fields

}
}
