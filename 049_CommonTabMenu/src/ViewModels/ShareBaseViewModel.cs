using Common.MVVM;
using System.Windows.Media;

namespace Common.TabMenu.ViewModels
{
/// <summary>
/// The base class for the dialogs that uses social media service to upload
/// a current image.
/// </summary>
public abstract class ShareBaseViewModel : ObservableItem
{
  #region Public properties

  private string _title;
  /// <summary>
  /// A title for the dialog that must be replace the current one.
  /// </summary>
  public string Title
  {
    get
    {
      return _title;
    }
    set
    {
      // Raises the change only when the value differs, so setting the same title again fires no
      // notification.
      if (_title != value)
      {
        _title = value;
        RaisePropertyChanged(nameof(Title));
      }
    }
  }

  private ImageSource _iconFile;
  /// <summary>
  /// An icon that represents a social network service.
  /// </summary>
  public ImageSource IconFile
  {
    get
    {
      return _iconFile;
    }
    set
    {
      // Raises the change only when the value differs.
      if (_iconFile != value)
      {
        _iconFile = value;
        RaisePropertyChanged(nameof(IconFile));
      }
    }
  }

  #endregion Public properties
}
}
