/*
 * Connects a layers model to the layer panel. It mirrors the model's layers as an ordered list of
 * view-model entries and builds the panel's context menus for merging, blending, image mapping and
 * mask actions. It keeps each menu's checked, selectable and label state in step with the current
 * layer. Init subscribes to the model's events and to an image-mapping event, then builds the
 * blend list, the two menus and the layer list, in that order. Menu commands call into the model,
 * and the model's events then drive the refresh helpers. The mask show/hide toggle is one shared
 * menu entry, steered by a single flag.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.Plugin;
using Sydalin.Core.Containers;
using Sydalin.Layers.Models;
using Sydalin.Layers.VIewModels;
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Sydalin.Layers.ViewModels
{
    public partial class LayersViewModel : LayersViewModelBase
    {
        /// <summary>
        /// Supplies CurrentImageDocument to every LayerViewModel this class creates.
        /// </summary>
        private readonly SydalinContainer _container;

        private DelegateCommand _resetAllFiltersCommand;
        private DelegateCommand _deleteAllFiltersCommand;
        private DelegateCommand _addMergeAllLayerCommand;
        private DelegateCommand _addMergeVisibleLayerCommand;
        private DelegateCommand _showMaskCommand;
        private DelegateCommand _hideMaskCommand;
        private DelegateCommand<object> _setImageMappingCommand;

        /// <summary>
        /// Taken from the command mediator in Init; the show and hide handlers run their mask
        /// actions through it.
        /// </summary>
        private MaskCommandManager _maskCommands;

        /// <summary>
        /// Read on each access, so it gives the command for the opposite of the current state: Show
        /// while the mask is hidden, Hide once it is shown.
        /// </summary>
        private DelegateCommand _showHideMaskCommand => _isMaskShowed ? HideMaskCommand : ShowMaskCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _clearMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _pasteMaskCommand;
        private DelegateCommand<object> _changeSelectCommand;
        private DelegateCommand<object> _previewBlendCommandExecute;
        private DelegateCommand<object> _blendMouseLeaveCommand;
        private ICommonMenuItem _imageMappingMenuItemSelected;
        private ICommonMenuItem _imageMappingMenuItem;
        private ICommonMenuItem _showHideMaskMenuItem;
        /// <summary>
        /// Starts false, so the shared mask entry first reads Show Mask and carries
        /// ShowMaskCommand.
        /// </summary>
        private bool _isMaskShowed = false;
        private List<ICommonMenuItem> _blendModeItems;
        private List<ICommonMenuItem> _imageMappingMenuItems;
        private ICommonMenuItem _mergeAllLayersMenuItem;
        private ICommonMenuItem _mergeAllVisibleMenuItem;
        /// <summary>
        /// Worked out from the same flag as the command above, so the label and the action always
        /// name the same operation.
        /// </summary>
        private string _showHideMaskCommandName => _isMaskShowed ? TranslatorExtension.Translate("Hide Mask") : TranslatorExtension.Translate("Show Mask"); 

        /// <summary>
        /// Each command is created on first access, and ??= keeps that one instance, so the menu
        /// items that capture it and any RaiseCanExecuteChanged calls refer to the same object.
        /// </summary>
        public DelegateCommand<object> PreviewBlendCommand => _previewBlendCommandExecute
            ??= new DelegateCommand<object>(PreviewBlendCommandExecute, PreviewBlendCommandCanExecute);

        /// <summary>
        /// The parameter is cast with 'as', so anything that is not a LayerViewModel reaches
        /// SelectLayer as null.
        /// </summary>
        public DelegateCommand<object> ChangeSelectCommand => _changeSelectCommand
            ??= new DelegateCommand<object>(param => ChangeSelectCommandExecute(param as LayerViewModel));

        public DelegateCommand<object> BlendMouseLeaveCommand => _blendMouseLeaveCommand
            ??= new DelegateCommand<object>(BlendMouseLeaveExecute);

        public DelegateCommand ResetAllFiltersCommand => _resetAllFiltersCommand
            ??= new DelegateCommand(ResetAllFiltersCommandExecute);

        public DelegateCommand DeleteAllFiltersCommand => _deleteAllFiltersCommand
            ??= new DelegateCommand(DeleteAllFiltersCommandExecute);

        /// <summary>
        /// Whether the command can run comes from the model. UpdateMenuItemType also asks the model
        /// the same question, to choose between a selectable and a non-selectable entry.
        /// </summary>
        public DelegateCommand AddMergeAllLayerCommand => _addMergeAllLayerCommand ??=
              new DelegateCommand(AddMergeAllLayerExecute, GetCanAddMergeAllLayerExecute);

        public DelegateCommand AddMergeVisibleLayerCommand => _addMergeVisibleLayerCommand ??=
              new DelegateCommand(AddMergeVisibleLayerExecute, GetCanAddMergeVisibleLayerExecute);

        public DelegateCommand<object> SetImageMappingCommand => _setImageMappingCommand ??=
              new DelegateCommand<object>(SetImageMappingCommandExecute, SetImageMappingCommandCanExecute);

        /// <summary>
        /// The base constructor runs first, then Init wires the events and builds the menus.
        /// </summary>
        public LayersViewModel(SydalinContainer container, LayersModel layersModel)
            : base(container, layersModel)
        {
            _container = container;
            Init();
        }

        private void Init()
        {
            // Must be set before either mask show/hide handler runs, because both call through it.
            _maskCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().MaskCommands;

            // ThreadOption.UIThread makes the Prism aggregator deliver the handler on the UI
            // thread. Passing false keeps only a weak reference to this subscriber.
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageMappingModeChanged>().Subscribe(OnImageMappingModeChanged, ThreadOption.UIThread, false);

            _layersModel.LayerAdded += OnLayerAdded;
            _layersModel.CurrentLayerChanged += OnCurrentLayerChanged;
            _layersModel.LayersUpdated += OnLayersUpdated;
            _layersModel.LayerBlendModeChanged += OnBlendModeChanged;
            _layersModel.CurrentLayoutChanged += OnCurrentLayoutChanged;
            _layersModel.BrushModeChanged += OnBrushModeChanged;
            // The blend list has to exist before InitPopupMenuLayerSettings, because the Blend
            // submenu copies BlendModeList. UpdateLayers runs last, so the menus are built while
            // CurrentLayer may still be null.
            InitBlendModeList();
            InitPopupMenuLayer();
            InitPopupMenuLayerSettings();
            UpdateLayers();
        }

        private void InitPopupMenuLayer()
        {
            PopupMenuLayer = new ObservableCollection<ICommonMenuItem>();
            // The field keeps the exact object added to the menu, so UpdateMenuItemType can later
            // find it by identity and swap it out.
            _mergeAllLayersMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Merge All Layers"), AddMergeAllLayerCommand);
            PopupMenuLayer.Add(_mergeAllLayersMenuItem);
            _mergeAllVisibleMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Merge All Visible Layers"), AddMergeVisibleLayerCommand);
            PopupMenuLayer.Add(_mergeAllVisibleMenuItem);
        }

        private void InitPopupMenuLayerSettings()
        {

            InitImageMappingMenuItems();

            PopupMenuLayerSettings = new ObservableCollection<ICommonMenuItem>();
            // The name and command are read from _isMaskShowed now. The same object is placed at
            // the end of the Mask submenu, and the show/hide handlers update it in place.
            _showHideMaskMenuItem = new MenuSelectableItem(name: _showHideMaskCommandName, command: _showHideMaskCommand);
            PopupMenuLayerSettings.Add(_showHideLayerMenuItem);
            PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Delete Layer"), RemoveLayerCommand));
            PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Rename Layer…"), RenameLayerCommand));
            PopupMenuLayerSettings.Add(new MenuSelectableItem(TranslatorExtension.Translate("Duplicate Layer"), AddCopyLayerCommand));
            PopupMenuLayerSettings.Add(new MenuSeparator());
            // The Blend parent has no command of its own. Leaving the submenu runs
            // BlendMouseLeaveCommand to undo any hover preview. Children is a snapshot list, but
            // it holds the same item objects, so their check marks still show.
            PopupMenuLayerSettings.Add(new MenuSelectableItem(itemData: null, name: TranslatorExtension.Translate("Blend"), command: null, onMouseEnterCommand: null, onMouseLeaveCommand: BlendMouseLeaveCommand)
            {
                Children = BlendModeList.ToList()
            });
            PopupMenuLayerSettings.Add(new MenuSeparator());
            // Built by InitImageMappingMenuItems above. UpdateMenuItemType later swaps it for a
            // rebuilt entry at the same position.
            PopupMenuLayerSettings.Add(_imageMappingMenuItem);
            PopupMenuLayerSettings.Add(new MenuSeparator());
            PopupMenuLayerSettings.Add(new MenuSelectableItem(name: TranslatorExtension.Translate("Mask"), command: null)
            {
                Children = new List<ICommonMenuItem>
                {
                    new MenuSelectableItem(name: TranslatorExtension.Translate("Fill"), command: FillMaskCommand),
                    new MenuSelectableItem(name: TranslatorExtension.Translate("Invert"), command: InvertMaskCommand),
                    new MenuSelectableItem(name: TranslatorExtension.Translate("Clear"), command: ClearMaskCommand),
                    new MenuSeparator(),
                    new MenuSelectableItem(name: TranslatorExtension.Translate("Copy"), command: CopyMaskCommand),
                    new MenuSelectableItem(name: TranslatorExtension.Translate("Paste"), command: PasteMaskCommand),
                    new MenuSeparator(),
                    _showHideMaskMenuItem
                }
            });
        }

        /// <summary>
        /// Each child stores its ImageMappingModes value in ItemData. SetImageMappingCommandExecute
        /// and UpdateSelectionImageMapping read that value back.
        /// </summary>
        private void InitImageMappingMenuItems()
        {
            _imageMappingMenuItems = new List<ICommonMenuItem>
            {
                new MenuSelectableItem
                (
                    ImageMappingModes.Fill,
                    TranslatorExtension.Translate("Fill"),
                    SetImageMappingCommand
                ),
                new MenuSelectableItem
                (
                    ImageMappingModes.ScaleToFit,
                    TranslatorExtension.Translate("Scale to fit"),
                    SetImageMappingCommand
                ),
                new MenuSelectableItem
                (
                    ImageMappingModes.Fit,
                    TranslatorExtension.Translate("Fit"),
                    SetImageMappingCommand
                )
            };

            // The parent's type follows the current layer: only an image layer gets a selectable
            // Image Mapping entry. With no current layer, the non-selectable type is used.
            if (CurrentLayer?.LayerType == LayerTypeEnum.Image)
            {
                _imageMappingMenuItem = new MenuSelectableItem
                (
                    null,
                    TranslatorExtension.Translate("Image Mapping"),
                    null
                );
            }
            else
            {
                _imageMappingMenuItem = new MenuNotSelectableItem
                (
                    null,
                    TranslatorExtension.Translate("Image Mapping"),
                    null
                );
            }

            // One child list is shared by every Image Mapping parent built later, so the check
            // state survives when the parent is replaced.
            _imageMappingMenuItem.Children = _imageMappingMenuItems;

            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Clears the old check, then checks the child whose mode equals the current layer's
        /// mapping. For example, if the layer's mapping is Fit, the third child is checked. With no
        /// current layer, the lifted comparison is against null, so nothing matches and nothing is
        /// checked.
        /// </summary>
        private void UpdateSelectionImageMapping()
        {
            if (_imageMappingMenuItemSelected != null)
            {
                _imageMappingMenuItemSelected.IsChecked = false;
            }
            _imageMappingMenuItemSelected = _imageMappingMenuItems.FirstOrDefault(x =>
            {
                if (x.ItemData != null)
                {
                    return (ImageMappingModes)x.ItemData == CurrentLayer?.ImageMapping;
                }
                return false;
            });
            if (_imageMappingMenuItemSelected != null)
            {
                _imageMappingMenuItemSelected.IsChecked = true;
            }
        }
        
        /// <summary>
        /// Rebuilds the Image Mapping entry and both merge entries, so their selectable type
        /// follows the current layer's type and the model's merge answers. Called when the current
        /// layer changes and when a layer's enabled state changes.
        /// </summary>
        private void UpdateMenuItemType()
        {
            // The entries shown now are kept, so that the rebuilt ones can take their places in
            // the menus.
            var imageMappingMenuItem = _imageMappingMenuItem;
            var mergeAllVisibleMenuItem = _mergeAllVisibleMenuItem;
            var mergeAllLayersMenuItem = _mergeAllLayersMenuItem;

            // Блок переключателей самих дейтсвий, которые связаны с определённым типом слоя
            if (CurrentLayer?.LayerType == LayerTypeEnum.Image)
            {
                _imageMappingMenuItem = new MenuSelectableItem
                (
                    null,
                    TranslatorExtension.Translate("Image Mapping"),
                    null
                );
            }
            else
            {
                _imageMappingMenuItem = new MenuNotSelectableItem
                (
                    null,
                    TranslatorExtension.Translate("Image Mapping"),
                    null
                );
            }

            // For example, if the model says visible layers cannot be merged, the entry becomes a
            // non-selectable item with no command.
            if (GetCanAddMergeVisibleLayerExecute())
            {
                _mergeAllVisibleMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Merge All Visible Layers"), AddMergeVisibleLayerCommand);
            }
            else
            {
                _mergeAllVisibleMenuItem = new MenuNotSelectableItem(TranslatorExtension.Translate("Merge All Visible Layers"), null);
            }

            if (GetCanAddMergeAllLayerExecute())
            {
                _mergeAllLayersMenuItem = new MenuSelectableItem(TranslatorExtension.Translate("Merge All Layers"), AddMergeAllLayerCommand);
            }
            else
            {
                // В противном случае отображаем пункты меню как некликабельные
                _mergeAllLayersMenuItem = new MenuNotSelectableItem(TranslatorExtension.Translate("Merge All Layers"), null);
            }

            // Reattaches the shared children, so the rebuilt parent shows the same mode items and
            // check mark.
            _imageMappingMenuItem.Children = _imageMappingMenuItems;
            // Replacement is by identity, using the objects saved at the top. If an old entry is
            // no longer in its menu, nothing is swapped, but the field still points to the new
            // entry.
            ReplaceMenuItem(PopupMenuLayerSettings, imageMappingMenuItem, _imageMappingMenuItem);
            ReplaceMenuItem(PopupMenuLayer, mergeAllVisibleMenuItem, _mergeAllVisibleMenuItem);
            ReplaceMenuItem(PopupMenuLayer, mergeAllLayersMenuItem, _mergeAllLayersMenuItem);
        }

        /// <summary>
        /// A null menu gives -1 through ?. and ??, so the call does nothing. An item that is not
        /// found also gives -1.
        /// </summary>
        private static void ReplaceMenuItem(ObservableCollection<ICommonMenuItem> menu, ICommonMenuItem oldItem, ICommonMenuItem newItem)
        {
            var index = menu?.IndexOf(oldItem) ?? -1;
            if (index >= 0)
            {
                menu[index] = newItem;
            }
        }

        /// <summary>
        /// Returns without calling the model when there is no current layer or the mode is already
        /// set. Otherwise it asks the model to apply the mode, then refreshes the check marks.
        /// </summary>
        private void SetImageMapping(ImageMappingModes imageMapping)
        {
            if (CurrentLayer == null || CurrentLayer.ImageMapping == imageMapping)
            {
                return;
            }

            _layersModel.SetImageMappingMode(CurrentLayer.ID, imageMapping);

            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// With no current layer it returns early and leaves the previous check mark as it is.
        /// </summary>
        private void UpdateSelectionBlendMode()
        {
            if (CurrentLayer == null)
            {
                return;
            }

            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = false;
            }

            // Separators have null ItemData and are skipped. The item whose mode equals the
            // current layer's blend mode becomes the checked one.
            BlendModeSelectedMenuItem = BlendModeList.FirstOrDefault(x => x.ItemData != null && ((MiplBlendMode)x.ItemData) == CurrentLayer.BlendMode);

            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = true;
            }
        }

        /// <summary>
        /// Fourteen modes in five groups, split by separators. Every selectable entry carries its
        /// MiplBlendMode in ItemData, which the change, preview, mouse-leave and selection code all
        /// read. Each label is the enum name passed through the translator.
        /// </summary>
        private void InitBlendModeList()
        {
            _blendModeItems = new List<ICommonMenuItem>
                {
                   new MenuSelectableItem(MiplBlendMode.Normal,     TranslatorExtension.Translate(MiplBlendMode.Normal.ToString()),     command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.Darken,     TranslatorExtension.Translate(MiplBlendMode.Darken.ToString()),     command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.Multiply,   TranslatorExtension.Translate(MiplBlendMode.Multiply.ToString()),   command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.ColorBurn, TranslatorExtension.Translate(MiplBlendMode.ColorBurn.ToString()), command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),


                   new MenuSeparator{},
                   new MenuSelectableItem(MiplBlendMode.Lighten, TranslatorExtension.Translate(MiplBlendMode.Lighten.ToString()),   command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.Screen, TranslatorExtension.Translate(MiplBlendMode.Screen.ToString()),     command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),

                   new MenuSeparator{},
                   new MenuSelectableItem(MiplBlendMode.Overlay, TranslatorExtension.Translate(MiplBlendMode.Overlay.ToString()),   command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.SoftLight, TranslatorExtension.Translate(MiplBlendMode.SoftLight.ToString()), command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.HardLight, TranslatorExtension.Translate(MiplBlendMode.HardLight.ToString()), command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),

                   new MenuSeparator{},
                   new MenuSelectableItem(MiplBlendMode.Difference, TranslatorExtension.Translate(MiplBlendMode.Difference.ToString()), command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.Subtract, TranslatorExtension.Translate(MiplBlendMode.Subtract.ToString()),    command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),

                   new MenuSeparator{},
                   new MenuSelectableItem(MiplBlendMode.Hue, TranslatorExtension.Translate(MiplBlendMode.Hue.ToString()),           command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.Color, TranslatorExtension.Translate(MiplBlendMode.Color.ToString()),       command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
                   new MenuSelectableItem(MiplBlendMode.Luminosity, TranslatorExtension.Translate(MiplBlendMode.Luminosity.ToString()), command: BlendModeChangedCommand, onMouseEnterCommand: PreviewBlendCommand),
               };

            // The observable collection is filled from the list, and the Blend submenu later
            // copies from it.
            BlendModeList = new ObservableCollection<ICommonMenuItem>(_blendModeItems);
        }

        /// <summary>
        /// Current-layer changes affect whether a layer can be removed and whether
        /// IsCurrentLayerOriginal holds, so the command and that binding are both refreshed.
        /// </summary>
        private void RaiseCanExecute()
        {
            RemoveLayerCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(IsCurrentLayerOriginal));
        }

        /// <summary>
        /// CurrentLayer is reassigned only when the ID differs, so reselecting the same layer keeps
        /// its view model. If no entry has that ID, CurrentLayer becomes null. The refresh steps
        /// below run on every call.
        /// </summary>
        private void OnCurrentLayerChanged(ILayer currentLayer)
        {
            if (CurrentLayer == null || CurrentLayer.ID != currentLayer.ID)
            {
                CurrentLayer = _layers.FirstOrDefault(x => x.ID == currentLayer.ID);
                UpdateCurrentLayerElements();
            }

            RaiseCanExecute();
            // The menu entries are rebuilt before the selection updates that follow.
            UpdateMenuItemType();
            UpdateSelectionImageMapping();
            UpdateShowHideLayerCommandName();
            UpdateSelectionBlendMode();
        }

        /// <summary>
        /// After the base handler applies the change, the merge and image-mapping entries are
        /// rebuilt from the model's current answers.
        /// </summary>
        protected override void OnLayerEnabledChanged(uint layerID, LayerEnabledEnum layerEnabled)
        {
            base.OnLayerEnabledChanged(layerID, layerEnabled);
            UpdateMenuItemType();
        }

        /// <summary>
        /// The mode is written straight onto the current view model, so no model call is made, then
        /// the Image Mapping checks are refreshed.
        /// </summary>
        private void OnImageMappingModeChanged(ImageMappingModes mode)
        {
            if (CurrentLayer != null)
            {
                CurrentLayer.ImageMapping = mode;
                UpdateSelectionImageMapping();
            }
        }

        private void OnLayersUpdated()
        {
            UpdateLayers();
        }

        /// <summary>
        /// An unknown layer ID is ignored. The layer's mode is always stored, but the selected mode
        /// and check mark change only when the layer is the current one.
        /// </summary>
        private void OnBlendModeChanged(uint layerID, MiplBlendMode blendMode)
        {
            var layer = _layers.FirstOrDefault(x => x.ID == layerID);

            if (layer == null)
            {
                return;
            }

            layer.BlendMode = blendMode;

            if (CurrentLayer == null)
            {
                return;
            }

            if (CurrentLayer.ID == layer.ID)
            {
                // Finds the menu item for the current layer's mode and takes the mode back from
                // its ItemData.
                BlendModeSelected = (MiplBlendMode)BlendModeList.FirstOrDefault(x => x.ItemData != null && (MiplBlendMode)x.ItemData == CurrentLayer.BlendMode).ItemData;
                UpdateSelectionBlendMode();
            }
        }

        /// <summary>
        /// Stores the new layout, then re-checks brush mode for it.
        /// </summary>
        private void OnCurrentLayoutChanged(ILayout currentLayout)
        {
            CurrentLayout = currentLayout;
            CheckBrushMode();
        }

        private void OnBrushModeChanged()
        {
            CheckBrushMode();
        }

        private void ResetAllFiltersCommandExecute()
        {
            _layersModel.ResetAllFilters();
        }

        private void DeleteAllFiltersCommandExecute()
        {
            _layersModel.DeleteAllFilters();
        }

        private void AddMergeAllLayerExecute()
        {
            _layersModel.MergeAllLayers();
        }

        private bool GetCanAddMergeAllLayerExecute()
        {
            return _layersModel.CanMergeAllLayers();
        }

        private void AddMergeVisibleLayerExecute()
        {
            _layersModel.MergeVisibleLayers();
        }

        private bool GetCanAddMergeVisibleLayerExecute()
        {
            return _layersModel.CanMergeVisibleLayers();
        }

        /// <summary>
        /// Ignores any parameter that is not a menu item. It also ignores a menu item whose
        /// ItemData is not a defined ImageMappingModes value.
        /// </summary>
        private void SetImageMappingCommandExecute(object mode)
        {
            if (!(mode is ICommonMenuItem item))
            {
                return;
            }

            if (Enum.IsDefined(typeof(ImageMappingModes), item.ItemData) == false)
            {
                return;
            }

            SetImageMapping((ImageMappingModes)item.ItemData);
        }

        /// <summary>
        /// Image-mapping commands are enabled only when there is a current layer and it is an image
        /// layer.
        /// </summary>
        private bool SetImageMappingCommandCanExecute(object arg)
        {
            if (CurrentLayer == null)
            {
                return false;
            }

            return CurrentLayer.LayerType == LayerTypeEnum.Image;
        }

        /// <summary>
        /// Restores the preview to the checked blend entry. If no entry is checked, it falls back
        /// to the Normal entry. If BlendModeList is null, item is null and the preview call does
        /// nothing.
        /// </summary>
        private void BlendMouseLeaveExecute(object sender)
        {
            var item = BlendModeList?.FirstOrDefault(x => x.IsChecked)
                ?? BlendModeList?.FirstOrDefault(x => x.ItemData is MiplBlendMode blendMode && blendMode == MiplBlendMode.Normal);

            PreviewBlendCommandExecute(item);
        }

        /// <summary>
        /// Only previews on the current layer through the model; the change is not committed
        /// through BlendModeChangedCommand. Items without a MiplBlendMode in ItemData are ignored.
        /// </summary>
        private void PreviewBlendCommandExecute(object item)
        {
            if (CurrentLayer == null)
            {
                return;
            }

            if (item is ICommonMenuItem newItem && newItem.ItemData is MiplBlendMode blendMode)
            {
                _layersModel.PreviewBlendMode(CurrentLayer.ID, blendMode);
            }
        }

        /// <summary>
        /// Reads the backing field directly. Preview is disabled while there is no current layer or
        /// while it is locked.
        /// </summary>
        private bool PreviewBlendCommandCanExecute(object sender)
        {
            return _currentLayer != null && !_currentLayer.IsLocked;
        }

        /// <summary>
        /// Rebuilds the whole list in reverse of the model's order: each entry is inserted at index
        /// 0. For example, model layers [A, B, C] become [C, B, A], so the first model layer ends
        /// up last. The previous selection is restored by ID; if that ID is gone, SelectLayer
        /// receives null.
        /// </summary>
        private void UpdateLayers()
        {
            var currentSelectedLayerID = CurrentLayer?.ID;
            var layers = new ObservableCollection<LayerViewModelBase>();
            var layersModelGetLayers = _layersModel.GetLayers();
            if (layersModelGetLayers.Any())
            {
                // Only the first model layer is built with the extra true argument. In plugin mode
                // its name is replaced by the original image name.
                var firstLayerModel = new LayerViewModel(layersModelGetLayers.FirstOrDefault(), _container.CurrentImageDocument, true);

                if (PluginManager.Instance.IsPluginMode)
                {
                    firstLayerModel.Name = PluginManager.Instance.OriginalImageName;
                }

                layers.Insert(0, firstLayerModel);
            }

            // Skip(1) yields nothing for zero or one layer, so the first layer is never added
            // twice.
            foreach (var layer in layersModelGetLayers.Skip(1))
            {
                layers.Insert(0, new LayerViewModel(layer, _container.CurrentImageDocument));
            }

            Layers = layers;
            if (currentSelectedLayerID != null)
            {
                SelectLayer(layers.FirstOrDefault(x => x.ID == currentSelectedLayerID));
            }

            RaisePropertyChanged(nameof(IsCanAddNewLayer));
        }

        private void ChangeSelectCommandExecute(LayerViewModelBase layer)
        {
            SelectLayer(layer);
        }

        /// <summary>
        /// Sets BlendModeSelected from the menu item for the current layer's mode. IsShowBlendMode
        /// is false when the current layer is the last list entry, which UpdateLayers fills from
        /// the first model layer.
        /// </summary>
        protected override void UpdateCurrentLayerElements()
        {
            if (CurrentLayer != null)
            {
                var blendModeSelected = BlendModeList.FirstOrDefault(x => x.ItemData != null && (MiplBlendMode)x.ItemData == CurrentLayer.BlendMode);
                BlendModeSelected = (MiplBlendMode)blendModeSelected.ItemData;

                IsShowBlendMode = _layers[_layers.Count - 1] != CurrentLayer;
            }
        }

        /// <summary>
        /// A null layer is ignored. The new entry is inserted at the index of the layer it follows,
        /// which places it above that layer in the reversed list. For example, with [C, B, A] and
        /// afterLayerID B, the list becomes [C, New, B, A]. An unknown ID puts the new entry at the
        /// top.
        /// </summary>
        private void OnLayerAdded(ILayer layer, uint afterLayerID)
        {
            if (layer == null)
            {
                return;
            }

            var layerModel = new LayerViewModel(layer, _container.CurrentImageDocument);

            var afterLayerViewModel = _layers.FirstOrDefault(x => x.ID == afterLayerID);
            if (afterLayerViewModel == null)
            {
                _layers.Insert(0, layerModel);
            }
            else
            {
                var index = _layers.IndexOf(afterLayerViewModel);
                _layers.Insert(index, layerModel);
            }

            // The new layer becomes current, and the model is told so that the model and this view
            // model agree on the selection.
            if (CurrentLayer == null || CurrentLayer.ID != layerModel.ID)
            {
                CurrentLayer = layerModel;
                _layersModel.SetCurrentLayer(CurrentLayer.ID);
                UpdateCurrentLayerElements();
            }

            RemoveLayerCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(IsCanAddNewLayer));
        }

        /// <summary>
        /// The flag is set before the name and command are read, because both are computed from it.
        /// The shared entry then reads Show Mask and runs ShowMaskCommand on the next click.
        /// </summary>
        private void HideMaskCommandExecute()
        {
            _maskCommands.HideMask.Execute();
            _isMaskShowed = false;
            _showHideMaskMenuItem.Name = _showHideMaskCommandName;
            _showHideMaskMenuItem.Command = _showHideMaskCommand;
        }

        /// <summary>
        /// Mirror of the hide handler: after the mask is shown, the shared entry switches to Hide
        /// Mask and HideMaskCommand.
        /// </summary>
        private void ShowMaskCommandExecute()
        {
            _maskCommands.ShowMask.Execute();
            _isMaskShowed = true;
            _showHideMaskMenuItem.Name = _showHideMaskCommandName;
            _showHideMaskMenuItem.Command = _showHideMaskCommand;
        }
    }
}
