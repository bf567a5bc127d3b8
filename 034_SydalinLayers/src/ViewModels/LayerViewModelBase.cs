/*
 * Presents one ILayer as a bindable view model for a layers panel, with context menus for the
 * layer and for its mask. The constructor copies the layer's values into fields, subscribes to
 * name, blend-mode and image-mapping change events, and builds the mask and image-mapping menus.
 * Edits such as hide, remove, rename, blend, mapping, duplicate and mask operations go to a
 * LayerModel created from the document; they are not applied here. The cached properties change
 * from the event handlers, and SetBlendMode also sets BlendMode itself. Check marks in the blend
 * and mapping submenus are recomputed from the layer's current values after each change.
 */
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.MVVM.DataModels.Abstract;
using Common.Native.Models;
using Sydalin.Core.Documents;
using Sydalin.Layers.Models;

namespace Sydalin.Layers.VIewModels
{
    /// <summary>
    /// Abstract base for layer rows. InitBlendModeMenuItems and InitLayerMenu are never called
    /// here. Before InitLayerMenu runs, PopupMenuLayer must be assigned and _blendModeMenuItems
    /// must be built. InitLayerMenu also has to run before LayerEnabled is set.
    /// </summary>
    public abstract class LayerViewModelBase : ObservableItem
    {
        #region Modules

        /// <summary>
        /// Created once per instance in Init from the document passed to the constructor. Every
        /// command forwards its work to this object, by layer ID or by layer instance.
        /// </summary>
        protected LayerModel _layerModel;

        #endregion

        #region Properties

        /// <summary>
        /// Source of the values copied in Init. It is also read live by the can-execute checks, the
        /// check-mark updates and the thumbnail code, so those reflect the layer's state at call
        /// time rather than the cached fields.
        /// </summary>
        protected readonly ILayer _layer;

        private uint _id;
        private int _displayNumber;
        private string _name;
        private bool _isSelectedLayout;
        private bool _isLocked;
        private int _opacity;

        private int _thumbWidth;
        private int _thumbHeight;

        private MiplBlendMode _blendMode;
        private bool _isBlendModeChanged;
        private BitmapSource _imageMask;
        private BitmapSource _imagePreview;

        private LayerTypeEnum _layerType;
        private LayerEnabledEnum _layerEnabled;
        private ImageResizing _resizer;
        private ImageMappingModes _imageMapping;
        /// <summary>
        /// Evaluated on every read, so it follows the current _layerEnabled. Enable gives "Hide
        /// Layer" and any other value gives "Show Layer", each passed through the translator.
        /// </summary>
        private string _showHideLayerCommandName => _layerEnabled != LayerEnabledEnum.Enable ? TranslatorExtension.Translate("Show Layer") : TranslatorExtension.Translate("Hide Layer");
        private DelegateCommand _changeLayerEnabledCommand;
        private DelegateCommand _removeLayerCommand;
        private DelegateCommand<object> _setBlendModeCommand;
        private DelegateCommand<object> _setImageMappingCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _clearMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _pasteMaskCommand;
        private DelegateCommand _maskUpdatedCommand;

        private DelegateCommand _copyLayerCommand;

        private ObservableCollection<ICommonMenuItem> _popupMenuLayer;
        private ObservableCollection<ICommonMenuItem> _popupMenuMask;

        private ICommonMenuItem _showHideLayerMenuItem;
        private readonly MiplBlendMode _blendModeSelected;

        /// <summary>
        /// Null until InitBlendModeMenuItems runs. It is used as the Blend submenu's children and
        /// searched by UpdateSelectionBlendMode, which would fail on null.
        /// </summary>
        protected List<ICommonMenuItem> _blendModeMenuItems;
        private ICommonMenuItem _blendModeMenuItemSelected;

        private List<ICommonMenuItem> _imageMappingMenuItems;
        private ICommonMenuItem _imageMappingMenuItemSelected;

        private bool _isEditing;

        private DelegateCommand _renameLayerCommand;
        /// <summary>
        /// The two limits are handed to the resizer together with the layer's image size when the
        /// thumbnail size is computed.
        /// </summary>
        private const int _thumbMaxWidth = 19;
        private const int _thumbMaxHeight = 19;
        private DelegateCommand<string> _renameLayerChangeCommand;
        private DelegateCommand<object> _previewBlendCommand;
        private DelegateCommand _returnToSelectedBlendModeCommand;
        private bool _isLayerWrapped;
        private bool _isBaseLayer;


        /// <summary>
        /// Raises PropertyChanged only when a different item instance is assigned. Unlike the other
        /// setters here, assigning the same item again stays silent.
        /// </summary>
        public ICommonMenuItem BlendModeSelectedMenuItem
        {
            get => _blendModeMenuItemSelected;
            set
            {
                if (_blendModeMenuItemSelected != value)
                {
                    _blendModeMenuItemSelected = value;
                    RaisePropertyChanged(nameof(BlendModeSelectedMenuItem));
                }
            }
        }

        public uint ID
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        public MiplBlendMode BlendMode
        {
            get => _blendMode;
            set
            {
                _blendMode = value;
                RaisePropertyChanged(nameof(BlendMode));
            }
        }

        public bool IsBlendModeChanged
        {
            get => _isBlendModeChanged;
            set
            {
                _isBlendModeChanged = value;
                RaisePropertyChanged(nameof(IsBlendModeChanged));
            }
        }

        public BitmapSource ImageMask
        {
            get => _imageMask;
            set
            {
                _imageMask = value;
                RaisePropertyChanged(nameof(ImageMask));
            }
        }

        public BitmapSource ImagePreview
        {
            get => _imagePreview;
            set
            {
                _imagePreview = value;
                RaisePropertyChanged(nameof(ImagePreview));
            }
        }

        public LayerTypeEnum LayerType
        {
            get => _layerType;
            set
            {
                _layerType = value;
                RaisePropertyChanged(nameof(LayerType));
            }
        }

        /// <summary>
        /// Also renames the show/hide menu item to match the new state. It dereferences
        /// _showHideLayerMenuItem, which is created only in InitLayerMenu, so setting this before
        /// that call fails. Init writes _layerEnabled directly for that reason.
        /// </summary>
        public LayerEnabledEnum LayerEnabled
        {
            get => _layerEnabled;
            set
            {
                _layerEnabled = value;
                _showHideLayerMenuItem.Name = _showHideLayerCommandName;
                RaisePropertyChanged(nameof(LayerEnabled));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public int DisplayNumber
        {
            get => _displayNumber;
            set
            {
                _displayNumber = value;
                RaisePropertyChanged(nameof(DisplayNumber));
            }
        }

        public bool IsSelectedLayout
        {
            get => _isSelectedLayout;
            set
            {
                _isSelectedLayout = value;
                RaisePropertyChanged(nameof(IsSelectedLayout));
            }
        }

        public int Opacity
        {
            get => _opacity;
            set
            {
                _opacity = value;
                RaisePropertyChanged(nameof(Opacity));
            }
        }

        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                _isLocked = value;
                RaisePropertyChanged(nameof(IsLocked));
            }
        }

        public int ThumbWidth
        {
            get => _thumbWidth;
            set
            {
                _thumbWidth = value;
                RaisePropertyChanged(nameof(ThumbWidth));
            }
        }

        public int ThumbHeight
        {
            get => _thumbHeight;
            set
            {
                _thumbHeight = value;
                RaisePropertyChanged(nameof(ThumbHeight));
            }
        }

        public ImageMappingModes ImageMapping
        {
            get => _imageMapping;
            set
            {
                _imageMapping = value;
                RaisePropertyChanged(nameof(ImageMapping));
            }
        }

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                _isEditing = value;
                RaisePropertyChanged(nameof(IsEditing));
            }
        }

        public bool IsLayerWrapped
        {
            get => _isLayerWrapped;
            set
            {
                _isLayerWrapped = value;
                RaisePropertyChanged(nameof(IsLayerWrapped));
            }
        }

        public bool IsBaseLayer
        {
            get => _isBaseLayer;
            set
            {
                _isBaseLayer = value;
                RaisePropertyChanged(nameof(IsBaseLayer));
            }
        }


        public ObservableCollection<ICommonMenuItem> PopupMenuLayer
        {
            get => _popupMenuLayer;
            set
            {
                _popupMenuLayer = value;
                RaisePropertyChanged(nameof(PopupMenuLayer));
            }
        }

        public ObservableCollection<ICommonMenuItem> PopupMenuMask
        {
            get => _popupMenuMask;
            set
            {
                _popupMenuMask = value;
                RaisePropertyChanged(nameof(PopupMenuMask));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first read and cached. The same instance is then used by
        /// PopupMenuLayer and PopupMenuMask, so a RaiseCanExecuteChanged on one reaches both menus.
        /// </summary>
        public DelegateCommand ChangeLayerEnabledCommand => _changeLayerEnabledCommand ?? (_changeLayerEnabledCommand = new DelegateCommand(ChangeLayerEnabledCommandExecute, ChangeLayerEnabledCanExecute));
        public DelegateCommand RemoveLayerCommand => _removeLayerCommand ?? (_removeLayerCommand = new DelegateCommand(RemoveLayerCommandExecute, RemoveLayerCanExecute));
        public DelegateCommand RenameLayerCommand => _renameLayerCommand ?? (_renameLayerCommand = new DelegateCommand(RenameLayerExecute, RenameLayerCanExecute));
        public DelegateCommand<string> LayerNameChangeCommand => _renameLayerChangeCommand ?? (_renameLayerChangeCommand = new DelegateCommand<string>(RenameLayer));
        public DelegateCommand<object> SetBlendModeCommand => _setBlendModeCommand ?? (_setBlendModeCommand = new DelegateCommand<object>(SetBlendModeCommandExecute));
        public DelegateCommand<object> SetImageMappingCommand => _setImageMappingCommand ?? (_setImageMappingCommand = new DelegateCommand<object>(SetImageMappingCommandExecute, SetImageMappingCommandCanExecute));
        public DelegateCommand FillMaskCommand => _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(FillLayerMask));
        public DelegateCommand InvertMaskCommand => _invertMaskCommand ?? (_invertMaskCommand = new DelegateCommand(InvertLayerMask));
        /// <summary>
        /// Clear and Copy are enabled only while the layer has a mask. Paste asks the model. Fill
        /// and Invert have no predicate and are always enabled.
        /// </summary>
        public DelegateCommand ClearMaskCommand => _clearMaskCommand ?? (_clearMaskCommand = new DelegateCommand(ClearLayerMask, IsCanMaskCommandExecute));
        public DelegateCommand CopyMaskCommand => _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(CopyLayerMask, IsCanMaskCommandExecute));
        public DelegateCommand PasteMaskCommand => _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(PasteLayerMask, IsCanPasteMaskCommandExecute));
        public DelegateCommand MaskUpdatedCommand => _maskUpdatedCommand ?? (_maskUpdatedCommand = new DelegateCommand(MaskUpdatedCommandExecute));
        public DelegateCommand<object> PreviewBlendCommand => _previewBlendCommand ?? (_previewBlendCommand = new DelegateCommand<object>(PreviewBlendCommandExecute));
        public DelegateCommand ReturnToSelectedBlendModeCommand => _returnToSelectedBlendModeCommand ?? (_returnToSelectedBlendModeCommand = new DelegateCommand(ReturnToSelectedBlendModeCommandExecute));

        public DelegateCommand CopyLayerCommand => _copyLayerCommand ?? (_copyLayerCommand = new DelegateCommand(CopyLayerExecute));

        public int ThumbMaxWidth => _thumbMaxWidth;
        public int ThumbMaxHeight => _thumbMaxHeight;

        #endregion

        /// <summary>
        /// The layer wrapper flag starts as true and the lock flag comes from the caller. The
        /// locked state disables renaming through RenameLayerCanExecute.
        /// </summary>
        public LayerViewModelBase(ILayer layer, SydalinImageDocument document, bool isLocked = false)
        {
            _layer = layer;
            _isLocked = isLocked;
            _isLayerWrapped = true;

            Init(document);
        }

        /// <summary>
        /// Order matters here. The mapping menu items must exist before UpdateSelectionImageMapping
        /// searches them. The fields must be filled before UpdateThumbnail reads _layerType.
        /// </summary>
        private void Init(SydalinImageDocument document)
        {
            // Prism dispatches these handlers on the UI thread. Passing false for
            // keepSubscriberReferenceAlive makes the aggregator hold them weakly, so the
            // subscriptions do not keep this view model alive.
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageMappingModeChanged>()
                .Subscribe(OnImageMappingModeChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<LayerBlendModeChanged>()
                .Subscribe(OnLayerBlendModeChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<LayerNameChanged>()
                .Subscribe(OnLayerNameChanged, ThreadOption.UIThread, false);



            // Fields are assigned directly, not through the properties. This raises no
            // PropertyChanged during construction and bypasses the LayerEnabled setter, which
            // needs the show/hide menu item.
            _layerModel = new LayerModel(document);
            _resizer = new ImageResizing();
            _id = _layer.ID;
            _blendMode = _layer.BlendMode;
            _isBlendModeChanged = _layer.IsBlendModeChanged;
            _displayNumber = _layer.DisplayNumber;
            _name = _layer.Name;
            _imageMask = _layer.ImageMask;
            // The layer holds opacity as a fraction and the view shows the nearest whole percentage.
            _opacity = (int)Math.Round(_layer.Opacity * 100);
            _layerType = _layer.LayerType;
            _layerEnabled = _layer.LayerEnabled;
            _imageMapping = _layer.ImageMappingMode;
            // The only value set through its property during Init, so a PropertyChanged for
            // IsBaseLayer is raised here.
            IsBaseLayer = _layer.IsBaseLayer;

            // The layer popup menu is not built here. Only the mask menu and the image-mapping
            // item list are.
            InitPopupMenuMask();
            InitImageMappingMenuItems();

            // A null document, or a document without a flip/rotate manager, passes null.
            // UpdateThumbnail then requests the thumbnail without flip/rotate information.
            UpdateThumbnail(document?.FlipRotateImageManager?.FlipRotateInfo);
            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Every instance receives every rename. Only the one whose cached ID matches takes the new
        /// name, which is how the Name property changes after LayerNameChangeCommand runs.
        /// </summary>
        private void OnLayerNameChanged(LayerNameChangedParameters parameters)
        {
            if(parameters.LayerId != ID)
                return;

            Name = parameters.Name;
        }

        /// <summary>
        /// This handler gets only a mode and no layer ID, so each subscribed instance sets
        /// ImageMapping to the published mode. The check mark is then recomputed from this
        /// instance's own layer.
        /// </summary>
        private void OnImageMappingModeChanged(ImageMappingModes mode)
        {
            ImageMapping = mode;
            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Filters by layer ID. The new mode is read from _layer rather than from the event, so the
        /// cached value is whatever the layer reports when the event is handled.
        /// </summary>
        private void OnLayerBlendModeChanged(LayerBlendModeChangedParameters param)
        {
            // The cached BlendMode and the checked menu item are refreshed here.
            if (param.Layer.ID == ID)
            {
                BlendMode = _layer.BlendMode;
                UpdateSelectionBlendMode();
            }
        }

        /// <summary>
        /// Duplication is handled by the model. This instance's cached state is not touched.
        /// </summary>
        private void CopyLayerExecute()
        {
            _layerModel.AddCopyLayer();
        }

       

        /// <summary>
        /// The show/hide item is kept in a field so the LayerEnabled setter can rename it. The
        /// Blend submenu reuses _blendModeMenuItems as its children, so check marks set by
        /// UpdateSelectionBlendMode appear in this menu.
        /// </summary>
        protected void InitLayerMenu()
        {

            _showHideLayerMenuItem = new MenuSelectableItem(_showHideLayerCommandName, ChangeLayerEnabledCommand);
            PopupMenuLayer.Add(_showHideLayerMenuItem);
            PopupMenuLayer.Add(new MenuSelectableItem(TranslatorExtension.Translate("Delete Layer"), RemoveLayerCommand));
            PopupMenuLayer.Add(new MenuSelectableItem(TranslatorExtension.Translate("Rename Layer…"), RenameLayerCommand));
            PopupMenuLayer.Add(new MenuSelectableItem(TranslatorExtension.Translate("Duplicate Layer"), CopyLayerCommand));
            PopupMenuLayer.Add(new MenuSeparator());
            PopupMenuLayer.Add(new MenuSelectableItem(TranslatorExtension.Translate("Blend"))
            {
                Children = _blendModeMenuItems
            });

            PopupMenuLayer.Add(new MenuSeparator());

            // Only image layers get a selectable Image Mapping submenu. For other types the same
            // children sit under a non-selectable item, and SetImageMappingCommandCanExecute
            // disables them as well.
            if (_layer.LayerType == LayerTypeEnum.Image)
            {
                PopupMenuLayer.Add(new MenuSelectableItem(null,
                    TranslatorExtension.Translate("Image Mapping"), null)
                    { Children = _imageMappingMenuItems });
            }
            else
            {
                PopupMenuLayer.Add(new MenuNotSelectableItem(null,
                     TranslatorExtension.Translate("Image Mapping"), null)
                    { Children = _imageMappingMenuItems });
            }




            PopupMenuLayer.Add(new MenuSeparator());

            // Repeats the mask menu with the same cached command instances. Can-execute refreshes
            // raised through PopupMenuMask therefore update these entries too.
            PopupMenuLayer.Add(new MenuSelectableItem(null,
                TranslatorExtension.Translate("Mask"), null)
            {
                Children = new List<ICommonMenuItem>()
                {
                    new MenuSelectableItem(null, TranslatorExtension.Translate("Fill"), FillMaskCommand),
                    new MenuSelectableItem(null, TranslatorExtension.Translate("Invert"), InvertMaskCommand),
                    new MenuSelectableItem(null, TranslatorExtension.Translate("Clear"), ClearMaskCommand),
                    new MenuSeparator(),
                    new MenuSelectableItem(null, TranslatorExtension.Translate("Copy"), CopyMaskCommand),
                    new MenuSelectableItem(null, TranslatorExtension.Translate("Paste"), PasteMaskCommand)
                }
            });
        }
        

        /// <summary>
        /// Each item's ItemData is its ImageMappingModes value. UpdateSelectionImageMapping matches
        /// against it and SetImageMappingCommandExecute casts it back.
        /// </summary>
        protected void InitImageMappingMenuItems()
        {
            _imageMappingMenuItems = new List<ICommonMenuItem>
            {
                new MenuSelectableItem(ImageMappingModes.Fill,
                    TranslatorExtension.Translate("Fill"), SetImageMappingCommand),
                new MenuSelectableItem(ImageMappingModes.ScaleToFit,
                    TranslatorExtension.Translate("Scale to fit"), SetImageMappingCommand),
                new MenuSelectableItem(ImageMappingModes.Fit,
                    TranslatorExtension.Translate("Fit"), SetImageMappingCommand)
            };
        }

        /// <summary>
        /// Replaces the collection and raises PropertyChanged. UpdateCanExecuteCommand walks this
        /// collection to refresh the mask commands.
        /// </summary>
        private void InitPopupMenuMask()
        {
            PopupMenuMask = new ObservableCollection<ICommonMenuItem>();
            PopupMenuMask.Add(new MenuSelectableItem(null, TranslatorExtension.Translate("Fill"), FillMaskCommand));
            PopupMenuMask.Add(new MenuSelectableItem(null, TranslatorExtension.Translate("Invert"), InvertMaskCommand));
            PopupMenuMask.Add(new MenuSelectableItem(null, TranslatorExtension.Translate("Clear"), ClearMaskCommand));
            PopupMenuMask.Add(new MenuSeparator());
            PopupMenuMask.Add(new MenuSelectableItem(null, TranslatorExtension.Translate("Copy"), CopyMaskCommand));
            PopupMenuMask.Add(new MenuSelectableItem(null, TranslatorExtension.Translate("Paste"), PasteMaskCommand));
        }

        /// <summary>
        /// Clears the old check mark, then checks the first item whose ItemData equals the layer's
        /// current blend mode. Separators are skipped when their ItemData is null. For a layer in
        /// Multiply, the third item is checked. If nothing matches, no item is checked and the
        /// selection becomes null.
        /// </summary>
        protected void UpdateSelectionBlendMode()
        {
            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = false;
            }

            BlendModeSelectedMenuItem =
                _blendModeMenuItems.FirstOrDefault(x => x.ItemData != null && (MiplBlendMode)x.ItemData == _layer.BlendMode);

            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = true;
            }
        }

        private void ReturnToSelectedBlendModeCommandExecute()
        {
            // This restores the cached BlendMode after a hover preview. That value is read in Init
            // and refreshed when the mode changes.
            ReturnBlendModeAfterPreview(ID, BlendMode);
        }

        /// <summary>
        /// Previewing goes to the model only. BlendMode and the check mark stay unchanged, so
        /// ReturnToSelectedBlendModeCommand can restore the cached mode later. The cast requires
        /// ItemData to hold a MiplBlendMode.
        /// </summary>
        private void PreviewBlendCommandExecute(object item)
        {
            if (item is ICommonMenuItem commonMenuItem)
            {
                PreviewBlendMode((MiplBlendMode)commonMenuItem.ItemData);
            }
        }

        private void ReturnBlendModeAfterPreview(uint layerID, MiplBlendMode blendMode)
        {
            _layerModel.ReturnBlendModeAfterPreview(layerID, blendMode);
        }

        /// <summary>
        /// Same pattern as UpdateSelectionBlendMode, but it reads the layer's ImageMappingMode. A
        /// layer in ScaleToFit checks the second item. A mode with no item leaves none checked.
        /// </summary>
        private void UpdateSelectionImageMapping()
        {
            if (_imageMappingMenuItemSelected != null)
            {
                _imageMappingMenuItemSelected.IsChecked = false;
            }

            _imageMappingMenuItemSelected =
                _imageMappingMenuItems.FirstOrDefault(x => x.ItemData != null && (ImageMappingModes)x.ItemData == _layer.ImageMappingMode);

            if (_imageMappingMenuItemSelected != null)
            {
                _imageMappingMenuItemSelected.IsChecked = true;
            }
        }


        /// <summary>
        /// Only asks the model to toggle the layer. LayerEnabled here is not changed by this call.
        /// </summary>
        private void ChangeLayerEnabledCommandExecute()
        {
            _layerModel.ChangeLayerEnabled(_layer.ID);
        }

        /// <summary>
        /// The base layer can be neither hidden nor deleted. RemoveLayerCanExecute applies the same
        /// test.
        /// </summary>
        private bool ChangeLayerEnabledCanExecute()
        {
            return !_layer.IsBaseLayer;
        }

        private void RemoveLayerCommandExecute()
        {
            _layerModel.RemoveLayer(_layer.ID);
        }

        /// <summary>
        /// Only switches the row into edit mode. The typed name arrives later through
        /// LayerNameChangeCommand.
        /// </summary>
        private void RenameLayerExecute()
        {
            IsEditing = true;
        }

        private bool RemoveLayerCanExecute()
        {
            return !_layer.IsBaseLayer;
        }

        /// <summary>
        /// Anything other than a menu item is ignored. The item's ItemData is cast straight to
        /// MiplBlendMode.
        /// </summary>
        private void SetBlendModeCommandExecute(object mode)
        {
            if (!(mode is ICommonMenuItem commonMenuItem))
                return;

            SetBlendMode((MiplBlendMode)commonMenuItem.ItemData);
        }

        /// <summary>
        /// The early return compares against the cached BlendMode, which is refreshed after a
        /// change.
        /// </summary>
        private void SetBlendMode(MiplBlendMode blendMode)
        {
            if (BlendMode == blendMode)
                return;

            _layerModel.SetBlendMode(_layer.ID, blendMode);
            BlendMode = blendMode;
            UpdateSelectionBlendMode();
        }

        private void PreviewBlendMode(MiplBlendMode blendMode)
        {
            _layerModel.PreviewBlendMode(_layer.ID, blendMode);
        }

        /// <summary>
        /// Ignores arguments that are not menu items. It also ignores items whose ItemData is not a
        /// named ImageMappingModes value.
        /// </summary>
        private void SetImageMappingCommandExecute(object mode)
        {
            if (!(mode is ICommonMenuItem commonMenuItem))
                return;


            if (!Enum.IsDefined(typeof(ImageMappingModes), commonMenuItem.ItemData))
                return;

            SetImageMapping((ImageMappingModes)commonMenuItem.ItemData);
        }

        /// <summary>
        /// Mapping modes apply only to image layers. The check reads the layer's type at call time,
        /// not the cached LayerType.
        /// </summary>
        private bool SetImageMappingCommandCanExecute(object arg)
        {
            return _layer.LayerType == LayerTypeEnum.Image;
        }

        /// <summary>
        /// The local ImageMapping is not assigned here; it changes only when
        /// OnImageMappingModeChanged runs. Until then, the early return compares against the old
        /// cached mode. The check-mark update reads the layer directly.
        /// </summary>
        private void SetImageMapping(ImageMappingModes imageMapping)
        {
            if (ImageMapping == imageMapping)
                return;

            _layerModel.SetImageMapping(_layer.ID, imageMapping);
            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Runs when the mask changes, so mask availability and paste state are re-evaluated for
        /// the mask commands.
        /// </summary>
        private void MaskUpdatedCommandExecute()
        {
            UpdateCanExecuteCommand();
        }

        /// <summary>
        /// Raises CanExecuteChanged on every mask menu command. Items whose Command is not a
        /// DelegateCommand are skipped by the null-conditional call.
        /// </summary>
        private void UpdateCanExecuteCommand()
        {
            PopupMenuMask.ToList().ForEach(item => (item.Command as DelegateCommand)?.RaiseCanExecuteChanged());
        }

        
        /// <summary>
        /// The computed size is published as ThumbWidth and ThumbHeight for every layer type. A 19
        /// by 19 limit is passed alongside the layer's image size.
        /// </summary>
        public void UpdateThumbnail(FlipRotateInfo flipRotateInfo = null)
        {
            Size newSize = _resizer.GetMaxImageSize(_layer.GetImageSize(), ThumbMaxWidth, ThumbMaxHeight);

            ThumbWidth = newSize.Width;
            ThumbHeight = newSize.Height;

            // Uses the cached _layerType. Non-image layers keep whatever ImagePreview they already
            // had.
            if(_layerType == LayerTypeEnum.Image)
                ImagePreview = _layer?.GetThumbnail(newSize, flipRotateInfo);
        }

        /// <summary>
        /// The mask operations pass the layer object itself, while the other layer commands pass
        /// its ID.
        /// </summary>
        private void FillLayerMask()
        {
            _layerModel.FillLayerMask(_layer);
        }

        private void CopyLayerMask()
        {
            _layerModel.CopyLayerMask(_layer);
        }

        private void PasteLayerMask()
        {
            _layerModel.PasteLayerMask(_layer);
        }

        private void InvertLayerMask()
        {
            _layerModel.InvertLayerMask(_layer);
        }

        private void ClearLayerMask()
        {
            _layerModel.ClearLayerMask(_layer);
        }

        /// <summary>
        /// Reads the layer's Mask at call time, so the answer changes only when CanExecuteChanged
        /// is raised through UpdateCanExecuteCommand.
        /// </summary>
        private bool IsCanMaskCommandExecute()
        {
            return IsLayerMaskExist();
        }

        /// <summary>
        /// Availability depends on the model's state, not on this layer.
        /// </summary>
        private bool IsCanPasteMaskCommandExecute()
        {
            return _layerModel.IsCanPasteMask();
        }

        private bool IsLayerMaskExist()
        {
            return _layer.Mask != null;
        }





        /// <summary>
        /// Sends the new name to the model. Name is updated only when a matching LayerNameChanged
        /// event reaches OnLayerNameChanged.
        /// </summary>
        private void RenameLayer(string newName)
        {
            _layerModel.ChangeLayerName(_layer.ID, newName);
        }

        /// <summary>
        /// Uses the lock flag given to the constructor or set through IsLocked.
        /// </summary>
        private bool RenameLayerCanExecute()
        {
            return !_isLocked;
        }

        /// <summary>
        /// The order of this list is the menu order, with separators grouping the modes. Each item
        /// carries its MiplBlendMode as ItemData, uses its enum name as the translation key, and
        /// uses SetBlendModeCommand to apply and PreviewBlendCommand to preview.
        /// </summary>
        protected void InitBlendModeMenuItems()
        {
            _blendModeMenuItems = new List<ICommonMenuItem>()
            {
                new MenuSelectableItem(MiplBlendMode.Normal, TranslatorExtension.Translate(MiplBlendMode.Normal.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.Darken, TranslatorExtension.Translate(MiplBlendMode.Darken.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.Multiply, TranslatorExtension.Translate(MiplBlendMode.Multiply.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.ColorBurn, TranslatorExtension.Translate(MiplBlendMode.ColorBurn.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new MenuSelectableItem(MiplBlendMode.Lighten, TranslatorExtension.Translate(MiplBlendMode.Lighten.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.Screen, TranslatorExtension.Translate(MiplBlendMode.Screen.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new MenuSelectableItem(MiplBlendMode.Overlay, TranslatorExtension.Translate(MiplBlendMode.Overlay.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.SoftLight, TranslatorExtension.Translate(MiplBlendMode.SoftLight.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.HardLight, TranslatorExtension.Translate(MiplBlendMode.HardLight.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new MenuSelectableItem(MiplBlendMode.Difference, TranslatorExtension.Translate(MiplBlendMode.Difference.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.Subtract, TranslatorExtension.Translate(MiplBlendMode.Subtract.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new MenuSelectableItem(MiplBlendMode.Hue, TranslatorExtension.Translate(MiplBlendMode.Hue.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.Color, TranslatorExtension.Translate(MiplBlendMode.Color.ToString()), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSelectableItem(MiplBlendMode.Luminosity, TranslatorExtension.Translate(MiplBlendMode.Luminosity.ToString()), SetBlendModeCommand, PreviewBlendCommand)
            };
        }
    }
}
