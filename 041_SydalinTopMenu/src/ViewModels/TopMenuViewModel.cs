using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.PanelsVisibility;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Licensing.Models;
using Common.Localizer;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Plugin;
using Common.Plugin.Enums;
using Common.Settings;
using Sydalin.Core.Containers;
using Sydalin.TopMenu.Models;

using Prism.Commands;
using Prism.Events;

using System.Windows;
using System.Windows.Media;

using MessageBox = System.Windows.MessageBox;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Globalization;

namespace Sydalin.TopMenu.ViewModels
{
    /// <summary>
    /// Class TopMenuViewModel.
    /// Implements the <see cref="Common.MVVM.ObservableItem" />
    /// </summary>
    /// <seealso cref="Common.MVVM.ObservableItem" />
    public class TopMenuViewModel : ObservableItem
    {
        #region Private Members
        /// <summary>
        /// The is plugin mode
        /// </summary>
        private bool _isPluginMode;

        /// <summary>
        /// The file name
        /// </summary>
        private string _fileName;

        /// <summary>
        /// The is clipping visible
        /// </summary>
        private bool _isClippingVisible;

        /// <summary>
        /// The is compare visible
        /// </summary>
        private bool _isCompareVisible;

        /// <summary>
        /// The languages
        /// </summary>
        private ObservableCollection<MenuItem> _languages;

        /// <summary>
        /// The background colors
        /// </summary>
        private ObservableCollection<MenuItem> _backgroundColors;

        /// <summary>
        /// The fix lens correction checked
        /// </summary>
        private bool _fixLensCorrectionChecked;

        /// <summary>
        /// The remove chromatic aberration checked
        /// </summary>
        private bool _removeChromaticAberrationChecked;

        /// <summary>
        /// The defringechecked
        /// </summary>
        private bool _defringechecked;

        /// <summary>
        /// The layers panel item menu header
        /// </summary>
        private string _layersPanelItemMenuHeader;

        /// <summary>
        /// The histogram panel item menu header
        /// </summary>
        private string _histogramPanelItemMenuHeader;

        /// <summary>
        /// The image information item menu header
        /// </summary>
        private string _imageInfoItemMenuHeader;

        /// <summary>
        /// The presets menu item header
        /// </summary>
        private string _presetsMenuItemHeader;

        /// <summary>
        /// The toolbar menu item header
        /// </summary>
        private string _toolbarMenuItemHeader;

        /// <summary>
        /// All toolbar menu item header
        /// </summary>
        private string _allToolbarMenuItemHeader;

        /// <summary>
        /// The about menu lable
        /// </summary>
        private string _aboutMenuLable;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The file menu model
        /// </summary>
        private FileMenuModel _fileMenuModel;

        /// <summary>
        /// The help menu model
        /// </summary>
        private HelpMenuModel _helpMenuModel;

        /// <summary>
        /// The filters menu model
        /// </summary>
        private FiltersMenuModel _filtersMenuModel;

        /// <summary>
        /// The layers menu model
        /// </summary>
        private LayersMenuModel _layersMenuModel;

        /// <summary>
        /// The tools menu model
        /// </summary>
        private ToolsMenuModel _toolsMenuModel;

        /// <summary>
        /// The mask menu model
        /// </summary>
        private MaskMenuModel _maskMenuModel;

        /// <summary>
        /// The edit menu model
        /// </summary>
        private EditMenuModel _editMenuModel;

        /// <summary>
        /// The telmenia account menu model
        /// </summary>
        private TelmeniaAccountMenuModel _telmeniaAccountMenuModel;

        /// <summary>
        /// The window menu model
        /// </summary>
        private WindowMenuModel _windowMenuModel;

        /// <summary>
        /// The image menu model
        /// </summary>
        private ImageMenuModel _imageMenuModel;

        /// <summary>
        /// The view menu model
        /// </summary>
        private ViewMenuModel _viewMenuModel;

        /// <summary>
        /// The top menu model
        /// </summary>
        private TopMenuModel _topMenuModel;

        /// <summary>
        /// The activate command
        /// </summary>
        private DelegateCommand _activateCommand;

        /// <summary>
        /// The open files command
        /// </summary>
        private DelegateCommand _openFilesCommand;

        /// <summary>
        /// The save document command
        /// </summary>
        private DelegateCommand _saveDocumentCommand;

        /// <summary>
        /// The add custom preset pack command
        /// </summary>
        private DelegateCommand _addCustomPresetPackCommand;

        /// <summary>
        /// The install plugin command
        /// </summary>
        private DelegateCommand _installPluginCommand;

        /// <summary>
        /// The select language command
        /// </summary>
        private DelegateCommand<CultureInfo> _selectLanguageCommand;

        /// <summary>
        /// The export files command
        /// </summary>
        private DelegateCommand _exportFilesCommand;

        /// <summary>
        /// The batch processing
        /// </summary>
        private DelegateCommand _batchProcessing;

        /// <summary>
        /// The print command
        /// </summary>
        private DelegateCommand _printCommand;

        /// <summary>
        /// The exit command
        /// </summary>
        private DelegateCommand _exitCommand;

        /// <summary>
        /// The show workspaces folder command
        /// </summary>
        private DelegateCommand _showWorkspacesFolderCommand;

        /// <summary>
        /// The show presets folder command
        /// </summary>
        private DelegateCommand _showPresetsFolderCommand;

        /// <summary>
        /// The undo history command
        /// </summary>
        private DelegateCommand _undoHistoryCommand;

        /// <summary>
        /// The redo history command
        /// </summary>
        private DelegateCommand _redoHistoryCommand;

        /// <summary>
        /// The add adjustment layer command
        /// </summary>
        private DelegateCommand _addAdjustmentLayerCommand;

        /// <summary>
        /// The add image layer command
        /// </summary>
        private DelegateCommand _addImageLayerCommand;

        /// <summary>
        /// The add stamped layer command
        /// </summary>
        private DelegateCommand _addStampedLayerCommand;

        /// <summary>
        /// The add merge all layer command
        /// </summary>
        private DelegateCommand _addMergeAllLayerCommand;

        /// <summary>
        /// The add merge visible layer command
        /// </summary>
        private DelegateCommand _addMergeVisibleLayerCommand;

        /// <summary>
        /// The navigate on brush mode command
        /// </summary>
        private DelegateCommand _navigateOnBrushModeCommand;

        /// <summary>
        /// The navigate on gradient mode command
        /// </summary>
        private DelegateCommand _navigateOnGradientModeCommand;

        /// <summary>
        /// The navigate on radial mode command
        /// </summary>
        private DelegateCommand _navigateOnRadialModeCommand;

        /// <summary>
        /// The navigate on crop mode command
        /// </summary>
        private DelegateCommand _navigateOnCropModeCommand;

        /// <summary>
        /// The navigate on clone mode command
        /// </summary>
        private DelegateCommand _navigateOnCloneModeCommand;

        /// <summary>
        /// The navigate on erase mode command
        /// </summary>
        private DelegateCommand _navigateOnEraseModeCommand;

        /// <summary>
        /// The navigate on transform mode command
        /// </summary>
        private DelegateCommand _navigateOnTransformModeCommand;

        /// <summary>
        /// The fill mask command
        /// </summary>
        private DelegateCommand _fillMaskCommand;

        /// <summary>
        /// The copy mask command
        /// </summary>
        private DelegateCommand _copyMaskCommand;

        /// <summary>
        /// The paste mask command
        /// </summary>
        private DelegateCommand _pasteMaskCommand;

        /// <summary>
        /// The check for updates command
        /// </summary>
        private DelegateCommand _checkForUpdatesCommand;

        /// <summary>
        /// The open user guide command
        /// </summary>
        private DelegateCommand _openUserGuideCommand;

        /// <summary>
        /// The open video tutorials command
        /// </summary>
        private DelegateCommand _openVideoTutorialsCommand;

        /// <summary>
        /// The open telmenia blog command
        /// </summary>
        private DelegateCommand _openTelmeniaBlogCommand;

        /// <summary>
        /// The open about window command
        /// </summary>
        private DelegateCommand _openAboutWindowCommand;

        /// <summary>
        /// The create preset command
        /// </summary>
        private DelegateCommand _createPresetCommand;

        /// <summary>
        /// The collapse all command
        /// </summary>
        private DelegateCommand _collapseAllCommand;

        /// <summary>
        /// The reset all command
        /// </summary>
        private DelegateCommand _resetAllCommand;

        /// <summary>
        /// The expand all command
        /// </summary>
        private DelegateCommand _expandAllCommand;

        /// <summary>
        /// The minimize command
        /// </summary>
        private DelegateCommand _minimizeCommand;

        /// <summary>
        /// The zoom command
        /// </summary>
        private DelegateCommand _zoomCommand;

        /// <summary>
        /// The log in command
        /// </summary>
        private DelegateCommand _logInCommand;

        /// <summary>
        /// The quick access command
        /// </summary>
        private DelegateCommand _quickAccessCommand;

        /// <summary>
        /// The my software command
        /// </summary>
        private DelegateCommand _mySoftwareCommand;

        /// <summary>
        /// The refer earn command
        /// </summary>
        private DelegateCommand _referEarnCommand;

        /// <summary>
        /// The photo contests command
        /// </summary>
        private DelegateCommand _photoContestsCommand;

        /// <summary>
        /// The exclusive videos command
        /// </summary>
        private DelegateCommand _exclusiveVideosCommand;

        /// <summary>
        /// The contact telmenia command
        /// </summary>
        private DelegateCommand _contactTelmeniaCommand;

        /// <summary>
        /// The rotate cw
        /// </summary>
        private DelegateCommand _rotateCW;

        /// <summary>
        /// The rotate CCW
        /// </summary>
        private DelegateCommand _rotateCCW;

        /// <summary>
        /// The flip vertical
        /// </summary>
        private DelegateCommand _flipVertical;

        /// <summary>
        /// The flip horizontal
        /// </summary>
        private DelegateCommand _flipHorizontal;

        /// <summary>
        /// The fix lens distortion
        /// </summary>
        private DelegateCommand<bool?> _fixLensDistortion;

        /// <summary>
        /// The remove chromatic aberration
        /// </summary>
        private DelegateCommand<bool?> _removeChromaticAberration;

        /// <summary>
        /// The defringe
        /// </summary>
        private DelegateCommand<bool?> _defringe;

        /// <summary>
        /// The fit to screen command
        /// </summary>
        private DelegateCommand _fitToScreenCommand;

        /// <summary>
        /// The zoom100 command
        /// </summary>
        private DelegateCommand _zoom100Command;

        /// <summary>
        /// The zoom in command
        /// </summary>
        private DelegateCommand _zoomInCommand;

        /// <summary>
        /// The zoom out command
        /// </summary>
        private DelegateCommand _zoomOutCommand;

        /// <summary>
        /// The compare command
        /// </summary>
        private DelegateCommand _compareCommand;

        /// <summary>
        /// The full screen preview command
        /// </summary>
        private DelegateCommand _fullScreenPreviewCommand;

        /// <summary>
        /// The show hide panels command
        /// </summary>
        private DelegateCommand _showHidePanelsCommand;

        /// <summary>
        /// The show hide presets panel command
        /// </summary>
        private DelegateCommand _showHidePresetsPanelCommand;

        /// <summary>
        /// The show hide right panel command
        /// </summary>
        private DelegateCommand _showHideRightPanelCommand;

        /// <summary>
        /// The show hide layers panel command
        /// </summary>
        private DelegateCommand _showHideLayersPanelCommand;

        /// <summary>
        /// The show hide histogram panel
        /// </summary>
        private DelegateCommand _showHideHistogramPanel;

        /// <summary>
        /// The background command
        /// </summary>
        private DelegateCommand<SolidColorBrush> _backgroundCommand;

        /// <summary>
        /// The show hide image information command
        /// </summary>
        private DelegateCommand _showHideImageInfoCommand;

        /// <summary>
        /// The show clipping command
        /// </summary>
        private DelegateCommand _showClippingCommand;

        private bool _topMenuEnabled = true;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TopMenuViewModel" /> class.
        /// </summary>
        /// <param name="imageReader">The image reader.</param>
        /// <param name="textureLoader">The texture loader.</param>
        /// <param name="container">The container.</param>
        public TopMenuViewModel(IImageReaderWrapper imageReader, ITextureLoader textureLoader, SydalinContainer container)
        {
            Init(imageReader, textureLoader, container);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the activate command.
        /// </summary>
        /// <value>The activate command.</value>
        public DelegateCommand ActivateCommand
        {
            // Commands are created on first access and cached. Later reads return the same
            // instance, so the delegates wired in Init keep pointing at the bound command.
            get { return _activateCommand ?? (_activateCommand = new DelegateCommand(ActivateApp, GetCanActivateApp)); }
        }

        /// <summary>
        /// Gets the open files command.
        /// </summary>
        /// <value>The open files command.</value>
        public DelegateCommand OpenFilesCommand
        {
            get { return _openFilesCommand ?? (_openFilesCommand = new DelegateCommand(_fileMenuModel.OpenFiles, _fileMenuModel.GetCanOpenFiles)); }
        }

        /// <summary>
        /// Gets the save document command.
        /// </summary>
        /// <value>The save document command.</value>
        public DelegateCommand SaveDocumentCommand
        {
            get { return _saveDocumentCommand ?? (_saveDocumentCommand = new DelegateCommand(_fileMenuModel.SaveDocument, _fileMenuModel.GetCanSaveDocument)); }
        }

        /// <summary>
        /// Returns true if Activate button is visible, false otherwise.
        /// </summary>
        /// <value><c>true</c> if this instance is activate visible; otherwise, <c>false</c>.</value>
        public bool IsActivateVisible
        {
            // This uses the same predicate as the command's can-execute check, so the button's
            // visibility and the command's enabled state agree. OnTrialChanged refreshes both.
            get { return GetCanActivateApp(); }
        }

        /// <summary>
        /// Gets the add custom preset pack command.
        /// </summary>
        /// <value>The add custom preset pack command.</value>
        public DelegateCommand AddCustomPresetPackCommand
        {
            get { return _addCustomPresetPackCommand ?? (_addCustomPresetPackCommand = new DelegateCommand(_fileMenuModel.AddCustomPresetPack)); }
        }

        /// <summary>
        /// Gets the exit command.
        /// </summary>
        /// <value>The exit command.</value>
        public DelegateCommand ExitCommand
        {
            get { return _exitCommand ?? (_exitCommand = new DelegateCommand(_fileMenuModel.Exit)); }
        }

        /// <summary>
        /// Gets the export command.
        /// </summary>
        /// <value>The export command.</value>
        public DelegateCommand ExportCommand
        {
            get { return _exportFilesCommand ?? (_exportFilesCommand = new DelegateCommand(_fileMenuModel.Export, _fileMenuModel.GetCanExecuteDocumentCommand)); }
        }

        /// <summary>
        /// Gets the print command.
        /// </summary>
        /// <value>The print command.</value>
        public DelegateCommand PrintCommand
        {
            get { return _printCommand ?? (_printCommand = new DelegateCommand(_fileMenuModel.Print, _fileMenuModel.GetCanPrintCommand)); }
        }

        /// <summary>
        /// Gets the install plugin command.
        /// </summary>
        /// <value>The install plugin command.</value>
        public DelegateCommand InstallPluginCommand
        {
            get { return _installPluginCommand ?? (_installPluginCommand = new DelegateCommand(_fileMenuModel.ShowPluginInstallView, _fileMenuModel.GetCanShowPluginInstallView)); }
        }

        /// <summary>
        /// Gets the select language command.
        /// </summary>
        /// <value>The select language command.</value>
        public DelegateCommand<CultureInfo> SelectLanguageCommand
        {
            get { return _selectLanguageCommand ?? (_selectLanguageCommand = new DelegateCommand<CultureInfo>(SelectLanguageCommandExecute)); }
        }

        /// <summary>
        /// Gets the batch processing command.
        /// </summary>
        /// <value>The batch processing command.</value>
        public DelegateCommand BatchProcessingCommand
        {
            get { return _batchProcessing ?? (_batchProcessing = new DelegateCommand(_fileMenuModel.BatchProcessing, _fileMenuModel.GetCanBatchProcessing)); }
        }

        /// <summary>
        /// Gets the show workspaces folder command.
        /// </summary>
        /// <value>The show workspaces folder command.</value>
        public DelegateCommand ShowWorkspacesFolderCommand
        {
            get { return _showWorkspacesFolderCommand ?? (_showWorkspacesFolderCommand = new DelegateCommand(_fileMenuModel.ShowWorkspacesFolder)); }
        }

        /// <summary>
        /// Gets the show presets folder command.
        /// </summary>
        /// <value>The show presets folder command.</value>
        public DelegateCommand ShowPresetsFolderCommand
        {
            get { return _showPresetsFolderCommand ?? (_showPresetsFolderCommand = new DelegateCommand(_fileMenuModel.ShowPresetsFolder)); }
        }

        /// <summary>
        /// Gets the undo history command.
        /// </summary>
        /// <value>The undo history command.</value>
        public DelegateCommand UndoHistoryCommand
        {
            get { return _undoHistoryCommand ?? (_undoHistoryCommand = new DelegateCommand(_editMenuModel.UndoInHistory, _editMenuModel.GetCanUndoInHistory)); }
        }

        /// <summary>
        /// Gets the redo history command.
        /// </summary>
        /// <value>The redo history command.</value>
        public DelegateCommand RedoHistoryCommand
        {
            get { return _redoHistoryCommand ?? (_redoHistoryCommand = new DelegateCommand(_editMenuModel.RedoInHistory, _editMenuModel.GetCanRedoInHistory)); }
        }

        /// <summary>
        /// Gets the add adjustment layer command.
        /// </summary>
        /// <value>The add adjustment layer command.</value>
        public DelegateCommand AddAdjustmentLayerCommand
        {
            get { return _addAdjustmentLayerCommand ?? (_addAdjustmentLayerCommand = new DelegateCommand(_layersMenuModel.AddAdjustmentLayer, _layersMenuModel.GetCanAddAdjustmentLayer)); }
        }

        /// <summary>
        /// Gets the add image layer command.
        /// </summary>
        /// <value>The add image layer command.</value>
        public DelegateCommand AddImageLayerCommand
        {
            get { return _addImageLayerCommand ?? (_addImageLayerCommand = new DelegateCommand(AddImageLayerCommandExecute, _layersMenuModel.GetCanAddImageLayer)); }
        }

        /// <summary>
        /// Gets the add stamped layer command.
        /// </summary>
        /// <value>The add stamped layer command.</value>
        public DelegateCommand AddStampedLayerCommand
        {
            get { return _addStampedLayerCommand ?? (_addStampedLayerCommand = new DelegateCommand(_layersMenuModel.AddStampedLayer, _layersMenuModel.GetCanAddStampedLayer)); }
        }

        /// <summary>
        /// Gets the add merge all layer command.
        /// </summary>
        /// <value>The add merge all layer command.</value>
        public DelegateCommand AddMergeAllLayerCommand
        {
            get { return _addMergeAllLayerCommand ?? (_addMergeAllLayerCommand = new DelegateCommand(_layersMenuModel.AddMergeAllLayer, _layersMenuModel.GetCanAddMergeAllLayer)); }
        }

        /// <summary>
        /// Gets the add merge visible layer command.
        /// </summary>
        /// <value>The add merge visible layer command.</value>
        public DelegateCommand AddMergeVisibleLayerCommand
        {
            get { return _addMergeVisibleLayerCommand ?? (_addMergeVisibleLayerCommand = new DelegateCommand(_layersMenuModel.AddMergeVisibleLayer, _layersMenuModel.GetCanAddMergeVisibleLayer)); }
        }

        /// <summary>
        /// Gets the create preset command.
        /// </summary>
        /// <value>The create preset command.</value>
        public DelegateCommand CreatePresetCommand
        {
            get { return _createPresetCommand ?? (_createPresetCommand = new DelegateCommand(_filtersMenuModel.CreatePreset, _filtersMenuModel.GetCanCreatePreset)); }
        }

        /// <summary>
        /// Gets the collapse all command.
        /// </summary>
        /// <value>The collapse all command.</value>
        public DelegateCommand CollapseAllCommand
        {
            get { return _collapseAllCommand ?? (_collapseAllCommand = new DelegateCommand(_filtersMenuModel.CollapseAll, _filtersMenuModel.GetCanCollapseAll)); }
        }

        /// <summary>
        /// Gets the reset all command.
        /// </summary>
        /// <value>The reset all command.</value>
        public DelegateCommand ResetAllCommand
        {
            get { return _resetAllCommand ?? (_resetAllCommand = new DelegateCommand(_filtersMenuModel.ResetAll, _filtersMenuModel.GetCanResetAll)); }
        }

        /// <summary>
        /// Gets the expand all command.
        /// </summary>
        /// <value>The expand all command.</value>
        public DelegateCommand ExpandAllCommand
        {
            get { return _expandAllCommand ?? (_expandAllCommand = new DelegateCommand(_filtersMenuModel.ExpandAll, _filtersMenuModel.GetCanExpandeAll)); }
        }

        /// <summary>
        /// Gets the navigate on brush mode command.
        /// </summary>
        /// <value>The navigate on brush mode command.</value>
        public DelegateCommand NavigateOnBrushModeCommand
        {
            get { return _navigateOnBrushModeCommand ?? (_navigateOnBrushModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnBrushMode, _toolsMenuModel.GetCanNavigateOnBrushMode)); }
        }

        /// <summary>
        /// Gets the navigate on gradient mode command.
        /// </summary>
        /// <value>The navigate on gradient mode command.</value>
        public DelegateCommand NavigateOnGradientModeCommand
        {
            get { return _navigateOnGradientModeCommand ?? (_navigateOnGradientModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnGradientMode, _toolsMenuModel.GetCanNavigateOnGradientMode)); }
        }

        /// <summary>
        /// Gets the navigate on radial mode command.
        /// </summary>
        /// <value>The navigate on radial mode command.</value>
        public DelegateCommand NavigateOnRadialModeCommand
        {
            get { return _navigateOnRadialModeCommand ?? (_navigateOnRadialModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnRadialMode, _toolsMenuModel.GetCanNavigateOnRadialMode)); }
        }

        /// <summary>
        /// Gets the navigate on crop mode command.
        /// </summary>
        /// <value>The navigate on crop mode command.</value>
        public DelegateCommand NavigateOnCropModeCommand
        {
            get { return _navigateOnCropModeCommand ?? (_navigateOnCropModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnCropMode, _toolsMenuModel.GetCanNavigateOnCropMode)); }
        }

        /// <summary>
        /// Gets the navigate on clone mode command.
        /// </summary>
        /// <value>The navigate on clone mode command.</value>
        public DelegateCommand NavigateOnCloneModeCommand
        {
            get { return _navigateOnCloneModeCommand ?? (_navigateOnCloneModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnCloneMode, _toolsMenuModel.GetCanNavigateOnCloneMode)); }
        }

        /// <summary>
        /// Gets the navigate on erase mode command.
        /// </summary>
        /// <value>The navigate on erase mode command.</value>
        public DelegateCommand NavigateOnEraseModeCommand
        {
            get { return _navigateOnEraseModeCommand ?? (_navigateOnEraseModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnEraseMode, _toolsMenuModel.GetCanNavigateOnEraseMode)); }
        }

        /// <summary>
        /// Gets the navigate on transfrom mode command.
        /// </summary>
        /// <value>The navigate on transfrom mode command.</value>
        public DelegateCommand NavigateOnTransfromModeCommand
        {
            get { return _navigateOnTransformModeCommand ?? (_navigateOnTransformModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnTransformMode, _toolsMenuModel.GetCanNavigateOnTransformMode)); }
        }

        /// <summary>
        /// Gets the fill mask command.
        /// </summary>
        /// <value>The fill mask command.</value>
        public DelegateCommand FillMaskCommand
        {
            get { return _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(_maskMenuModel.FillMask, _maskMenuModel.GetCanFillMask)); }
        }

        /// <summary>
        /// Gets the copy mask command.
        /// </summary>
        /// <value>The copy mask command.</value>
        public DelegateCommand CopyMaskCommand
        {
            get { return _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(_maskMenuModel.CopyMask, _maskMenuModel.GetCanCopyMask)); }
        }

        /// <summary>
        /// Gets the paste mask command.
        /// </summary>
        /// <value>The paste mask command.</value>
        public DelegateCommand PasteMaskCommand
        {
            get { return _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(_maskMenuModel.PasteMask, _maskMenuModel.GetCanPasteMask)); }
        }

        /// <summary>
        /// Gets the check for updates command.
        /// </summary>
        /// <value>The check for updates command.</value>
        public DelegateCommand CheckForUpdatesCommand
        {
            get { return _checkForUpdatesCommand ?? (_checkForUpdatesCommand = new DelegateCommand(_helpMenuModel.CheckForUpdates)); }
        }

        /// <summary>
        /// Gets the open user guide command.
        /// </summary>
        /// <value>The open user guide command.</value>
        public DelegateCommand OpenUserGuideCommand
        {
            get { return _openUserGuideCommand ?? (_openUserGuideCommand = new DelegateCommand(_helpMenuModel.OpenUserGuide)); }
        }

        /// <summary>
        /// Gets the open video tutorials command.
        /// </summary>
        /// <value>The open video tutorials command.</value>
        public DelegateCommand OpenVideoTutorialsCommand
        {
            get { return _openVideoTutorialsCommand ?? (_openVideoTutorialsCommand = new DelegateCommand(_helpMenuModel.OpenVideoTutorials)); }
        }

        /// <summary>
        /// Gets the open telmenia blog command.
        /// </summary>
        /// <value>The open telmenia blog command.</value>
        public DelegateCommand OpenTelmeniaBlogCommand
        {
            get { return _openTelmeniaBlogCommand ?? (_openTelmeniaBlogCommand = new DelegateCommand(_helpMenuModel.OpenTelmeniaBlog)); }
        }

        /// <summary>
        /// Gets the open about window command.
        /// </summary>
        /// <value>The open about window command.</value>
        public DelegateCommand OpenAboutWindowCommand
        {
            get { return _openAboutWindowCommand ?? (_openAboutWindowCommand = new DelegateCommand(_helpMenuModel.OpenAboutWindow)); }
        }

        /// <summary>
        /// Gets the minimize command.
        /// </summary>
        /// <value>The minimize command.</value>
        public DelegateCommand MinimizeCommand
        {
            get { return _minimizeCommand ?? (_minimizeCommand = new DelegateCommand(_windowMenuModel.Minimize)); }
        }

        /// <summary>
        /// Gets the zoom command.
        /// </summary>
        /// <value>The zoom command.</value>
        public DelegateCommand ZoomCommand
        {
            get { return _zoomCommand ?? (_zoomCommand = new DelegateCommand(_windowMenuModel.Zoom)); }
        }

        /// <summary>
        /// Gets the log in command.
        /// </summary>
        /// <value>The log in command.</value>
        public DelegateCommand LogInCommand
        {
            get { return _logInCommand ?? (_logInCommand = new DelegateCommand(_telmeniaAccountMenuModel.LogIn)); }
        }

        /// <summary>
        /// Gets the quick access command.
        /// </summary>
        /// <value>The quick access command.</value>
        public DelegateCommand QuickAccessCommand
        {
            get { return _quickAccessCommand ?? (_quickAccessCommand = new DelegateCommand(_telmeniaAccountMenuModel.QuickAccess)); }
        }

        /// <summary>
        /// Gets the my software command.
        /// </summary>
        /// <value>The my software command.</value>
        public DelegateCommand MySoftwareCommand
        {
            get { return _mySoftwareCommand ?? (_mySoftwareCommand = new DelegateCommand(_telmeniaAccountMenuModel.MySoftware)); }
        }

        /// <summary>
        /// Gets the refer earn command.
        /// </summary>
        /// <value>The refer earn command.</value>
        public DelegateCommand ReferEarnCommand
        {
            get { return _referEarnCommand ?? (_referEarnCommand = new DelegateCommand(_telmeniaAccountMenuModel.ReferEarn)); }
        }

        /// <summary>
        /// Gets the photo contests command.
        /// </summary>
        /// <value>The photo contests command.</value>
        public DelegateCommand PhotoContestsCommand
        {
            get { return _photoContestsCommand ?? (_photoContestsCommand = new DelegateCommand(_telmeniaAccountMenuModel.PhotoContests)); }
        }

        /// <summary>
        /// Gets the exclusive videos command.
        /// </summary>
        /// <value>The exclusive videos command.</value>
        public DelegateCommand ExclusiveVideosCommand
        {
            get { return _exclusiveVideosCommand ?? (_exclusiveVideosCommand = new DelegateCommand(_telmeniaAccountMenuModel.ExclusiveVideos)); }
        }

        /// <summary>
        /// Gets the contact telmenia command.
        /// </summary>
        /// <value>The contact telmenia command.</value>
        public DelegateCommand ContactTelmeniaCommand
        {
            get { return _contactTelmeniaCommand ?? (_contactTelmeniaCommand = new DelegateCommand(_telmeniaAccountMenuModel.ContactTelmenia)); }
        }

        /// <summary>
        /// Gets the rotate cw.
        /// </summary>
        /// <value>The rotate cw.</value>
        public DelegateCommand RotateCW
        {
            get { return _rotateCW ?? (_rotateCW = new DelegateCommand(_imageMenuModel.RotateCW, _imageMenuModel.GetCanRotateCW)); }
        }

        /// <summary>
        /// Gets the rotate CCW.
        /// </summary>
        /// <value>The rotate CCW.</value>
        public DelegateCommand RotateCCW
        {
            get { return _rotateCCW ?? (_rotateCCW = new DelegateCommand(_imageMenuModel.RotateCCW, _imageMenuModel.GetCanRotateCCW)); }
        }

        /// <summary>
        /// Gets the flip vertical.
        /// </summary>
        /// <value>The flip vertical.</value>
        public DelegateCommand FlipVertical
        {
            get { return _flipVertical ?? (_flipVertical = new DelegateCommand(_imageMenuModel.FlipVertical, _imageMenuModel.GetCanFlipVertical)); }
        }

        /// <summary>
        /// Gets the flip horizontal.
        /// </summary>
        /// <value>The flip horizontal.</value>
        public DelegateCommand FlipHorizontal
        {
            get { return _flipHorizontal ?? (_flipHorizontal = new DelegateCommand(_imageMenuModel.FlipHorizontal, _imageMenuModel.GetCanFlipHorizontal)); }
        }

        /// <summary>
        /// Gets the fix lens distortion.
        /// </summary>
        /// <value>The fix lens distortion.</value>
        public DelegateCommand<bool?> FixLensDistortion
        {
            get { return _fixLensDistortion ?? (_fixLensDistortion = new DelegateCommand<bool?>(_imageMenuModel.FixLensDistortion)); }
        }

        /// <summary>
        /// Gets the remove chromatic aberration.
        /// </summary>
        /// <value>The remove chromatic aberration.</value>
        public DelegateCommand<bool?> RemoveChromaticAberration
        {
            get { return _removeChromaticAberration ?? (_removeChromaticAberration = new DelegateCommand<bool?>(_imageMenuModel.RemoveChromaticAberration)); }
        }

        /// <summary>
        /// Gets the defringe.
        /// </summary>
        /// <value>The defringe.</value>
        public DelegateCommand<bool?> Defringe
        {
            get { return _defringe ?? (_defringe = new DelegateCommand<bool?>(_imageMenuModel.Defringe)); }
        }

        /// <summary>
        /// Gets the fit to screen command.
        /// </summary>
        /// <value>The fit to screen command.</value>
        public DelegateCommand FitToScreenCommand
        {
            get { return _fitToScreenCommand ?? (_fitToScreenCommand = new DelegateCommand(_viewMenuModel.FitToScreen, _viewMenuModel.GetCanFitToScreen)); }
        }

        /// <summary>
        /// Gets the zoom100 command.
        /// </summary>
        /// <value>The zoom100 command.</value>
        public DelegateCommand Zoom100Command
        {
            get { return _zoom100Command ?? (_zoom100Command = new DelegateCommand(_viewMenuModel.Zoom100, _viewMenuModel.GetCanZoom100)); }
        }

        /// <summary>
        /// Gets the zoom in command.
        /// </summary>
        /// <value>The zoom in command.</value>
        public DelegateCommand ZoomInCommand
        {
            get { return _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(_viewMenuModel.ZoomIn, _viewMenuModel.GetCanZoomIn)); }
        }

        /// <summary>
        /// Gets the zoom out command.
        /// </summary>
        /// <value>The zoom out command.</value>
        public DelegateCommand ZoomOutCommand
        {
            get { return _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(_viewMenuModel.ZoomOut, _viewMenuModel.GetCanZoomOut)); }
        }

        /// <summary>
        /// Gets the compare command.
        /// </summary>
        /// <value>The compare command.</value>
        public DelegateCommand CompareCommand
        {
            get { return _compareCommand ?? (_compareCommand = new DelegateCommand(_viewMenuModel.Compare, _viewMenuModel.GetCanCompare)); }
        }

        /// <summary>
        /// Gets the full screen preview command.
        /// </summary>
        /// <value>The full screen preview command.</value>
        public DelegateCommand FullScreenPreviewCommand
        {
            get { return _fullScreenPreviewCommand ?? (_fullScreenPreviewCommand = new DelegateCommand(_viewMenuModel.FullScreenView, _viewMenuModel.GetCanFullScreenView)); }
        }

        /// <summary>
        /// Gets the show hide panels command.
        /// </summary>
        /// <value>The show hide panels command.</value>
        public DelegateCommand ShowHidePanelsCommand
        {
            get { return _showHidePanelsCommand ?? (_showHidePanelsCommand = new DelegateCommand(_viewMenuModel.ShowHideAllToolbars, _viewMenuModel.GetCanShowHideAllToolbars)); }
        }

        /// <summary>
        /// Gets the show hide presets panel command.
        /// </summary>
        /// <value>The show hide presets panel command.</value>
        public DelegateCommand ShowHidePresetsPanelCommand
        {
            get { return _showHidePresetsPanelCommand ?? (_showHidePresetsPanelCommand = new DelegateCommand(_viewMenuModel.ShowHidePresetsPanel, _viewMenuModel.GetCanShowHidePresetsPanel)); }
        }

        /// <summary>
        /// Gets the show hide right panel command.
        /// </summary>
        /// <value>The show hide right panel command.</value>
        public DelegateCommand ShowHideRightPanelCommand
        {
            get { return _showHideRightPanelCommand ?? (_showHideRightPanelCommand = new DelegateCommand(_viewMenuModel.ShowHideRightPanel, _viewMenuModel.GetCanShowHideRightPanel)); }
        }

        /// <summary>
        /// Gets the show hide layers panel command.
        /// </summary>
        /// <value>The show hide layers panel command.</value>
        public DelegateCommand ShowHideLayersPanelCommand
        {
            get { return _showHideLayersPanelCommand ?? (_showHideLayersPanelCommand = new DelegateCommand(_viewMenuModel.ShowHideLayersPanel, _viewMenuModel.GetCanShowHideLayersPanel)); }
        }

        /// <summary>
        /// Gets the show hide histogram panel command.
        /// </summary>
        /// <value>The show hide histogram panel command.</value>
        public DelegateCommand ShowHideHistogramPanelCommand
        {
            get { return _showHideHistogramPanel ?? (_showHideHistogramPanel = new DelegateCommand(_viewMenuModel.ShowHideHistogram, _viewMenuModel.GetCanShowHideHistogram)); }
        }

        /// <summary>
        /// Gets the change background command.
        /// </summary>
        /// <value>The change background command.</value>
        public DelegateCommand<SolidColorBrush> ChangeBackgroundCommand
        {
            get { return _backgroundCommand ?? (_backgroundCommand = new DelegateCommand<SolidColorBrush>(_viewMenuModel.ChangeBackground, _viewMenuModel.GetCanChangeBackground)); }
        }

        /// <summary>
        /// Gets the show hide image information command.
        /// </summary>
        /// <value>The show hide image information command.</value>
        public DelegateCommand ShowHideImageInfoCommand
        {
            get { return _showHideImageInfoCommand ?? (_showHideImageInfoCommand = new DelegateCommand(_viewMenuModel.ShowHideImageInfo, _viewMenuModel.GetCanShowHideImageInfo)); }
        }

        /// <summary>
        /// Gets the show clipping command.
        /// </summary>
        /// <value>The show clipping command.</value>
        public DelegateCommand ShowClippingCommand
        {
            get { return _showClippingCommand ?? (_showClippingCommand = new DelegateCommand(_viewMenuModel.ShowClipping, _viewMenuModel.GetCanShowClipping)); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can fix lens distortion visible.
        /// </summary>
        /// <value><c>true</c> if this instance can fix lens distortion visible; otherwise, <c>false</c>.</value>
        public bool FixLensDistortionVisible
        {
            // The item is hidden in the Express edition whatever the image menu model reports.
            get { return _imageMenuModel.GetCanFixLensDistortion() && !ApplicationHelper.Instance.IsExpress; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can remove chromatic aberration visible.
        /// </summary>
        /// <value><c>true</c> if this instance can remove chromatic aberration visible; otherwise, <c>false</c>.</value>
        public bool RemoveChromaticAberrationVisible
        {
            get { return _imageMenuModel.GetCanRemoveChromaticAberration() && !ApplicationHelper.Instance.IsExpress; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can defringe visible.
        /// </summary>
        /// <value><c>true</c> if this instance can defringe visible; otherwise, <c>false</c>.</value>
        public bool DefringeVisible
        {
            get { return _imageMenuModel.GetCanDefringe() && !ApplicationHelper.Instance.IsExpress; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can lens correction visible.
        /// </summary>
        /// <value><c>true</c> if this instance can lens correction visible; otherwise, <c>false</c>.</value>
        public bool LensCorrectionMenuVisible
        {
            get { return FixLensDistortionVisible || RemoveChromaticAberrationVisible || DefringeVisible && !ApplicationHelper.Instance.IsExpress; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is fix lens distortion checked.
        /// </summary>
        /// <value><c>true</c> if this instance is fix lens distortion checked; otherwise, <c>false</c>.</value>
        public bool FixLensDistortionChecked
        {
            get { return _fixLensCorrectionChecked; }
            set
            {
                // The equality check avoids extra notifications when layer updates and parameter
                // events set the same value again.
                if (_fixLensCorrectionChecked != value)
                {
                    _fixLensCorrectionChecked = value;
                    RaisePropertyChanged(nameof(FixLensDistortionChecked));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is remove chromatic aberration checked.
        /// </summary>
        /// <value><c>true</c> if this instance is remove chromatic aberration checked; otherwise, <c>false</c>.</value>
        public bool RemoveChromaticAberrationChecked
        {
            get { return _removeChromaticAberrationChecked; }
            set
            {
                if (_removeChromaticAberrationChecked != value)
                {
                    _removeChromaticAberrationChecked = value;
                    RaisePropertyChanged(nameof(RemoveChromaticAberrationChecked));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is defringe checked.
        /// </summary>
        /// <value><c>true</c> if this instance is defringe checked; otherwise, <c>false</c>.</value>
        public bool DefringeChecked
        {
            get { return _defringechecked; }
            set
            {
                if (_defringechecked != value)
                {
                    _defringechecked = value;
                    RaisePropertyChanged(nameof(DefringeChecked));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is plugin mode.
        /// </summary>
        /// <value><c>true</c> if this instance is plugin mode; otherwise, <c>false</c>.</value>
        public bool IsPluginMode
        {
            get { return _isPluginMode; }
            set
            {
                if (_isPluginMode != value)
                {
                    _isPluginMode = value;
                    RaisePropertyChanged(nameof(IsPluginMode));
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the top menu enabled.
        /// </summary>
        /// <value>The top menu enabled.</value>
        public bool TopMenuEnabled
        {
            
            get => _topMenuEnabled;
            set
            {
                // Unlike the other setters, this one always raises the notification, even when the
                // value is unchanged.
                _topMenuEnabled = value;
                RaisePropertyChanged(nameof(TopMenuEnabled));
            }
        }
        public ObservableCollection<MenuItem> Languages
        {
            get { return _languages; }
            set
            {
                _languages = value;
                RaisePropertyChanged(nameof(Languages));
            }
        }
        public ObservableCollection<MenuItem> BackgroundColors
        {
            get { return _backgroundColors; }
            set
            {
                _backgroundColors = value;
                RaisePropertyChanged(nameof(BackgroundColors));
            }
        }

        public string LayersPanelItemMenuHeader
        {
            get { return _layersPanelItemMenuHeader; }
            set
            {
                if (_layersPanelItemMenuHeader != value)
                {
                    _layersPanelItemMenuHeader = value;
                    RaisePropertyChanged(nameof(LayersPanelItemMenuHeader));
                }
            }
        }

        public string HistogramPanelItemMenuHeader
        {
            get { return _histogramPanelItemMenuHeader; }
            set
            {
                if (_histogramPanelItemMenuHeader != value)
                {
                    _histogramPanelItemMenuHeader = value;
                    RaisePropertyChanged(nameof(HistogramPanelItemMenuHeader));
                }
            }
        }

        public string ImageInfoItemMenuHeader
        {
            get { return _imageInfoItemMenuHeader; }
            set
            {
                if (_imageInfoItemMenuHeader != value)
                {
                    _imageInfoItemMenuHeader = value;
                    RaisePropertyChanged(nameof(ImageInfoItemMenuHeader));
                }
            }
        }

        public string PresetsMenuItemHeader
        {
            get { return _presetsMenuItemHeader; }
            set
            {
                if (_presetsMenuItemHeader != value)
                {
                    _presetsMenuItemHeader = value;
                    RaisePropertyChanged(nameof(PresetsMenuItemHeader));
                }
            }
        }

        public string ToolbarMenuItemHeader
        {
            get { return _toolbarMenuItemHeader; }
            set
            {
                if (_toolbarMenuItemHeader != value)
                {
                    _toolbarMenuItemHeader = value;
                    RaisePropertyChanged(nameof(ToolbarMenuItemHeader));
                }
            }
        }

        public bool IsCompareVisible
        {
            get { return _isCompareVisible; }
            set
            {
                if (_isCompareVisible != value)
                {
                    _isCompareVisible = value;
                    RaisePropertyChanged(nameof(IsCompareVisible));
                }
            }
        }

        public bool IsClippingVisible
        {
            get { return _isClippingVisible; }
            set
            {
                if (_isClippingVisible != value)
                {
                    _isClippingVisible = value;
                    RaisePropertyChanged(nameof(IsClippingVisible));
                }
            }
        }

        public string AllToolbarMenuItemHeader
        {
            get { return _allToolbarMenuItemHeader; }
            set
            {
                if (_allToolbarMenuItemHeader != value)
                {
                    _allToolbarMenuItemHeader = value;
                    RaisePropertyChanged(nameof(AllToolbarMenuItemHeader));
                }
            }
        }

        public bool IsRotateItemsVisible
        {
            // This is evaluated on every read. This class never raises a change notification for
            // it.
            get { return GetRotateItemsVisibility(); }
        }
        public string AboutMenuLable
        {
            get { return _aboutMenuLable; }
        }
        public bool BatchEnabled
        {
            // Batch processing is always disabled in plugin mode, even when the permission is
            // granted.
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.BatchProcessing) && !IsPluginMode; }
        }
        public bool RightPanelEnabled
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel); }
        }
        public bool ToolsBesidesCropEnabled
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ToolsBesidesCrop); }
        }
        public bool SaveDocumentEnabled
        {
            // Saving is disabled when running as a Photoshop or BridgeStudio plugin, even when the
            // save permission is granted.
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.SaveDocument) && !IsPhotoshopMode; }
        }
        public bool IsShowFoldersVisible
        {
            // The folder items are shown in every edition except Express.
            get { return !ApplicationHelper.Instance.IsExpress; }
        }
        public bool IsInstallPluginsVisible
        {
            // Either preset import permission is enough, but plugin mode always hides the item.
            get { return (ApplicationHelper.Instance.IsEnabled(PermissionEnum.UserPresets) || ApplicationHelper.Instance.IsEnabled(PermissionEnum.UserPresets)) && !IsPluginMode; }
        }

        public bool IsPhotoshopMode
        {
                // Both the Photoshop and BridgeStudio plugins count as Photoshop mode.
                get { return PluginHelper.Instance.CurrentPlugin == PluginEnum.Photoshop || PluginHelper.Instance.CurrentPlugin == PluginEnum.BridgeStudio; }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Init module.
        /// </summary>
        private void Init(IImageReaderWrapper imageReader, ITextureLoader textureLoader, SydalinContainer container)
        {
            // The first five subscriptions use Prism's default thread option, so their handlers
            // run on the publishing thread. The rest are marshalled to the UI thread.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
            _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnLayerChanged);
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated);
            _eventAggregator.GetEvent<DevelopParametersChanged>().Subscribe(OnDevelopParamenersChanged);
            _eventAggregator.GetEvent<TrialChanged>().Subscribe(OnTrialChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Subscribe(OnLayersVisibilityChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ImageInfoVisibilityChangedEvent>().Subscribe(OnImageInfoVisibilityChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Subscribe(OnCompareVisibilityChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ClippingVisibilityChangedEvent>().Subscribe(OnClippingVisibilityChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PanelsVisibilityChanged>().Subscribe(OnAllToolbarsVisibilityChanged, ThreadOption.UIThread);
            // The menu models must exist before any command property is read. Each command getter
            // binds to a model's methods the first time it is accessed.
            _topMenuModel = new TopMenuModel(container);
            _fileMenuModel = new FileMenuModel();
            _helpMenuModel = new HelpMenuModel();
            _layersMenuModel = new LayersMenuModel(imageReader, textureLoader);
            _toolsMenuModel = new ToolsMenuModel();
            _maskMenuModel = new MaskMenuModel();
            _editMenuModel = new EditMenuModel(container);
            _filtersMenuModel = new FiltersMenuModel(container);
            _telmeniaAccountMenuModel = new TelmeniaAccountMenuModel();
            _windowMenuModel = new WindowMenuModel();
            _imageMenuModel = new ImageMenuModel();
            _viewMenuModel = new ViewMenuModel();
            // This is set before anything reads BatchEnabled or IsInstallPluginsVisible, which
            // both depend on plugin mode.
            IsPluginMode = _topMenuModel.IsPluginMode();
            // Building the language items reads SelectLanguageCommand, so that command is created
            // here. Every item shares the one instance.
            InitLanguages();
            // Building the background items reads ChangeBackgroundCommand, so that command is
            // created here and bound to the view menu model.
            InitBackgroundColors();
            // These headers are only a starting guess at panel visibility. The visibility-changed
            // events overwrite them once panels report their real state.
            SetDefaultViewMenuHeaders();
            // The lambdas look up the command only when the callback fires, so the command is
            // created at that point if it does not exist yet.
            _fileMenuModel.CanOpenFilesChanged = () => OpenFilesCommand.RaiseCanExecuteChanged();
            _fileMenuModel.CanSaveFilesChanged = () => SaveDocumentCommand.RaiseCanExecuteChanged();
            _fileMenuModel.CanShowPluginInstallViewChanged = () => InstallPluginCommand.RaiseCanExecuteChanged();
            // Adding a method group creates PrintCommand and ExportCommand now and binds to those
            // instances. This holds because each getter caches its command in a field and always
            // returns that same instance afterwards.
            _fileMenuModel.CanExecuteDocumentCommand += PrintCommand.RaiseCanExecuteChanged;
            _fileMenuModel.CanExecuteDocumentCommand += ExportCommand.RaiseCanExecuteChanged;
            _editMenuModel.CanCanUndoInHistoryChanged = () => UndoHistoryCommand.RaiseCanExecuteChanged();
            _editMenuModel.CanCanRedoInHistoryChanged = () => RedoHistoryCommand.RaiseCanExecuteChanged();
            // One callback per menu area refreshes every command of that area together.
            _layersMenuModel.EnabledAddLayersChanged = OnEnabledAddLayersChanged;
            _toolsMenuModel.EnabledToolsdChanged = OnEnabledToolsChanged;
            _maskMenuModel.EnabledMaskChanged = OnEnabledMaskChanged;
            _windowMenuModel.FileNameChanged = OnFileNameChanged;
            _viewMenuModel.EnabledViewsChanged = OnEnabledViewMenuChanged;
            _filtersMenuModel.CanExecuteCreatePresetCommand = () => CreatePresetCommand.RaiseCanExecuteChanged();
            _filtersMenuModel.CanExecuteResetAllCommand = () => ResetAllCommand.RaiseCanExecuteChanged();
            _filtersMenuModel.CanExecuteCollapseAllCommand = () => CollapseAllCommand.RaiseCanExecuteChanged();
            _filtersMenuModel.CanExecuteExpandAllCommand = () => ExpandAllCommand.RaiseCanExecuteChanged();
            _imageMenuModel.CanRotateCWChanged = () => RotateCW.RaiseCanExecuteChanged();
            _imageMenuModel.CanRotateCCWChanged = () => RotateCCW.RaiseCanExecuteChanged();
            _imageMenuModel.CanFlipHorizontalChanged = () => FlipHorizontal.RaiseCanExecuteChanged();
            _imageMenuModel.CanFlipVerticalChanged = () => FlipVertical.RaiseCanExecuteChanged();
            // This is translated once at start-up. A language change only takes effect after a
            // restart, so the label is never refreshed.
            _aboutMenuLable = TranslatorExtension.Translate("About <AppName>");
        }


        /// <summary>
        /// Called when [trial changed].
        /// </summary>
        private void OnTrialChanged()
        {
            // The visibility is computed on every read, so the view only re-reads it when this
            // notification is raised.
            RaisePropertyChanged(nameof(IsActivateVisible));
            _activateCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets a value indicating whether this instance can activate application.
        /// </summary>
        private bool GetCanActivateApp()
        {
            // Activation is offered only while the licence is a trial.
            return LicenseChecker.Instance.IsTrial;
        }

        /// <summary>
        /// Activates the application.
        /// </summary>
        private void ActivateApp()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Login);
        }

        /// <summary>
        /// Called when [background color changed].
        /// </summary>
        /// <param name="background">The background.</param>
        private void OnBackgroundColorChanged(SolidColorBrush background)
        {
            foreach (var item in BackgroundColors)
            {
                // Colours are compared by value, not by brush reference, so a brush from the event
                // matches the menu brush of the same colour. This expects every CommandParameter
                // to be the SolidColorBrush set in InitBackgroundColors.
                item.IsChecked = background.Color == (item.CommandParameter as SolidColorBrush).Color;
            }
        }

        private void OnCompareVisibilityChangedEvent(bool state)
        {
            IsCompareVisible = state;
        }

        private void OnHistogramVisibilityChangedEvent(bool state)
        {
            // When the panel is visible, the item offers to hide it, and the reverse when hidden.
            HistogramPanelItemMenuHeader = state ? _viewMenuModel.HideHistogramPanel : _viewMenuModel.ShowHistogramPanel;
        }

        private void OnAllToolbarsVisibilityChanged(bool state)
        {
            AllToolbarMenuItemHeader = state ? _viewMenuModel.HideAllToolbars : _viewMenuModel.ShowAllToolbars;
        }

        private void OnClippingVisibilityChangedEvent(bool state)
        {
            IsClippingVisible = state;
        }

        private void OnImageInfoVisibilityChangedEvent(bool state)
        {
            ImageInfoItemMenuHeader = state ? _viewMenuModel.HideImageInfoPanel : _viewMenuModel.ShowImageInfoPanel;
        }

        private void OnLayersVisibilityChangedEvent(bool state)
        {
            LayersPanelItemMenuHeader = state ? _viewMenuModel.HideLayersPanel : _viewMenuModel.ShowLayersPanel;
        }

        private void OnPresetsPanelVisibilityChanged(bool state)
        {
            PresetsMenuItemHeader = state ? _viewMenuModel.HidePresetsPanel : _viewMenuModel.ShowPresetsPanel;
        }

        private void OnRightPanelVisibilityChanged(bool state)
        {
            ToolbarMenuItemHeader = state ? _viewMenuModel.HideToolbar : _viewMenuModel.ShowToolbar;
        }

        /// <summary>
        /// Called when [develop paramen ers changed].
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private void OnDevelopParamenersChanged(DevelopParametersChangedParameters parameters)
        {
            // Any other parameter type is ignored and leaves the check marks unchanged.
            switch (parameters.Type)
            {
                case DevelopParametersEnum.FixLensDistortion:
                    // Any positive value counts as on. For example, 0.3 checks the item, while 0
                    // or a negative value clears it.
                    FixLensDistortionChecked = parameters.Value > 0;
                    break;
                case DevelopParametersEnum.RemoveChromaticAberration:
                    RemoveChromaticAberrationChecked = parameters.Value > 0;
                    break;
                case DevelopParametersEnum.Defringe:
                    DefringeChecked = parameters.Value > 0;
                    break;
            }
        }

        /// <summary>
        /// Called when [new document created].
        /// </summary>
        /// <param name="imageDocument">The image document.</param>
        private void OnNewDocumentCreated(IImageDocument imageDocument)
        {
            UpdateLensCorrectionItems(imageDocument.CurrentLayer);
        }

        /// <summary>
        /// Called when [layer changed].
        /// </summary>
        /// <param name="layer">The layer.</param>
        private void OnLayerChanged(ILayer layer)
        {
            UpdateLensCorrectionItems(layer);
        }

        /// <summary>
        /// Updates the lens correction items.
        /// </summary>
        /// <param name="layer">The layer.</param>
        private void UpdateLensCorrectionItems(ILayer layer)
        {
            // Visibility depends on the current layer through the image menu model, so it is
            // re-announced on every layer or document change.
            RaisePropertyChanged(nameof(FixLensDistortionVisible));
            RaisePropertyChanged(nameof(RemoveChromaticAberrationVisible));
            RaisePropertyChanged(nameof(DefringeVisible));
            RaisePropertyChanged(nameof(LensCorrectionMenuVisible));
            // With no layer, the visibility is still refreshed, but the check marks keep their
            // previous values.
            if (layer != null)
            {
                // This uses the same "greater than zero" rule as OnDevelopParamenersChanged, so
                // both paths agree on what checked means.
                FixLensDistortionChecked = layer.DevelopParameters.FixLensDistortion > 0;
                RemoveChromaticAberrationChecked = layer.DevelopParameters.RemoveChromaticAberration > 0;
                DefringeChecked = layer.DevelopParameters.Defringe > 0;
            }
        }

        /// <summary>
        /// Init lang packs collection.
        /// </summary>
        private void InitLanguages()
        {
            // The current culture marks which language item starts checked.
            var currentCulture = Translator.Instance.GetCurrentCulture();
            Languages = new ObservableCollection<MenuItem>();
            foreach (var culture in Translator.Instance.GetCultureInfos())
            {
                Languages.Add(new MenuItem()
                {
                    Header = culture.NativeName.ToFirstLetterUppercaseString(),
                    IsChecked = Equals(culture, currentCulture),
                    Command = SelectLanguageCommand,
                    CommandParameter = culture,
                });
            }
        }

        /// <summary>
        /// Init background colors collection.
        /// </summary>
        private void InitBackgroundColors()
        {
            BackgroundColors = new ObservableCollection<MenuItem>();
            var list = new BackgroundColorList();
            foreach (var color in list)
            {
                color.Name.Translate();
            }
            // This is the colour saved in settings. The matching list entry starts checked.
            var selectedColor = CommonSettings.Instance.GetSelectedBackgroundColor();
            foreach (var color in list)
            {
                BackgroundColors.Add(new MenuItem()
                {
                    Header = color.Name.Translate(),
                    IsChecked = color.Color.Color == selectedColor.Color,
                    Command = ChangeBackgroundCommand,
                    CommandParameter = color.Color
                });
            }
        }

        /// <summary>
        /// Sets the default view menu headers.
        /// </summary>
        private void SetDefaultViewMenuHeaders()
        {
            // The image info, layers and histogram items start with "hide" headers, which assumes
            // those panels are visible. Presets, toolbar and all-toolbars items start with "show"
            // headers, which assumes they are hidden.
            ImageInfoItemMenuHeader = _viewMenuModel.HideImageInfoPanel;
            LayersPanelItemMenuHeader = _viewMenuModel.HideLayersPanel;
            HistogramPanelItemMenuHeader = _viewMenuModel.HideHistogramPanel;
            PresetsMenuItemHeader = _viewMenuModel.ShowPresetsPanel;
            ToolbarMenuItemHeader = _viewMenuModel.ShowToolbar;
            AllToolbarMenuItemHeader = _viewMenuModel.ShowAllToolbars;
        }

        /// <summary>
        /// Selects the language command executed.
        /// </summary>
        /// <param name="culture">The culture.</param>
        private void SelectLanguageCommandExecute(CultureInfo culture)
        {
            // A null or missing parameter makes the command do nothing.
            if (!(culture is CultureInfo cultureInfo))
                return;
            foreach (var item in Languages)
            {
                // The check mark moves at once, even though the UI language only changes after a
                // restart.
                item.IsChecked = Equals(item.CommandParameter, cultureInfo);
            }
            // The choice is saved before the notice appears, so it is kept even if the user
            // dismisses the message.
            Translator.Instance.SaveCulture(cultureInfo);
            MessageBox.Show(TranslatorExtension.Translate("The language will be changed after you restart the application"), ApplicationHelper.Instance.AppInfo.AppName);
        }

        /// <summary>
        /// Called when [show progress].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnShowProgress(ProgressInfo obj)
        {
            // The whole menu is disabled while progress is shown. There is no counter, so the
            // first HideProgress re-enables it even if several progress operations overlap.
            TopMenuEnabled = false;
        }

        /// <summary>
        /// Called when [hide progress].
        /// </summary>
        private void OnHideProgress()
        {
            TopMenuEnabled = true;
        }

        /// <summary>
        /// Called when [enabled add layers changed].
        /// </summary>
        private void OnEnabledAddLayersChanged()
        {
            // This asks the UI to re-query whether each add-layer command can run after the layers
            // model reports a change.
            AddAdjustmentLayerCommand.RaiseCanExecuteChanged();
            AddImageLayerCommand.RaiseCanExecuteChanged();
            AddStampedLayerCommand.RaiseCanExecuteChanged();
            AddMergeAllLayerCommand.RaiseCanExecuteChanged();
            AddMergeVisibleLayerCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when [enabled tools changed].
        /// </summary>
        private void OnEnabledToolsChanged()
        {
            NavigateOnBrushModeCommand.RaiseCanExecuteChanged();
            NavigateOnGradientModeCommand.RaiseCanExecuteChanged();
            NavigateOnRadialModeCommand.RaiseCanExecuteChanged();
            NavigateOnCropModeCommand.RaiseCanExecuteChanged();
            NavigateOnCloneModeCommand.RaiseCanExecuteChanged();
            NavigateOnEraseModeCommand.RaiseCanExecuteChanged();
            NavigateOnTransfromModeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when [enabled mask changed].
        /// </summary>
        private void OnEnabledMaskChanged()
        {
            // This re-queries the mask commands' enabled state after the mask model reports a
            // change.
            FillMaskCommand.RaiseCanExecuteChanged();
            CopyMaskCommand.RaiseCanExecuteChanged();
            PasteMaskCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when [enabled view menu changed].
        /// </summary>
        private void OnEnabledViewMenuChanged()
        {
            // This re-queries every view command, including background colour, after the view
            // model reports a change.
            FitToScreenCommand.RaiseCanExecuteChanged();
            Zoom100Command.RaiseCanExecuteChanged();
            ZoomInCommand.RaiseCanExecuteChanged();
            ZoomOutCommand.RaiseCanExecuteChanged();
            FullScreenPreviewCommand.RaiseCanExecuteChanged();
            CompareCommand.RaiseCanExecuteChanged();
            ShowHideHistogramPanelCommand.RaiseCanExecuteChanged();
            ShowHideImageInfoCommand.RaiseCanExecuteChanged();
            ShowHidePresetsPanelCommand.RaiseCanExecuteChanged();
            ShowHidePanelsCommand.RaiseCanExecuteChanged();
            ShowHideLayersPanelCommand.RaiseCanExecuteChanged();
            ShowHideRightPanelCommand.RaiseCanExecuteChanged();
            ShowClippingCommand.RaiseCanExecuteChanged();
            ChangeBackgroundCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Add image layer command executed.
        /// </summary>
        private void AddImageLayerCommandExecute()
        {
            var fileDialog = Common.Files.Helpers.FileDialogHelper.CreateOpenFileDialog(false);
            // The layer is added only when the dialog returns OK. Cancelling does nothing.
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _layersMenuModel.AddImageLayer(fileDialog.FileName);
            }
        }

        /// <summary>
        /// Called when [file name changed].
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void OnFileNameChanged(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// Gets the rotate items visibility.
        /// </summary>
        /// <returns></returns>
        private bool GetRotateItemsVisibility()
        {
            // Rotate item visibility follows the plugin mode check in the top menu model.
            return _topMenuModel.CheckForAllowedPluginMode();
        }
        #endregion
    }
}
