/*
 * Presents one preset in the presets list and passes the user's actions on it to the parent list
 * view model. It shows the model's name, favorite flag and preview bitmap, and keeps its own
 * amount percentage, which it pushes to the model only when an amount command runs or
 * AmountChanged is called. The preview is refreshed whenever the model raises ImageSourceChanged.
 * User presets also get a context menu whose entries run the update, delete, rename,
 * show-in-folder and export commands.
 */
using Common.Core.Containers;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Views;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace Common.PresetsList.ViewModels;

/// <summary>
/// One entry of the presets list, bound to a single IPresetItemModel for its whole life.
/// </summary>
public class PresetItemViewModel : ObservableItem
{
  #region Privat Members

  /// <summary>
  /// List view model that owns this item; favorite, export, delete, rename, update and amount
  /// actions are carried out through it.
  /// </summary>
  private readonly PresetsListViewModel _parent;
  private BitmapSource _pictureSource;
  private ObservableCollection<ICommonMenuItem> _popupMenuLayerSettings;
  /// <summary>
  /// Amount as a percentage, starting at 100.
  /// </summary>
  private int _amount = 100;
  private DelegateCommand _amountChangedCommand;
  private DelegateCommand _previewAmountChangedCommand;
  private DelegateCommand _updateWithCurrentSettingsCommand;
  private DelegateCommand _deleteCommand;
  private DelegateCommand _renameCommand;
  private DelegateCommand _showInFolderCommand;
  private DelegateCommand _exportCommand;

  #endregion Privat Members

  #region Constructors

  public PresetItemViewModel(PresetsListViewModel parent, IPresetItemModel model, BitmapSource previewBitmapSource)
  {
    Model = model.OrThrowIfNull(nameof(model));
    _parent = parent;
    PictureSource = previewBitmapSource;
    // The handler sets PictureSource, so a new preview from the model also raises the property
    // change for the view.
    Model.ImageSourceChanged += OnImageSourceChanged;
    // Must run after Model is assigned, because the menu is built only when Model.IsUserPreset is
    // true.
    InitPresetMenuModel();
  }

  #endregion Constructors

  #region Public Properties

  public bool IsUserPreset
  {
    get
    {
      return Model.IsUserPreset;
    }
  }

  public IPresetItemModel Model { get; }

  public BitmapSource PictureSource
  {
    get
    {
      return _pictureSource;
    }
    set
    {
      // Reference comparison: assigning the same bitmap instance again raises no notification.
      if (_pictureSource != value)
      {
        _pictureSource = value;
        RaisePropertyChanged(nameof(PictureSource));
      }
    }
  }

  public ObservableCollection<ICommonMenuItem> PopupMenuLayerSettings
  {
    get
    {
      return _popupMenuLayerSettings;
    }
    set
    {
      _popupMenuLayerSettings = value;
      RaisePropertyChanged(nameof(PopupMenuLayerSettings));
    }
  }

  public string Name
  {
    get
    {
      return Model.DTO.Name;
    }
    set
    {
      // Name has no backing field, so the DTO holds the value; the notification is raised even
      // when the name is unchanged.
      Model.DTO.Name = value;
      RaisePropertyChanged(nameof(Name));
    }
  }

  public int Amount
  {
    get
    {
      return _amount;
    }
    set
    {
      // Setting the amount only stores and announces it; the model is not updated here.
      if (value == _amount)
      {
        return;
      }

      _amount = value;
      RaisePropertyChanged(nameof(Amount));
    }
  }

  public bool IsFavorite
  {
    get
    {
      return Model.DTO.IsFavorite;
    }
    set
    {
      Model.DTO.IsFavorite = value;
      // The DTO is updated first, so the parent works with the new flag; when unfavoriting inside
      // the favorites group, the parent also removes this item from the list.
      _parent.UpdateFavorite(Model.DTO, value);
      RaisePropertyChanged(nameof(IsFavorite));
    }
  }

  #endregion Public Properties

  #region Commands

  public DelegateCommand AmountChangedCommand
  {
    get
    {
      // Each command is created on first access and the same instance is returned afterwards, so
      // menu items and bindings share it.
      return _amountChangedCommand ??= new DelegateCommand(AmountChangedCommandExecute);
    }
  }

  public DelegateCommand PreviewAmountChangedCommand
  {
    get
    {
      return _previewAmountChangedCommand ??= new DelegateCommand(PreviewAmountChangedCommandExecute);
    }
  }

  public DelegateCommand UpdateWithCurrentSettingsCommand
  {
    get
    {
      return _updateWithCurrentSettingsCommand ??= new DelegateCommand(UpdateWithCurrentSettingsCommandExecute);
    }
  }

  public DelegateCommand DeleteCommand
  {
    get
    {
      return _deleteCommand ??= new DelegateCommand(DeleteCommandExecute);
    }
  }

  public DelegateCommand RenameCommand
  {
    get
    {
      return _renameCommand ??= new DelegateCommand(RenameCommandExecute);
    }
  }

  public DelegateCommand ShowInfolderCommand
  {
    get
    {
      return _showInFolderCommand ??= new DelegateCommand(ShowInfolderCommandExecute);
    }
  }

  public DelegateCommand ExportCommand
  {
    get
    {
      return _exportCommand ??= new DelegateCommand(ExportCommandExecute);
    }
  }

  #endregion Commands

  #region Private methods

  private void ExportCommandExecute()
  {
    // The default extension comes from application settings and the filter from the model;
    // AddExtension appends the extension when the user types a bare name.
    var saveFileDialog = new System.Windows.Forms.SaveFileDialog
    {
      Title = TranslatorExtension.Translate("Export look"),
      DefaultExt = AppStorages.AppSettings.GetPresetExtension(false),
      Filter = Model.GetPresetDialogFilter(),
      AddExtension = true
    };

    var dialogResult = saveFileDialog.ShowDialog();
    // Cancelling or closing the dialog copies nothing.
    if (dialogResult != System.Windows.Forms.DialogResult.OK)
    {
      return;
    }

    // The parent copies the preset file and offers an administrator restart if the copy fails.
    _parent.CopyCustomPreset(Model.DTO, saveFileDialog.FileName);
  }

  /// <summary>
  /// Pushes a new amount to the model only when it differs; unlike the commands, it does not notify
  /// the parent.
  /// </summary>
  public void AmountChanged(int amount)
  {
    if (Amount == amount)
    {
      return;
    }

    Amount = amount;
    Model.SetAmount(Amount);
  }

  #endregion Private methods

  #region Commands methods

  private void InitPresetMenuModel()
  {
    // Built-in presets get no menu, so PopupMenuLayerSettings stays null for them.
    if (!Model.IsUserPreset)
    {
      return;
    }

    // Assigned through the field, so no change notification is raised during construction.
    _popupMenuLayerSettings = new ObservableCollection<ICommonMenuItem>();
    PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Update with Current Settings"), UpdateWithCurrentSettingsCommand));
    PopupMenuLayerSettings.Add(new MenuSeparator());
    PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Delete"), DeleteCommand));
    PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Rename"), RenameCommand));
    PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Show in Folder"), ShowInfolderCommand));
    PopupMenuLayerSettings.Add(new MenuSeparator());
    PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Export"), ExportCommand));
  }

  private void AmountChangedCommandExecute()
  {
    try
    {
      // The commit path stores the amount on the model and then lets the parent apply it; a
      // cancelled operation is swallowed, so the user sees no error.
      Model.SetAmount(Amount);
      _parent.UpdatePresetAmount(Model);
    }
    catch (OperationCanceledException)
    {
      // do nothing
    }
  }

  /// <summary>
  /// The preview path uses the same first step but the parent's preview update and does not catch
  /// cancellation.
  /// </summary>
  private void PreviewAmountChangedCommandExecute()
  {
    Model.SetAmount(Amount);
    _parent.PreviewUpdateAmount(Model);
  }

  private void UpdateWithCurrentSettingsCommandExecute()
  {
    _parent.UpdatePreset(this);
  }

  private void OnImageSourceChanged(BitmapSource bitmap)
  {
    PictureSource = bitmap;
  }

  private void DeleteCommandExecute()
  {
    var view = new DeleteLookView(this);
    var result = view.ShowView();
    // Only an explicit true from the confirmation view deletes; false or null (window closed)
    // keeps the preset.
    if (result is true)
    {
      _parent.DeletePreset(this);
    }
  }

  private void RenameCommandExecute()
  {
    _parent.RenamePreset(this);
  }

  private void ShowInfolderCommandExecute()
  {
    Model.ShowInfolder();
  }

  #endregion Commands methods
}
