/*
 * Backs a layer panel by mirroring the layers of a LayersModel as view-model items, turning user
 * actions into commands that call into that model, and applying the model's layer events back onto
 * those items. Each action reads CurrentLayer or a command parameter and passes a layer ID to the
 * model. The model then reports changes through the events wired in Init, and the handlers find
 * the matching item in _layers by ID. Opacity is kept here as whole percent and in the model as a
 * 0..1 fraction. Derived classes hook in through UpdateCurrentLayerElements and
 * OnLayerEnabledChanged.
 */
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Sydalin.Core.Containers;
using Sydalin.Layers.Models;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Sydalin.Layers.DataModels;
using Prism.Commands;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.MenuItems;
using System.Windows.Forms;
using Common.Files.Helpers;
using Common.Infrastructure.Mediators;
using Common.Core.Interfaces;

namespace Sydalin.Layers.VIewModels
{
	public abstract class LayersViewModelBase : ObservableItem
    {
        #region Members

        /// <summary>
        /// Target of every command and source of every event handled below; the constructor
        /// subscribes to its events, so it must be non-null when passed in.
        /// </summary>
        protected readonly LayersModel _layersModel;
        /// <summary>
        /// Read only by AddCopyLayerCommandCanExecute, which checks the document's current layer
        /// instead of this view model's CurrentLayer.
        /// </summary>
        readonly SydalinContainer _container;
        ICommonMenuItem _blendModeMenuItemSelected;
        #endregion

        /// <summary>
        /// Init runs last, so the model events are already wired when the constructor returns.
        /// </summary>
        public LayersViewModelBase(SydalinContainer container, LayersModel layersModel)
        {
            _layersModel = layersModel;
            _container = container;

            // Created with an empty name; UpdateShowHideLayerCommandName fills in "Hide Layer" or
            // "Show Layer" later. Reading ChangeCurrentLayerEnabledCommand here creates that lazy
            // command during construction.
            _showHideLayerMenuItem = new MenuSelectableItem("", ChangeCurrentLayerEnabledCommand);
            Init();
        }


        private DelegateCommand _selectLayerCommand;
        /// <summary>
        /// Each command property below builds its DelegateCommand on first read and returns that
        /// same instance afterwards.
        /// </summary>
        public DelegateCommand SelectLayerCommand => _selectLayerCommand ?? (_selectLayerCommand = new DelegateCommand(SelectLayerCommandExecute));

        private DelegateCommand _returnToSelectedBlendModeCommand;
        public DelegateCommand ReturnToSelectedBlendModeCommand => _returnToSelectedBlendModeCommand ?? (_returnToSelectedBlendModeCommand = new DelegateCommand(ReturnToSelectedBlendModeCommandExecute));

        private DelegateCommand<object> _addLayerCommand;
        /// <summary>
        /// The command parameter is ignored; the lambda only adapts the object-typed command to the
        /// parameterless handler.
        /// </summary>
        public DelegateCommand<object> AddLayerCommand => _addLayerCommand ?? (_addLayerCommand = new DelegateCommand<object>(x => { AddLayerCommandExecute(); }));

        private DelegateCommand _opacityChangedCommand;
        public DelegateCommand OpacityChangedCommand => _opacityChangedCommand ?? (_opacityChangedCommand = new DelegateCommand(OpacityChangedCommandExecute));

        private DelegateCommand _previewOpacityChangedCommand;
        public DelegateCommand PreviewOpacityChangedCommand => _previewOpacityChangedCommand ?? (_previewOpacityChangedCommand = new DelegateCommand(PreviewOpacityChangedCommandExecute));

        private DelegateCommand<object> _addImageLayerCommand;
        public DelegateCommand<object> AddImageLayerCommand => _addImageLayerCommand ?? (_addImageLayerCommand = new DelegateCommand<object>(x => { AddImageLayerCommandExecute(); }));

        private DelegateCommand _addCopyLayerCommand;
        public DelegateCommand AddCopyLayerCommand => _addCopyLayerCommand ?? (_addCopyLayerCommand = new DelegateCommand(AddCopyLayerCommandExecute, AddCopyLayerCommandCanExecute));

        private DelegateCommand _removeLayerCommand;
        public DelegateCommand RemoveLayerCommand => _removeLayerCommand ?? (_removeLayerCommand = new DelegateCommand(RemoveLayerCommandExecute, RemoveLayerCommandCanExecute));

        private DelegateCommand _createStampedLayerCommand;
        /// <summary>
        /// Both execute and can-execute go straight to the model, so this view model adds no checks
        /// of its own for stamped layers.
        /// </summary>
        public DelegateCommand CreateStampedLayerCommand => _createStampedLayerCommand ?? (_createStampedLayerCommand = new DelegateCommand(_layersModel.AddStampedLayer, _layersModel.CanAddStampedLayer));

        private bool ChangeCurrentLayerEnabledCanExecute()
        {
            // Skip(1).Any() is true only when there are at least two layers; with a single layer
            // the command stays disabled even if it is not locked.
            return _currentLayer != null && !_currentLayer.IsLocked && _layers.Skip(1).Any(); // исходный слой нельзя скрыть
        }

        private bool RemoveLayerCommandCanExecute()
        {
            return _currentLayer != null && !_currentLayer.IsLocked && _layers.Skip(1).Any(); // исходный слой нельзя удалить
        }

        private bool RenameLayerCommandCanExecute()
        {
            return _currentLayer != null && !_currentLayer.IsLocked && _layers.Skip(1).Any(); // исходный слой нельзя переименовать
        }


        private DelegateCommand<uint?> _changeLayerEnabledCommand;
        public DelegateCommand<uint?> ChangeLayerEnabledCommand => _changeLayerEnabledCommand ?? (_changeLayerEnabledCommand = new DelegateCommand<uint?>(ChangeLayerEnabledCommandExecute));

        private DelegateCommand _createPresetCommand;
        public DelegateCommand CreatePresetCommand => _createPresetCommand ?? (_createPresetCommand = new DelegateCommand(CreatePresetCommandExecute, CreatePresetCommandCanExecute));

        private DelegateCommand<ItemsReorderCommandParameters> _moveLayerCommand;
        public DelegateCommand<ItemsReorderCommandParameters> MoveLayerCommand => _moveLayerCommand ?? (_moveLayerCommand = new DelegateCommand<ItemsReorderCommandParameters>(MoveLayerCommandExecute, MoveLayerCommandCanExecute));

        /// <summary>
        /// Protected so derived classes can place this item in their menus; its Name is switched
        /// between hide and show texts by UpdateShowHideLayerCommandName.
        /// </summary>
        protected ICommonMenuItem _showHideLayerMenuItem;

        DelegateCommand _changeCurrentLayerEnabledCommand;
        public DelegateCommand ChangeCurrentLayerEnabledCommand => _changeCurrentLayerEnabledCommand ?? (_changeCurrentLayerEnabledCommand = new DelegateCommand(ChangeCurrentLayerEnabledCommandExecute, ChangeCurrentLayerEnabledCanExecute));

        private DelegateCommand<object> _blendModeChangedCommand;
        public DelegateCommand<object> BlendModeChangedCommand => _blendModeChangedCommand ?? (_blendModeChangedCommand = new DelegateCommand<object>(BlendModeChangedCommandExecute, BlendModeChangedCommandCanExecute));

        private DelegateCommand _renameLayerCommand;
        public DelegateCommand RenameLayerCommand => _renameLayerCommand ?? (_renameLayerCommand = new DelegateCommand(RenameLayerCommandExecute, RenameLayerCommandCanExecute));

        #region  Properties

        ObservableCollection<ICommonMenuItem> _popupMenuLayer;

        /// <summary>
        /// Menu Item for Layers Blend Modes
        /// </summary>
        public ObservableCollection<ICommonMenuItem> PopupMenuLayer
        {
            get { return _popupMenuLayer; }
            set
            {
                // No equality check, so assigning the same collection still raises
                // PropertyChanged.
                _popupMenuLayer = value;
                RaisePropertyChanged(nameof(PopupMenuLayer));
            }
        }

        /// <summary>
        /// BlendMode which is selected by user in combobox
        /// </summary>
        public ICommonMenuItem BlendModeSelectedMenuItem
        {
            get { return _blendModeMenuItemSelected; }
            set
            {
                if (_blendModeMenuItemSelected != value)
                {
                    _blendModeMenuItemSelected = value;
                    RaisePropertyChanged(nameof(BlendModeSelectedMenuItem));
                }
            }
        }

        ObservableCollection<ICommonMenuItem> _blendModeList;

        /// <summary>
        /// Список базовых рабочих режимов слоя, из которых пользователь может выбрать один в combobox
        /// </summary>
        public ObservableCollection<ICommonMenuItem> BlendModeList
        {
            get { return _blendModeList; }
            set
            {
                if (_blendModeList != value)
                {
                    _blendModeList = value;
                    RaisePropertyChanged(nameof(BlendModeList));
                }
            }
        }

        /// <summary>
        /// Видимость строки BlendMode для слоя
        /// </summary>
        public bool IsShowBlendMode
        {
            get { return _isShowBlendMode; }
            set
            {
                if (_isShowBlendMode != value)
                {
                    _isShowBlendMode = value;
                    RaisePropertyChanged(nameof(IsShowBlendMode));
                }
            }

        }
        bool _isShowBlendMode;

        /// <summary>
        /// Выбранный пользователем в combobox рабочий режим слоя
        /// </summary>
        public MiplBlendMode BlendModeSelected
        {
            get { return _blendModeSelected; }
            set
            {
                if (_blendModeSelected != value)
                {
                    _blendModeSelected = value;
                    RaisePropertyChanged(nameof(BlendModeSelected));
                }
            }
        }
        MiplBlendMode _blendModeSelected;

        /// <summary>
        /// Список слоев
        /// </summary>
        public ObservableCollection<LayerViewModelBase> Layers
        {
            get { return _layers; }
            set
            {
                // Assigns without comparing and always notifies. The event handlers read _layers
                // without a null check, so it must be set before the model raises any layer event.
                _layers = value;
                RaisePropertyChanged(nameof(Layers));
            }
        }

        ObservableCollection<SydalinPopupMenuItem> _popupMenuAddLayer;

        /// <summary>
        /// Содержит команды для создание нового слоя-корректировки и добавления слоя с изображением
        /// </summary>
        public ObservableCollection<SydalinPopupMenuItem> PopupMenuAddLayer
        {
            get { return _popupMenuAddLayer; }
            set
            {
                _popupMenuAddLayer = value;
                RaisePropertyChanged(nameof(PopupMenuAddLayer));
            }
        }

        /// <summary>
        /// Контекстное меню для слоя
        /// </summary>
        ObservableCollection<ICommonMenuItem> _popupMenuLayerSettings;
        public ObservableCollection<ICommonMenuItem> PopupMenuLayerSettings
        {
            get { return _popupMenuLayerSettings; }
            set
            {
                _popupMenuLayerSettings = value;
                RaisePropertyChanged(nameof(PopupMenuLayerSettings));
            }
        }

        /// <summary>
        /// Текущий выбранный слой
        /// </summary>
        public LayerViewModelBase CurrentLayer
        {
            get { return _currentLayer; }
            set
            {
                if (_currentLayer != value)
                {
                    _currentLayer = value;
                    RaisePropertyChanged(nameof(CurrentLayer));
                }
            }
        }

        /// <summary>
        /// Текущий выбранный layout
        /// </summary>
        public ILayout CurrentLayout
        {
            get { return _currentLayout; }
            set
            {
                if (_currentLayout != value)
                {
                    _currentLayout = value;
                    RaisePropertyChanged(nameof(CurrentLayout));
                }
            }
        }

        public bool IsLayoutSelectionActive
        {
            get
            {
                return _isLayoutSelectionActive;
            }
            set
            {
                _isLayoutSelectionActive = value;
                RaisePropertyChanged(nameof(IsLayoutSelectionActive));
            }
        }

        /// <summary>
        /// Treats the locked layer as the original one; false when there is no current layer.
        /// </summary>
        public bool IsCurrentLayerOriginal => _currentLayer != null && _currentLayer.IsLocked;

        bool _isBrushMode;

        /// <summary>
        /// Режим брашей активен
        /// </summary>
        public bool IsBrushMode
        {
            get { return _isBrushMode; }
            set
            {
                if (_isBrushMode != value)
                {
                    _isBrushMode = value;
                    RaisePropertyChanged(nameof(IsBrushMode));
                }
            }
        }

        /// <summary>
        /// Computed on each read rather than stored, so bindings refresh only when PropertyChanged
        /// is raised for it, as OnLayerRemoved does.
        /// </summary>
        public bool IsCanAddNewLayer => _layersModel != null && _layersModel.CanAddNewLayer();

        #endregion  Properties

        #region Protected members
        /// <summary>
        /// Filled and replaced through Layers; items are matched to model layers by their ID.
        /// </summary>
        protected ObservableCollection<LayerViewModelBase> _layers;
        protected LayerViewModelBase _currentLayer;
        #endregion

        #region Private members
        private ILayout _currentLayout;
        private bool _isLayoutSelectionActive;
        #endregion

        /// <summary>
        /// Called after a different layer becomes current in the model; empty here so derived
        /// classes can refresh layer-specific controls.
        /// </summary>
        protected virtual void UpdateCurrentLayerElements() { }

        /// <summary>
        /// Инициализация VM
        /// </summary>
        void Init()
        {
            // Handlers are attached here and never detached within this class.
            _layersModel.LayerRemoved += OnLayerRemoved;
            _layersModel.LayerMoved += OnLayerMoved;
            _layersModel.LayerOpacityChanged += OnLayerOpacityChanged;
            _layersModel.LayerMaskChanged += OnLayerMaskChanged;
            _layersModel.LayerPreviewImageChanged += OnLayerPreviewImageChanged;
            _layersModel.CreateLuminosityMask += OnCreateLiminosityMask;
            _layersModel.LayerEnabledChanged += OnLayerEnabledChanged;
            // Registers the add-image dialog with the shared mediator, so the same file-open flow
            // can be started from outside this panel.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().LayersCommands.AddImage.ActionExecute = AddImageLayerCommandExecute;

            InitPopupMenuAddLayer();
        }

        private void InitPopupMenuAddLayer()
        {
            // Three entries: adjustment layer, image layer and stamped layer. Each uses the same
            // bitmap for normal, hover and selected states, and reading each Command property here
            // creates that command.
            _popupMenuAddLayer = new ObservableCollection<SydalinPopupMenuItem>
            {
                new SydalinPopupMenuItem { 
                    Name = TranslatorExtension.Translate("Add New Adjustment Layer..."), 
                    Command = AddLayerCommand, 
                    ImageWidth = 18, 
                    ImageHeight = 14, 
                    Image = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/adjustment_icon_selected@2x.png", UriKind.Absolute)),
                    ImageOver = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/adjustment_icon_selected@2x.png", UriKind.Absolute)), 
                    ImageSelected = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/adjustment_icon_selected@2x.png", UriKind.Absolute)) 
                },
                new SydalinPopupMenuItem
                {
                    Name = TranslatorExtension.Translate("Add New Image Layer..."),
                    Command = AddImageLayerCommand,
                    ImageWidth = 19,
                    ImageHeight = 14,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/custom_texture_icon_selected@2x.png", UriKind.Absolute)),
                    ImageOver = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/custom_texture_icon_selected@2x.png", UriKind.Absolute)),
                    ImageSelected = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/custom_texture_icon_selected@2x.png", UriKind.Absolute))
                },
                new SydalinPopupMenuItem
                {
                    Name = TranslatorExtension.Translate("Create Stamped Layer"),
                    Command = CreateStampedLayerCommand,
                    ImageWidth = 19,
                    ImageHeight = 14,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/stamped_layer_icon_selected@2x.png", UriKind.Absolute)),
                    ImageOver = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/stamped_layer_icon_selected@2x.png", UriKind.Absolute)),
                    ImageSelected = new BitmapImage(new Uri("pack://application:,,,/Sydalin.Layers;component/Resources/stamped_layer_icon_selected@2x.png", UriKind.Absolute))
                }
            };
        }

        /// <summary>
        /// The locked layer cannot change its blend mode; disabled when nothing is selected.
        /// </summary>
        bool BlendModeChangedCommandCanExecute(object mode) => _currentLayer != null && !_currentLayer.IsLocked;

        void BlendModeChangedCommandExecute(object mode)
        {
            // The parameter must be a menu item whose ItemData carries the blend mode; any other
            // parameter is ignored.
            if (!(mode is ICommonMenuItem commonMenuItem))
                return;

            var layer = CurrentLayer;
            if (layer == null)
                return;

            // If the mode already matches, nothing is sent to the model.
            if (layer.BlendMode == (MiplBlendMode)commonMenuItem.ItemData)
                // режим не поменялся
                return;

            if (!(commonMenuItem.ItemData is MiplBlendMode data))
                return;

            // The item is updated first so the list shows the new mode right away, and the model
            // then applies it to the layer with that ID.
            layer.BlendMode = data;
            _layersModel.SetBlendMode(layer.ID, data);
        }

        /// <summary>
        /// Hands the model the mode stored in BlendModeSelected for the current layer, to be
        /// restored after a blend-mode preview.
        /// </summary>
        void ReturnToSelectedBlendModeCommandExecute()
        {
            if (CurrentLayer == null)
                return;

            _layersModel.ReturnBlendModeAfterPreview(CurrentLayer.ID, BlendModeSelected);
        }

        /// <summary>
        /// Does nothing when either the requested layer or the present CurrentLayer is null.
        /// </summary>
        internal void SelectLayer(LayerViewModelBase layer)
        {
            try
            {
                if (layer == null || CurrentLayer == null)
                    return;

                // A new layer becomes current in this view model and the model, and derived
                // classes refresh. Selecting the layer that is already current calls
                // SetCurrentLayout with its ID instead.
                if (CurrentLayer.ID != layer.ID)
                {
                    CurrentLayer = layer;
                    _layersModel.SetCurrentLayer(CurrentLayer.ID);
                    UpdateCurrentLayerElements();

                }
                else
                    _layersModel.SetCurrentLayout(CurrentLayer.ID);

                // Brush mode is checked again after either branch, since the model may report a
                // different state after the switch.
                CheckBrushMode();
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// True only when a layer is current and the model reports brush mode.
        /// </summary>
        protected void CheckBrushMode() => IsBrushMode = CurrentLayer != null && _layersModel.IsBrushMode;

        #region Commands

        /// <summary>
        /// Uses whatever CurrentLayer already holds, so that property must be set before the
        /// command runs; a cancelled model operation ends it silently.
        /// </summary>
        void SelectLayerCommandExecute()
        {
            try
            {
                if (CurrentLayer != null)
                {
                    _layersModel.SetCurrentLayer(CurrentLayer.ID);
                    UpdateCurrentLayerElements();
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        void AddLayerCommandExecute()
        {
            _layersModel.AddAdjustmentLayer();
        }

        void AddImageLayerCommandExecute()
        {
            // If the dialog is cancelled or closed, no layer is added.
            OpenFileDialog openFileDialog = FileDialogHelper.CreateOpenFileDialog(false);
            
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                _layersModel.AddImageLayer(openFileDialog.FileName);
            }
        }

        void AddCopyLayerCommandExecute()
        {
            _layersModel.AddCopyLayer();
        }

        void RemoveLayerCommandExecute()
        {
            if (CurrentLayer != null)
                _layersModel.RemoveLayer(CurrentLayer.ID);
        }

        /// <summary>
        /// Only switches the item into editing mode; nothing is sent to the model here.
        /// </summary>
        void RenameLayerCommandExecute()
        {
            if (CurrentLayer != null)
                CurrentLayer.IsEditing = true;
        }

        /// <summary>
        /// Converts percent to the model's fraction, for example Opacity 75 becomes 0.75.
        /// </summary>
        void OpacityChangedCommandExecute()
        {
            if (CurrentLayer != null)
                _layersModel.SetOpacity(CurrentLayer.ID, CurrentLayer.Opacity / 100d);
        }
        /// <summary>
        /// Same conversion as OpacityChangedCommandExecute but calls PreviewSetOpacity, so slider
        /// movement and the final value reach the model through different methods.
        /// </summary>
        void PreviewOpacityChangedCommandExecute()
        {
            if (CurrentLayer != null)
                _layersModel.PreviewSetOpacity(CurrentLayer.ID, CurrentLayer.Opacity / 100d);
        }

        /// <summary>
        /// A null ID is ignored; otherwise the model toggles that layer and reports the result
        /// through LayerEnabledChanged.
        /// </summary>
        void ChangeLayerEnabledCommandExecute(uint? ID)
        {
            if (ID.HasValue)
                _layersModel.ChangeLayerEnabled(ID.Value);
        }

        bool MoveLayerCommandCanExecute(ItemsReorderCommandParameters parameters)
        {
            // Only an unlocked layer item can be dragged; a null parameter or a non-layer item
            // returns false.
            return parameters?.Item is LayerViewModelBase rsMoved && !rsMoved.IsLocked;
        }

        void MoveLayerCommandExecute(ItemsReorderCommandParameters parameters)
        {
            LayerViewModelBase movedObject = parameters?.Item as LayerViewModelBase;
            if (movedObject == null || movedObject.IsLocked)
                return;

            // When the drop target is not a layer item, the move goes to the last layer in the
            // list.
            LayerViewModelBase layerOver = parameters.MovedOver as LayerViewModelBase ?? Layers.Last();

            // Dropping on itself or on the locked layer does nothing.
            if (movedObject == layerOver || layerOver.IsLocked)
                return;

            // The list is not reordered here; OnLayerMoved does that when the model confirms the
            // move.
            _layersModel.MoveLayer(movedObject.ID, layerOver.ID);
        }

        /// <summary>
        /// True only when the document's current layer is not the base layer.
        /// </summary>
        bool AddCopyLayerCommandCanExecute()
        {
            return !_container.CurrentImageDocument.CurrentLayer.IsBaseLayer;
        }

        void CreatePresetCommandExecute()
        {
            _layersModel.CreatePreset();
        }

        bool CreatePresetCommandCanExecute()
        {
            // A null answer from the model counts as false.
            return _layersModel.CanCreatePreset().GetValueOrDefault();
        }

        /// <summary>
        /// Toggles the current layer; the new state comes back through OnLayerEnabledChanged, which
        /// also renames the show/hide menu item.
        /// </summary>
        void ChangeCurrentLayerEnabledCommandExecute()
        {
            var currentLayer = CurrentLayer;
            if (currentLayer != null)
            {
                _layersModel.ChangeLayerEnabled(CurrentLayer.ID);
            }
        }

        #endregion

        #region Обработчики событий от LayersModel

        /// <summary>
        /// Обработчик события, срабатывающий при удалении слоя
        /// </summary>
        /// <param name="removedLayerID">ID удаленного слоя</param>
        void OnLayerRemoved(uint removedLayerID)
        {
            // An unknown ID is ignored, so repeated removal events for the same layer change
            // nothing.
            var removedLayer = _layers.FirstOrDefault(x => x.ID == removedLayerID);

            if (removedLayer == null)
                return;

            _layers.Remove(removedLayer);
            // Only the remove command and IsCanAddNewLayer are told to re-query; the other
            // layer-count checks update on their own schedule.
            RemoveLayerCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(IsCanAddNewLayer));
        }

        /// <summary>
        /// Обработчик события, срабатывающий при изменении маски слоя
        /// </summary>
        /// <param name="layerID">ID слоя</param>
        /// <param name="image">Изображение маски слоя</param>
        void OnLayerMaskChanged(uint layerID, BitmapSource image)
        {
            var layer = _layers.FirstOrDefault(x => x.ID == layerID);

            if (layer == null)
                return;

            // Stores the mask image sent by the model on the matching item; unknown IDs are
            // ignored.
            layer.ImageMask = image;
        }

        void OnLayerPreviewImageChanged(uint layerID)
        {
            var layer = _layers.FirstOrDefault(x => x.ID == layerID);

            // Passes null to UpdateThumbnail; an unknown ID leaves layer null and nothing happens.
            layer?.UpdateThumbnail(null);
        }

        /// <summary>
        /// Обработчик события, срабатывающий при изменении непрозрачности слоя
        /// </summary>
        /// <param name="layerID">ID слоя</param>
        /// <param name="opacity">Непрозрачность слоя</param>
        void OnLayerOpacityChanged(uint layerID, double opacity)
        {
            var layer = _layers.FirstOrDefault(x => x.ID == layerID);

            if (layer == null)
                return;

            // Converts the model's 0..1 value to whole percent, rounding to the nearest. Because
            // doubles are inexact, 0.29 * 100 gives 28.999..., which rounds to 29.
            layer.Opacity = (int) Math.Round(opacity * 100);
        }

        /// <summary>
        /// Обработчик события, срабатывающий при перемещение слоя
        /// </summary>
        /// <param name="movedLayerID">ID перемещаемого слоя</param>
        /// <param name="movedOverLayerID">ID слоя, под который надо перенести</param>
        void OnLayerMoved(uint movedLayerID, uint movedOverLayerID)
        {
            var movedLayer = _layers.FirstOrDefault(x => x.ID == movedLayerID);

            if (movedLayer == null)
                return;

            var movedOverLayer = _layers.FirstOrDefault(x => x.ID == movedOverLayerID);

            if (movedOverLayer == null)
                return;

            // Both layers must be in the list. Move removes at oldIndex and inserts at newIndex:
            // with [A,B,C,D], moving A over C gives Move(0,2) and [B,C,A,D], while moving D over B
            // gives Move(3,1) and [A,D,B,C].
            int oldIndex = _layers.IndexOf(movedLayer);
            int newIndex = _layers.IndexOf(movedOverLayer);

            Layers.Move(oldIndex, newIndex);
        }

        /// <summary>
        /// The model's task is awaited inside an async void handler, so the event call returns
        /// before the mask is added.
        /// </summary>
        private async void OnCreateLiminosityMask(uint layoutId)
        {
            await _layersModel.AddLuminosityMaskToLayerAsync(layoutId);
        }
        /// <summary>
        /// Virtual so derived classes can react further; the base copies the state to the matching
        /// item.
        /// </summary>
        protected virtual void OnLayerEnabledChanged(uint layerID, LayerEnabledEnum layerEnabled)
        {
            var changedLayer = _layers.FirstOrDefault(x => x.ID == layerID);

            if (changedLayer == null)
                return;

            changedLayer.LayerEnabled = layerEnabled;


            // Only the current layer's state decides the show/hide menu text, so changes to other
            // layers leave it as is.
            if (changedLayer == CurrentLayer)
            {
                UpdateShowHideLayerCommandName();
            }
        }

        #endregion

        #region Protected 

        protected void UpdateShowHideLayerCommandName()
        {
            // Enable maps to "Hide Layer" and any other state maps to "Show Layer"; with no
            // current layer the name is left unchanged.
            if (CurrentLayer != null)
                _showHideLayerMenuItem.Name = CurrentLayer.LayerEnabled == LayerEnabledEnum.Enable ? TranslatorExtension.Translate("Hide Layer") : TranslatorExtension.Translate("Show Layer");
        }
        #endregion
    }
}
