/*
 * Keeps the list of preset items for the selected preset group, the selection, the group selector
 * and the overlay and create-new-preset commands. Init wires shared preset commands from the
 * mediator and the model's document, layer, history, amount and preview events to this instance.
 * Most changes rebuild the items from IPresetsListModel, try to select the preset that matches the
 * current layer, and refresh previews. PresetItemViewModel instances call back through the
 * internal methods for rename, favorite, export, delete, update and amount changes. When rename or
 * copy fails, the user is offered a restart with administrator rights.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Enums;
using Common.Core.Helpers.OperationsHelper;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Views;
using Common.Settings;
using Sydalin.CreateNewUserPresetDialog.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Unity;

namespace Common.PresetsList.ViewModels;

public class PresetsListViewModel : ObservableItem
{
  #region Private Members

  /// <summary>
  /// Group ids compared against model and group selector ids: the fixed and favorites groups are
  /// kept as-is when rebuilding from the current layer, while other groups are replaced by the
  /// document's group.
  /// </summary>
  private const int FixedPresetGroupId = 1;
  private const int CreatedPresetGroupId = 2;
  private const int FavoritesPresetGroupId = 3;

  private readonly IPresetsListModel _presetsListModel;
  private CreateNewUserPresetViewModel _newPresetViewModel;
  private IPresetsService _presetsService;
  private DelegateCommand _overlayPresetCommand;
  private DelegateCommand _createNewPresetCommand;
  private ObservableCollection<ICommonMenuItem> _popupMenuLooksSettings;
  private GroupPresetsViewModel _groupPresetsViewModel;
  /// <summary>
  /// -1 means nothing is selected; the overlay command can run only at 0 or above.
  /// </summary>
  private int _selectedIndex;
  private PresetItemViewModel _selectedItem;
  private string _emptyListName;

  #endregion Private Members

  #region Constructors

  [InjectionConstructor]
  public PresetsListViewModel(IPresetsService presetsService, IPresetsListModel presetsListModel)
  {
    _presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
    _presetsListModel = presetsListModel.OrThrowIfNull(nameof(presetsListModel));
    // Init needs both model fields set, since it subscribes to model events and reads the selected
    // group.
    Init();
  }
  #endregion Constructors
  

  #region Properties

  /// <summary>
  /// Created once in Init and then cleared and refilled in place, so the view keeps binding to the
  /// same collection.
  /// </summary>
  public ObservableCollection<PresetItemViewModel> PresetItems { get; set; }

  public ObservableCollection<ICommonMenuItem> PopupMenuLooksSettings
  {
    get
    {
      return _popupMenuLooksSettings;
    }
    set
    {
      _popupMenuLooksSettings = value;
      RaisePropertyChanged(nameof(PopupMenuLooksSettings));
    }
  }

  public string EmptyListName
  {
    get
    {
      return _emptyListName;
    }
    set
    {
      if (_emptyListName != value)
      {
        _emptyListName = value;
        RaisePropertyChanged(nameof(EmptyListName));
      }
    }
  }

  public GroupPresetsViewModel GroupPresetsViewModel
  {
    get
    {
      return _groupPresetsViewModel;
    }
    set
    {
      if (_groupPresetsViewModel != value)
      {
        _groupPresetsViewModel = value;
        RaisePropertyChanged(nameof(GroupPresetsViewModel));
      }
    }
  }

  public int SelectedIndex
  {
    get
    {
      return _selectedIndex;
    }
    set
    {
      if (_selectedIndex != value)
      {
        _selectedIndex = value;
        RaisePropertyChanged(nameof(SelectedIndex));
        // The setter does not change SelectedItem; it only re-evaluates the overlay command's
        // availability.
        OnSelectedPresetChanged();
      }
    }
  }

  public PresetItemViewModel SelectedItem
  {
    get
    {
      return _selectedItem;
    }
    set
    {
      if (_selectedItem != value)
      {
        _selectedItem = value;
        // The model is told about the selection before the change notification; the call is async
        // void and is not awaited, and a cleared selection passes a null DTO.
        SelectPreset(_presetsListModel, _selectedItem?.Model.DTO);
        RaisePropertyChanged(nameof(SelectedItem));
      }
    }
  }

  #endregion Properties

  #region Commands Members

  public DelegateCommand OverlayPresetCommand
  {
    get
    {
      return _overlayPresetCommand ??= new DelegateCommand(OverlayPresetCommandExecute, OverlayPresetCommandCanExecute);
    }
  }

  public DelegateCommand ShowCreateNewPresetWindowCommand
  {
    get
    {
      return _createNewPresetCommand ??= new DelegateCommand(CreateNewPresetCommandExecute, CreateNewPresetCommandCanExecute);
    }
  }

  #endregion Commands Members

  #region Internal Methods

  internal void RenamePreset(PresetItemViewModel itemViewModel)
  {
    // The rename view model comes from the container and starts with the current name.
    var renameViewModel = IOContainer.Instance.Resolve<RenamePresetViewModel>();
    renameViewModel.Name = itemViewModel.Name;
    var window = new RenamePresetView() { DataContext = renameViewModel };
    var result = window.ShowView();
    if (result is not true)
    {
      return;
    }

    // Illegal characters are replaced before the model renames the preset; the item shows the new
    // name only if the model reports success.
    var newName = NamingHelper.ReplaceIllegalChartersInPresetName(renameViewModel.Name);
    var renamed = _presetsListModel.RenamePreset(itemViewModel.Model, newName);
    if (renamed)
    {
      itemViewModel.Name = newName;
    }
    else
    {
      AskAdminPermission(_presetsListModel);
    }
  }

  internal void UpdateFavorite(IFiltersGroupDTO preset, bool value)
  {
    _presetsListModel.UpdateFavorite(preset, value);

    // Unfavoriting while the favorites group is shown removes the matching item, found by Uuid; in
    // other groups the item stays.
    if (value == false && _presetsListModel.GetSelectedPresetGroup() == FavoritesPresetGroupId)
    {
      var itemViewModel = PresetItems.FirstOrDefault(i => i.Model.DTO.Uuid.Equals(preset.Uuid));
      if (itemViewModel != null)
      {
        PresetItems.Remove(itemViewModel);
      }
    }
  }

  internal void CopyCustomPreset(IFiltersGroupDTO preset, string newPlacePath)
  {
    var result = _presetsListModel.CopyCustomPreset(preset, newPlacePath);
    if (result is false)
    {
      AskAdminPermission(_presetsListModel);
    }
  }

  internal void DeletePreset(PresetItemViewModel itemModel)
  {
    _presetsListModel.DeleteCustomPreset(itemModel.Model.DTO);
    OnDeletePreset(this, itemModel);
  }

  internal void UpdatePreset(PresetItemViewModel itemViewModel)
  {
    // Updating means deleting the stored preset and its list item, then letting the model recreate
    // it under the same name from the current settings; if the model returns null, the item stays
    // removed.
    _presetsListModel.DeleteCustomPreset(itemViewModel.Model.DTO);
    OnDeletePreset(this, itemViewModel);
    var itemModel = _presetsListModel.UpdatePreset(itemViewModel.Model.DTO.Name);
    if (itemModel != null)
    {
      // The new item is inserted at the position the model reports, with the model's current
      // preview image.
      PresetItems.Insert(itemModel.Position, new PresetItemViewModel(this, itemModel, _presetsListModel.PreviewImage));
    }
  }

  internal void PreviewUpdateAmount(IPresetItemModel itemModel)
  {
    _presetsListModel.PreviewUpdateAmount(itemModel);
  }

  internal void UpdatePresetAmount(IPresetItemModel itemModel)
  {
    _presetsListModel.UpdatePresetAmount(itemModel);
  }

  #endregion Internal Methods

  #region Private Methods

  private void Init()
  {
    // One create-preset dialog view model is reused by every create command.
    _newPresetViewModel = new CreateNewUserPresetViewModel();

    PresetItems = new ObservableCollection<PresetItemViewModel>();

    var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
    PresetsCommandManager presetsCommands = mediator.PresetsCommands;
    // Points the shared mediator's preset commands at this instance's methods.
    presetsCommands.SetPreset.ActionExecute = SelectPresetByIndex;
    presetsCommands.SelectNext.ActionExecute = SelectNext;
    presetsCommands.SelectPrevious.ActionExecute = SelectPrevious;
    presetsCommands.CreatePreset.ActionExecute = CreatePreset;
    // The Filters menu's and the layers panel's "Create New Look" open this list's dialog.
    EventContainer.EventInstance.EventAggregator.GetEvent<FiltersCommandEvents.CreateNewPreset>()
      .Subscribe(OnCreateNewPreset, Prism.Events.ThreadOption.UIThread, false);

    // Model events that drive list rebuilds, selection and preview refreshes.
    _presetsListModel.DocumentLoaded += OnDocumentLoaded;
    _presetsListModel.DocumentUnloaded += OnDocumentUnloaded;
    _presetsListModel.CurrentLayerCanged += OnCurrentLayerChanged;
    _presetsListModel.FiltersAmountChanged += OnFiltersAmountChanged;
    _presetsListModel.FiltersInLayerCanged += OnFiltersInLayerChanged;
    _presetsListModel.GroupPresetChanged += OnGroupPresetChanged;
    _presetsListModel.RequestPreviewUpdate += OnRequestPreviewUpdate;
    _presetsListModel.RequestPreviewForceUpdate += OnRequestPreviewForceUpdate;
    _presetsListModel.RequestPreviewForceUpdateWithoutUI += OnRequestPreviewForceUpdateWithoutUI;
    _presetsListModel.HistoryStepChanged += OnHistoryStepChanged;
    _presetsListModel.PreviewUpdateWithoutRequestPreset += OnPreviewUpdateWithoutRequestPreset;

    // The group selector reports group switches and pack deletions back through these callbacks.
    _groupPresetsViewModel = new GroupPresetsViewModel(_presetsListModel)
    {
      SelectedGroupChanged = SelectedGroupChanged,
      DeleteGroup = DeletePresetsPack
    };

    string OverlayMenuName = ApplicationHelper.Instance.IsAurora ? TranslatorExtension.Translate("+ Overlay Aurora HDR Look") : TranslatorExtension.Translate("+ Overlay Sydalin Look");
    // The looks menu has a single overlay entry, whose label depends on
    // ApplicationHelper.Instance.IsAurora.
    PopupMenuLooksSettings = new ObservableCollection<ICommonMenuItem>() { new MenuSelectableItem(OverlayMenuName, OverlayPresetCommand) };

    // The first fill uses the group the model reports as selected, and starts with nothing
    // selected.
    int groupId = _presetsListModel.GetSelectedPresetGroup();
    var models = _presetsListModel.CreateOrUpdateGroupPreset(groupId);
    UpdatePresetItems(this, _presetsListModel, models, groupId);
    SelectedIndex = -1;
  }

  private void OnHistoryStepChanged(bool canUpdate)
  {
    // A history step rebuilds and reselects only when the model reports that an update is allowed.
    if (canUpdate)
    {
      UpdatePresetsFromCurrentLayer(this, _presetsListModel, SelectedItem);
      TrySelectPresetForLayer();
      ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
    }
  }

  private void OnRequestPreviewForceUpdateWithoutUI()
  {
    // Refreshes previews for the current items without rebuilding the list, unlike
    // OnRequestPreviewForceUpdate.
    _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
  }

  private void OnRequestPreviewUpdate()
  {
    _presetsListModel.UpdatePreviewPresets(GetModels(PresetItems));
  }

  private void OnPreviewUpdateWithoutRequestPreset(System.Windows.Media.Imaging.BitmapSource image)
  {
    _presetsListModel.UpdatePreviewWithoutRequestPreset(image, GetModels(PresetItems));
  }

  private void OnRequestPreviewForceUpdate()
  {
    UpdatePresetsFromCurrentLayer(this, _presetsListModel, SelectedItem);
    _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
  }

  private void CreatePreset((string, bool) param)
  {
    // Both tuple values are passed to the model unchanged, together with the current item models.
    var presetModel = _presetsListModel.CreatePreset(param.Item1, param.Item2, GetModels(PresetItems));
    if (presetModel != null)
    {
      var itemViewModel = new PresetItemViewModel(this, presetModel, _presetsListModel.PreviewImage);
      // A position outside 0..Count-1 appends; for example, with 5 items, positions 5 and -1 both
      // add at the end. The new item is then selected.
      if (presetModel.Position >= 0 && presetModel.Position < PresetItems.Count)
      {
        PresetItems.Insert(presetModel.Position, itemViewModel);
      }
      else
      {
        PresetItems.Add(itemViewModel);
      }

      SelectedIndex = PresetItems.IndexOf(itemViewModel);
    }
  }

  private void OnFiltersInLayerChanged(ILayer layer)
  {
    TrySelectPresetForLayer();
  }

  private void OnFiltersAmountChanged(FiltersAmountChangedParameters parameters)
  {
    // An amount change is ignored when nothing is selected.
    if (parameters != null && SelectedItem != null)
    {
      // The filters report the amount as a fraction and the item keeps a percentage: 0.75 becomes
      // 75, rounded as the item rounds it (0.57 becomes 57).
      SelectedItem.Amount = (int)Math.Round(parameters.Amount * 100);
    }
  }

  private void OnCurrentLayerChanged(ILayer layer)
  {
    UpdatePresetsFromCurrentLayer(this, _presetsListModel, SelectedItem);
    TrySelectPresetForLayer();
    _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
    ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
  }

  private void OnDocumentLoaded(IImageDocument document)
  {
    // A null document or a document without image storage is ignored.
    if (document?.ImageStorage == null)
    {
      return;
    }

    // Order: rebuild the items, select the preset for the layer, refresh previews, then in plugin
    // mode let the model select the active preset; the create command is re-evaluated last because
    // it depends on the document.
    UpdatePresetsFromCurrentLayer(this, _presetsListModel, SelectedItem);
    TrySelectPresetForLayer();
    _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
    if (_presetsListModel.TryGetPresetIfPluginMode(out var activePresetItem))
    {
      SelectPreset(_presetsListModel, activePresetItem);
    }

    ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
  }

  private void OnDocumentUnloaded(IImageDocument document)
  {
    // Clears the selection and re-evaluates the create command, whose CanExecute reads the model's
    // document.
    SelectedIndex = -1;
    ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
    _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
  }

  private void TrySelectPresetForLayer()
  {
    // The model picks the item matching the current layer; when one is found, it becomes selected
    // and takes the layer's amount, otherwise the selection is cleared.
    var itemViewModel = _presetsListModel.GetPresetForCurrentLayer(PresetItems);
    if (itemViewModel != null)
    {
      SelectedIndex = PresetItems.IndexOf(itemViewModel);
      SelectedItem.Amount = _presetsListModel.GetPresetAmountForLayer();
    }
    else
    {
      SelectedIndex = -1;
    }
  }

  private static IEnumerable<IPresetItemModel> GetModels(IEnumerable<PresetItemViewModel> viewModels)
  {
    // A lazy projection, so the model enumerates the current items whenever it reads it.
    return viewModels.Select(i => i.Model);
  }

  /// <summary>
  /// async void: callers continue at the first await and cannot observe completion.
  /// </summary>
  private static async void SelectPreset(IPresetsListModel model, IFiltersGroupDTO presetItem)
  {
    await model.PresetSelectedAsync(presetItem);
  }

  #endregion Private Methods

  #region Commands methods

  private void SelectPrevious()
  {
    // Clamped at 0, so with no selection (-1), Previous selects the first item.
    SelectedIndex = Math.Max(SelectedIndex - 1, 0);
  }

  private void SelectNext()
  {
    // From -1 this selects index 0; at the last item the index stays put; on an empty list Min(0,
    // -1) gives -1.
    SelectedIndex = Math.Min(SelectedIndex + 1, PresetItems.Count - 1);
  }

  private void SelectPresetByIndex(int index)
  {
    // Out-of-range indices are ignored; selecting the already selected index clears the selection.
    if (index < 0 || index > PresetItems.Count - 1)
    {
      return;
    }

    if (SelectedIndex != index)
    {
      SelectedIndex = index;
    }
    else
    {
      SelectedIndex = -1;
    }
  }

  private void OnGroupPresetChanged(PresetsGroupChangedParameters param)
  {
    if (param.GroupPresets == null)
    {
      return;
    }

    // The group selector is refreshed with the new groups every time; the rest runs only when the
    // reported group differs from the model's selected group.
    _groupPresetsViewModel.SetGroupsPreset(param.GroupPresets);

    if (param.SelectedGroupId == _presetsListModel.GetSelectedPresetGroup())
    {
      return;
    }

    // The new group is saved as the last selected one before the list is rebuilt.
    CommonSettings.Instance.SetLastSelectedGroupPresetId(param.SelectedGroupId);

    UpdatePresetsFromCurrentLayer(this, _presetsListModel, SelectedItem);
    _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));

    // Without a file path, the change came from something other than an import, so no message is
    // shown.
    if (string.IsNullOrEmpty(param.FilePath))
    {
      return;
    }

    string message;
    if (ApplicationHelper.Instance.IsAurora)
    {
      var fileName = Path.GetFileNameWithoutExtension(param.FilePath);
      message = string.Format(TranslatorExtension.Translate("'{0}' has been successfully added." + "\nYou can access these Aurora HDR looks from the Aurora HDR looks panel."), fileName);
    }
    else
    {
      // Import outcome: none added and some added give incompatibility messages; any other result
      // reports success with the file name without its extension.
      switch (param.AddPresetsResult)
      {
        case AddPresetsResultEnum.NoneOfPresetsAdded:
          message = TranslatorExtension.Translate("We’re sorry, but these Looks are not compatible with <AppName>");
          break;

        case AddPresetsResultEnum.SomeOfPresetsAdded:
          message = TranslatorExtension.Translate("We’re sorry, but some of these Looks are not compatible with <AppName>");
          break;

        default:
          var fileName = Path.GetFileNameWithoutExtension(param.FilePath);
          message = string.Format(TranslatorExtension.Translate("'{0}' has been successfully added." + "\nYou can access these Sydalin looks from the Sydalin looks panel."), fileName);
          break;
      }
    }

    var statementText = ApplicationHelper.Instance.AppInfo.AppName;
    _ = MessageBox.Show(message, statementText);
  }

  private void UpdatePresetsFromCurrentLayer(PresetsListViewModel viewModel, IPresetsListModel model, PresetItemViewModel presetItem)
  {
    // Without a selected group, the application's default group id is used.
    var idPresetGroup = viewModel.GroupPresetsViewModel.SelectedGroup?.IdGroup ?? ApplicationHelper.Instance.AppInfo.DefaultPresetGroupId;

    // For example, id 3 (favorites) or 1 (fixed) is kept, while id 2 (created) is replaced by the
    // group stored with the document.
    var presetGroupId = idPresetGroup == FavoritesPresetGroupId || idPresetGroup == FixedPresetGroupId
      ? idPresetGroup
      : model.GetSelectedPresetGroupFromDocument();

    var models = model.CreateOrUpdateGroupPreset(presetGroupId);
    UpdatePresetItems(viewModel, model, models, presetGroupId);
  }

  private static void OnDeletePreset(PresetsListViewModel listViewModel, PresetItemViewModel itemViewModel)
  {
    if (listViewModel.PresetItems is null)
    {
      return;
    }

    if (itemViewModel is null)
    {
      return;
    }

    // Selection is cleared before the removal; it happens only when both the list and the item
    // exist.
    listViewModel.SelectedIndex = -1;
    var viewModel = listViewModel.PresetItems.FirstOrDefault(item => item.Equals(itemViewModel));
    if (viewModel is null)
    {
      return;
    }

    _ = listViewModel.PresetItems.Remove(viewModel);
    // The empty-list text may now need to appear.
    UpdateListName(listViewModel);
  }

  private void SelectedGroupChanged(int idGroup)
  {
    // A user switch is saved as the last selected group before the list is rebuilt.
    CommonSettings.Instance.SetLastSelectedGroupPresetId(idGroup);
    var models = _presetsListModel.CreateOrUpdateGroupPreset(idGroup);
    UpdatePresetItems(this, _presetsListModel, models, idGroup);
  }

  private void UpdatePresetItems(PresetsListViewModel viewModel, IPresetsListModel model, IEnumerable<IPresetItemModel> itemModels, int groupID)
  {
    // A null result keeps the current items, but the group is still selected in the UI and the
    // empty-list text refreshed; each new item gets the model's current preview image.
    if (itemModels != null)
    {
      viewModel.PresetItems.Clear();
      foreach (var itemModel in itemModels)
      {
        var itemViewModel = new PresetItemViewModel(viewModel, itemModel, _presetsListModel.PreviewImage);
        viewModel.PresetItems.Add(itemViewModel);
      }
    }

    viewModel.GroupPresetsViewModel.SelectGroupInUi(groupID);
    UpdateListName(viewModel);
  }

  private static void UpdateListName(PresetsListViewModel viewModel)
  {
    // Empty-list text appears only when the list is empty and a group is selected, and only the
    // created and favorites groups have one.
    if (viewModel.PresetItems.Count > 0 || viewModel.GroupPresetsViewModel.SelectedGroup == null)
    {
      viewModel.EmptyListName = string.Empty;
      return;
    }

    switch (viewModel.GroupPresetsViewModel.SelectedGroup.IdGroup)
    {
      case CreatedPresetGroupId:
        viewModel.EmptyListName = ApplicationHelper.Instance.IsAurora ? TranslatorExtension.Translate("You have no custom user Aurora HDR looks") : TranslatorExtension.Translate("You have no custom user Sydalin Looks");
        break;

      case FavoritesPresetGroupId:
        viewModel.EmptyListName = ApplicationHelper.Instance.IsAurora ? TranslatorExtension.Translate("You have no favorite Aurora HDR looks") : TranslatorExtension.Translate("You have no favorite Sydalin Looks");
        break;

      default:
        viewModel.EmptyListName = string.Empty;
        break;
    }
  }

  private void DeletePresetsPack(GroupPreset group)
  {
    _presetsListModel.DeleteCustomPresetsGroup(group);
  }

  private void OnSelectedPresetChanged()
  {
    OverlayPresetCommand.RaiseCanExecuteChanged();
  }

  private void OverlayPresetCommandExecute()
  {
    try
    {
      _presetsListModel.OverlayPreset();
    }
    catch (OperationCanceledException)
    {
      // do nothing
    }
  }

  private bool OverlayPresetCommandCanExecute()
  {
    // The overlay needs a selected preset.
    return SelectedIndex >= 0;
  }

  private void OnCreateNewPreset()
  {
    // Checking CanExecute first means the dialog opens only when a document is loaded and its
    // current layer has a changed filter.
    if (ShowCreateNewPresetWindowCommand.CanExecute())
    {
      ShowCreateNewPresetWindowCommand.Execute();
    }
  }

  private void CreateNewPresetCommandExecute()
  {
    _newPresetViewModel.ShowWindow(_presetsListModel.ImageDocument, _presetsService);
  }

  private bool CreateNewPresetCommandCanExecute()
  {
    var document = _presetsListModel.ImageDocument;
    // Requires a loaded document whose current layer has at least one changed filter.
    return document != null && document.CurrentLayer.FiltersGroup.GetIsAnyFilterChanged();
  }

  private static void AskAdminPermission(IPresetsListModel model)
  {
    var reRun = TranslatorExtension.Translate("You need to run <AppName> as Administrator. " + "Application will restart and system may ask you Administrator password to perform this action.");
    var messageboxResult = MessageBox.Show(
       string.Format(reRun),
        string.Empty,
        MessageBoxButton.OKCancel);
    // OK asks the model to restart the app with administrator rights; Cancel does nothing.
    if (messageboxResult == MessageBoxResult.OK)
    {
      model.RestartAppWithAdminRights();
    }
  }

  #endregion Commands methods
}
