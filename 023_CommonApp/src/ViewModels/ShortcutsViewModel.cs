/*
 * Exposes the application's keyboard shortcuts as bindable Prism commands, each wrapping a command
 * from the DAM or common mediator containers. The constructor only gathers the command managers
 * and subscribes to progress events. InitShortcuts builds the commands, BlockShortcuts nulls them
 * again, and _isInitialized tracks which of the two states is current. Showing progress blocks the
 * shortcuts, and hiding it rebuilds them if progress was what blocked them. Raw key events arrive
 * through two key commands, which skip keys meant for a focused text box or menu item and route
 * arrows, paging, Space, Alt, quick compare and typing keys to the matching commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Licensing.Models;
using Common.MVVM;
using Common.Web.Interfaces;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Infrastructure.Enums;
using Prism.Commands;
using Prism.Events;
using Unity;


namespace Common.App.ViewModels
{
    public class ShortcutsViewModel : ObservableItem, IShortcutsViewModel
    {
        /// <summary>
        /// The constructor takes these managers once from the two mediator containers, and
        /// InitShortcuts reads them again on every rebuild.
        /// </summary>
        private readonly PanelsVisibiltyCommandManager _panelsVisibilityCommandManager;
        private readonly ImageCommandManager _commonImageCommands;
        private readonly AttributesCommandManager _attributeCommands;
        private readonly GalleryCommandManager _galleryCommands;
        private readonly ContentCommandManager _contentCommands;
        private readonly FilesCommandManager _fileCommands;
        private readonly PresetsCommandManager _presetsCommandManager;
        private readonly DAMHistoryCommandManager _damHistoryCommands;
        private readonly DAMFilesCommandManager _damFilesCommandManager;
        private readonly NodeCommandManager _nodeCommandManager;
        private readonly BatchCommandManager _batchCommandManager;
        private readonly ToolsCommandManager _toolsCommandManager;
        private readonly ModesCommandManager _modesCommandManager;
        private readonly MaskCommandManager _maskCommandManager;

        /// <summary>
        /// Shared aggregator, used for the progress subscriptions and for publishing the Space and
        /// Alt key events.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private readonly IAnalyticsHelper _analyticsHelper;

        /// <summary>
        /// Created on the first read of AddFolderCommand and kept afterwards. That property has no
        /// setter, so BlockShortcuts never clears it.
        /// </summary>
        private DelegateCommand _addFolderCommand;
        /// <summary>
        /// True after InitShortcuts and false after BlockShortcuts. Every key handler checks it
        /// first, because blocked command properties are null.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Set when a progress display blocked shortcuts that were live, so that the matching hide
        /// knows to rebuild them.
        /// </summary>
        private bool _isBlockedByProgress;

        /// <summary>
        /// Null until InitShortcuts runs and null again after BlockShortcuts. Bindings learn of
        /// each change through the notices RaiseCommandChanged sends.
        /// </summary>
        public DelegateCommand IncreaseCommand { get; private set; }

        public DelegateCommand DecreaseCommand { get; private set; }

        public DelegateCommand SetUnrated { get; private set; }

        public DelegateCommand SetOneStar { get; private set; }

        public DelegateCommand SetTwoStar { get; private set; }

        public DelegateCommand SetThreeStar { get; private set; }

        public DelegateCommand SetFourStar { get; private set; }

        public DelegateCommand SetFiveStar { get; private set; }

        public DelegateCommand SetRedLabel { get; private set; }

        public DelegateCommand SetYellowLabel { get; private set; }

        public DelegateCommand SetGreenLabel { get; private set; }

        public DelegateCommand SetBlueLabel { get; private set; }

        public DelegateCommand SetFlagged { get; private set; }

        public DelegateCommand RejectOrSubtractCommand { get; private set; }

        public DelegateCommand SetUnflagged { get; private set; }

        public DelegateCommand SetColorLabelNoneCommand { get; private set; }

        public DelegateCommand MoveToTrashCommand { get; private set; }

        public DelegateCommand ShowInExplorerCommand { get; private set; }

        /// <summary>
        /// Getter-only and assigned in the constructor, so BlockShortcuts skips it and closing
        /// stays available while other shortcuts are blocked.
        /// </summary>
        public DelegateCommand CloseApp { get; }

        public DelegateCommand SwitchView { get; private set; }

        public DelegateCommand NavigateToPrevImage { get; private set; }

        public DelegateCommand NavigateToNextImage { get; private set; }

        public DelegateCommand NavigateToUpperImage { get; private set; }

        public DelegateCommand NavigateToLowerImage { get; private set; }

        public DelegateCommand NavigateToFirstInRowImage { get; private set; }

        public DelegateCommand NavigateToLastInRowImage { get; private set; }

        public DelegateCommand NavigateToFirstImage { get; private set; }

        public DelegateCommand NavigateToLastImage { get; private set; }

        public DelegateCommand NavigateToPageUpImage { get; private set; }

        public DelegateCommand NavigateToPageDownImage { get; private set; }

        public DelegateCommand ZoomOut { get; private set; }

        public DelegateCommand ZoomIn { get; private set; }

        public DelegateCommand Undo { get; private set; }

        public DelegateCommand Redo { get; private set; }

        public DelegateCommand NavigateToNextLook { get; private set; }

        public DelegateCommand NavigateToPrevLook { get; private set; }

        public DelegateCommand SelectAll { get; private set; }

        public DelegateCommand DeselectAll { get; private set; }

        public DelegateCommand OpenImageCommand { get; private set; }

        public DelegateCommand ShowPreferencesCommand { get; private set; }

        public DelegateCommand ExportCommand { get; private set; }

        public DelegateCommand PrintImageCommand { get; private set; }

        public DelegateCommand SyncAdjustmentCommand { get; private set; }

        public DelegateCommand BatchProcessingCommand { get; private set; }

        public DelegateCommand BrushModeCommand { get; private set; }

        public DelegateCommand CropCommand { get; private set; }

        public DelegateCommand RadialModeCommand { get; private set; }

        public DelegateCommand NavigateToGalleryCommand { get; private set; }

        public DelegateCommand TransformCommand { get; private set; }

        public DelegateCommand CloneCommand { get; private set; }

        public DelegateCommand EraseCommand { get; private set; }

        public DelegateCommand DecreaseBrushSoftnessCommand { get; private set; }

        public DelegateCommand IncreaseBrushSoftnessCommand { get; private set; }
        
        public DelegateCommand InvertMaskCommand { get; private set; }
        public DelegateCommand ColorPickerCommand { get; private set; }
        
        /// <summary>
        /// Entry points for raw key presses and releases. Like the other settable commands, they
        /// are null while shortcuts are blocked, so key routing stops too.
        /// </summary>
        public DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand { get; private set; }

        public DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand { get; private set; }

        public DelegateCommand NewAlbumCommand { get; private set; }

        public DelegateCommand AddFolderCommand =>
            _addFolderCommand ?? (_addFolderCommand =
                new DelegateCommand(AddReferencedFolderCommandExecute, AddReferencedFolderCommandCanExecute));

        public DelegateCommand RemoveFromCatalogCommand { get; private set; }

        public DelegateCommand CopyAdjustmentCommand { get; private set; }

        public DelegateCommand PasteAdjustmentCommand { get; private set; }

        public DelegateCommand ResetAdjustmentCommand { get; private set; }

        public DelegateCommand RotateRightCommand { get; private set; }

        public DelegateCommand RotateLeftCommand { get; private set; }

        public DelegateCommand Zoom100Command { get; private set; }

        public DelegateCommand FitToScreenCommand { get; private set; }

        public DelegateCommand ShowClippingCommand { get; private set; }

        public DelegateCommand ImageInfoCommand { get; private set; }

        public DelegateCommand LibraryCommand { get; private set; }

        public DelegateCommand EditCommand { get; private set; }

        public DelegateCommand FiltersCatalogCommand { get; private set; }

        public DelegateCommand CompareCommand { get; private set; }

        public DelegateCommand QuickCompareCommand { get; private set; }

        public DelegateCommand FullScreenCommand { get; private set; }

        public DelegateCommand ChangePanelsVisibilityCommand { get; private set; }

        /// <summary>
        /// The subscriptions exist before any command does. A progress show arriving before
        /// InitShortcuts finds _isInitialized false and leaves _isBlockedByProgress unset, so the
        /// later hide does not build the shortcuts.
        /// </summary>
        public ShortcutsViewModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
            _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);

            _analyticsHelper = IOContainer.Instance.Resolve<IAnalyticsHelper>();

            var dam = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _attributeCommands = dam.AttributesCommands;
            _galleryCommands = dam.GalleryCommands;
            _contentCommands = dam.ContentCommands;
            _damHistoryCommands = dam.DamHistoryCommands;
            _presetsCommandManager = dam.PresetsCommands;
            _damFilesCommandManager = dam.DamFilesCommands;
            _nodeCommandManager = dam.NodeCommands;

            var common = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _commonImageCommands = common.ImageCommands;
            _fileCommands = common.FilesCommands;
            _batchCommandManager = common.BatchCommands;
            _toolsCommandManager = common.ToolsCommands;
            _modesCommandManager = common.ModesCommands;
            _maskCommandManager = common.MaskCommands;
            _panelsVisibilityCommandManager = common.PanelsVisibilityCommands;

            // The only command built here; every other wrapped command waits for InitShortcuts.
            CloseApp = _fileCommands.Close.ToDelegateCommand();
        }

        /// <summary>
        /// Can be called repeatedly. Each call replaces every settable command with a fresh
        /// wrapper, marks the view model initialized and notifies every property, so bindings pick
        /// up the new instances.
        /// </summary>
        public void InitShortcuts()
        {
            IncreaseCommand = _attributeCommands.IncreaseCommand.ToDelegateCommand();
            DecreaseCommand = _attributeCommands.DecreaseCommand.ToDelegateCommand();
            // One mediator command serves all six rating shortcuts. The value passed here, from 0
            // for unrated up to 5, is the parameter it receives when executed.
            SetUnrated = _attributeCommands.SetRating.ToDelegateCommand(0);
            SetOneStar = _attributeCommands.SetRating.ToDelegateCommand(1);
            SetTwoStar = _attributeCommands.SetRating.ToDelegateCommand(2);
            SetThreeStar = _attributeCommands.SetRating.ToDelegateCommand(3);
            SetFourStar = _attributeCommands.SetRating.ToDelegateCommand(4);
            SetFiveStar = _attributeCommands.SetRating.ToDelegateCommand(5);
            SetRedLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Red);
            SetYellowLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Yellow);
            SetGreenLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Green);
            SetBlueLabel = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.Blue);
            SetFlagged = _attributeCommands.SetFlag.ToDelegateCommand(ImageFlagType.Flagged);
            RejectOrSubtractCommand = _attributeCommands.RejectOrSubtractCommand.ToDelegateCommand();
            SetUnflagged = _attributeCommands.SetFlag.ToDelegateCommand(ImageFlagType.Unmarked);
            SetColorLabelNoneCommand = _attributeCommands.SetColor.ToDelegateCommand(ImageColorType.UnColored);
            MoveToTrashCommand = _attributeCommands.MoveToTrash.ToDelegateCommand();
            ShowInExplorerCommand = _attributeCommands.ShowInExplorer.ToDelegateCommand();

            SwitchView = _galleryCommands.SwitchView.ToDelegateCommand();
            NavigateToPrevImage = _galleryCommands.NavigateToPreviousImage.ToDelegateCommand();
            NavigateToNextImage = _galleryCommands.NavigateToNextImage.ToDelegateCommand();
            NavigateToUpperImage = _galleryCommands.NavigateToUpperImage.ToDelegateCommand();
            NavigateToLowerImage = _galleryCommands.NavigateToLowerImage.ToDelegateCommand();
            NavigateToFirstInRowImage = _galleryCommands.NavigateToFirstInRowImage.ToDelegateCommand();
            NavigateToLastInRowImage = _galleryCommands.NavigateToLastInRowImage.ToDelegateCommand();
            NavigateToFirstImage = _galleryCommands.NavigateToFirstImage.ToDelegateCommand();
            NavigateToLastImage = _galleryCommands.NavigateToLastImage.ToDelegateCommand();
            NavigateToPageUpImage = _galleryCommands.NavigateToPageUpImage.ToDelegateCommand();
            NavigateToPageDownImage = _galleryCommands.NavigateToPageDownImage.ToDelegateCommand();
            SelectAll = _galleryCommands.SelectAll.ToDelegateCommand();
            DeselectAll = _galleryCommands.DeselectAll.ToDelegateCommand();

            ZoomOut = _contentCommands.ZoomOut.ToDelegateCommand();
            ZoomIn = _contentCommands.ZoomIn.ToDelegateCommand();

            Zoom100Command = _contentCommands.Zoom100.ToDelegateCommand();
            FitToScreenCommand = _contentCommands.FitToScreen.ToDelegateCommand();

            Undo = _damHistoryCommands.Undo.ToDelegateCommand();
            Redo = _damHistoryCommands.Redo.ToDelegateCommand();

            NavigateToNextLook = _presetsCommandManager.SelectNext.ToDelegateCommand();
            NavigateToPrevLook = _presetsCommandManager.SelectPrevious.ToDelegateCommand();
            OpenImageCommand = _damFilesCommandManager.OpenImages.ToDelegateCommand();
            ShowPreferencesCommand = _damFilesCommandManager.ShowPreferences.ToDelegateCommand();
            ExportCommand = _fileCommands.Export.ToDelegateCommand();
            PrintImageCommand = _fileCommands.Print.ToDelegateCommand();
            SyncAdjustmentCommand = _galleryCommands.SyncAdjustment.ToDelegateCommand();
            BatchProcessingCommand = _batchCommandManager.ShowBatch.ToDelegateCommand();

            NewAlbumCommand = _nodeCommandManager.CreateCollection.ToDelegateCommand();
            RemoveFromCatalogCommand = _nodeCommandManager.RemoveFromCollection.ToDelegateCommand();

            BrushModeCommand = _toolsCommandManager.Brush.ToDelegateCommand();
            CropCommand = _toolsCommandManager.Crop.ToDelegateCommand();
            RadialModeCommand = _toolsCommandManager.Radial.ToDelegateCommand();
            NavigateToGalleryCommand = _galleryCommands.NavigateToGalleryView.ToDelegateCommand();
            TransformCommand = _toolsCommandManager.Transform.ToDelegateCommand();
            CloneCommand = _toolsCommandManager.CloneNStamp.ToDelegateCommand();
            EraseCommand = _toolsCommandManager.Erase.ToDelegateCommand();

            CopyAdjustmentCommand = _galleryCommands.CopyAdjustment.ToDelegateCommand();
            PasteAdjustmentCommand = _galleryCommands.PasteAdjustment.ToDelegateCommand();
            ResetAdjustmentCommand = _galleryCommands.ResetAdjustment.ToDelegateCommand();

            RotateLeftCommand = _commonImageCommands.RotateLeft.ToDelegateCommand();
            RotateRightCommand = _commonImageCommands.RotateRight.ToDelegateCommand();

            // These two run local methods that choose a mediator command by the current module,
            // instead of wrapping a single mediator command directly.
            DecreaseBrushSoftnessCommand = new DelegateCommand(DecreaseBrushSoftnessExecute);
            IncreaseBrushSoftnessCommand = new DelegateCommand(IncreaseBrushSoftnessExecute);
            InvertMaskCommand = _maskCommandManager.InvertMask.ToDelegateCommand();
            ColorPickerCommand = _toolsCommandManager.ColorPicker.ToDelegateCommand();
            ShowClippingCommand = _toolsCommandManager.ShowHideClipping.ToDelegateCommand();

            CompareCommand = _contentCommands.Compare.ToDelegateCommand();
            QuickCompareCommand = _contentCommands.QuickCompare.ToDelegateCommand();
            FullScreenCommand = _contentCommands.FullScreen.ToDelegateCommand();

            ImageInfoCommand = _panelsVisibilityCommandManager.InfoPanelVisibilityChange.ToDelegateCommand();
            LibraryCommand = _panelsVisibilityCommandManager.LibraryPanelVisibilityChange.ToDelegateCommand();
            EditCommand = _panelsVisibilityCommandManager.EditPanelVisibilityChange.ToDelegateCommand();
            FiltersCatalogCommand = _panelsVisibilityCommandManager.FiltersPanelVisibilityChange.ToDelegateCommand();

            ChangePanelsVisibilityCommand = _panelsVisibilityCommandManager.PanelsVisibilityChange.ToDelegateCommand();
            LastKeyDownChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyDownChangedCommandExecute);
            LastKeyUpChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyUpChangedCommandExecute);

            // Set only after every command is assigned, so once it reads true all command
            // properties hold instances.
            _isInitialized = true;

            RaiseCommandChanged();
        }

        /// <summary>
        /// Raises PropertyChanged for every public property found by reflection, getter-only ones
        /// included, so a view re-reads everything after InitShortcuts or BlockShortcuts.
        /// </summary>
        private void RaiseCommandChanged()
        {
            var props = GetType().GetProperties();
            foreach (var prop in props)
            {
                RaisePropertyChanged(prop.Name);
            }
        }

        /// <summary>
        /// Clears each property that has a setter and a type derived from DelegateCommandBase,
        /// which includes the two key commands. The getter-only CloseApp and AddFolderCommand keep
        /// their instances. Clearing _isInitialized makes every key handler return early.
        /// </summary>
        public void BlockShortcuts()
        {
            var properties = GetType().GetProperties();
            foreach (var prop in properties)
            {
                if (prop.CanWrite && prop.PropertyType.IsSubclassOf(typeof(DelegateCommandBase)))
                {
                    prop.SetValue(this, null);
                }
            }

            _isInitialized = false;

            RaiseCommandChanged();
        }

        private void OnShowProgress(ProgressInfo obj)
        {
            // The OR only ever turns the flag on. With shortcuts live, a show sets it; a second
            // show while already blocked sees _isInitialized false and leaves it true. Example:
            // InitShortcuts, show, show, hide rebuilds once, while show then hide without
            // InitShortcuts rebuilds nothing.
            _isBlockedByProgress |= _isInitialized;
            BlockShortcuts();
        }

        /// <summary>
        /// Rebuilds only the shortcuts a progress display blocked, so a hide without a matching show
        /// neither recreates commands that are already live nor turns on shortcuts that were never
        /// on (behind the licence screen).
        /// </summary>
        private void OnHideProgress()
        {
            if (_isBlockedByProgress)
            {
                _isBlockedByProgress = false;
                InitShortcuts();
            }
        }

        /// <summary>
        /// Runs the folder manager's command with a null parameter, then reports the hotkey use to
        /// analytics together with the licence's trial state.
        /// </summary>
        private void AddReferencedFolderCommandExecute()
        {
            _nodeCommandManager.AddRefFolder.Execute(null);

            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.HotKeyAddRefFolder, LicenseChecker.Instance.IsTrial);
        }

        /// <summary>
        /// Asks the same mediator command each time CanExecute is queried.
        /// </summary>
        private bool AddReferencedFolderCommandCanExecute()
        {
            return _nodeCommandManager.AddRefFolder.CanExecute();
        }

        /// <summary>
        /// Only the Brush and Clone modules have a softness command, each with its own variant. In
        /// any other module the shortcut does nothing.
        /// </summary>
        public void DecreaseBrushSoftnessExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.Brush:
                    {
                        _modesCommandManager.DecreaseBrushSoftness.Execute();
                        break;
                    }
                case NavigationToViewEnum.Clone:
                    {
                        _modesCommandManager.DecreaseBrushSoftnessCnS.Execute();
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirrors DecreaseBrushSoftnessExecute, using the increase commands.
        /// </summary>
        public void IncreaseBrushSoftnessExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.Brush:
                    {                        
                        _modesCommandManager.IncreaseBrushSoftness.Execute();
                        break;
                    }
                case NavigationToViewEnum.Clone:
                    {
                        _modesCommandManager.IncreaseBrushSoftnessCnS.Execute();
                        break;
                    }
            }
        }

        /// <summary>
        /// isHandled is true when no text box or menu item holds focus. When one does, the method
        /// returns without touching e.Handled, so the control gets the key. Every acting branch
        /// sets e.Handled to true, even when the inner handler ran nothing, such as a page key
        /// outside the gallery or a system key that is not Alt.
        /// </summary>
        private void LastKeyDownChangedCommandExecute(KeyEventArgs e)
        {
            var isHandled = !IsHandledByFocusedElement();
            if (!isHandled)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    ArrowPressed(e.Key);
                    e.Handled = isHandled;
                    break;
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                    PagePressed(e.Key);
                    e.Handled = isHandled;
                    break;
                // Quick compare fires on this press and again on the release below, so one press
                // and release executes the command twice. Auto-repeats in between are ignored.
                case Key.Oem5:
                    QuickCompare(e);
                    e.Handled = isHandled;
                    break;
                // Only the press is published here; the view switch happens on release, in
                // SetSpacePressed.
                case Key.Space:
                    SetSpacePressed(true, e);
                    e.Handled = isHandled;
                    break;
                // WPF reports Alt and Alt combinations as Key.System, with the real key in
                // SystemKey, which SystemKeyDown inspects.
                case Key.System:
                    SystemKeyDown(e);
                    e.Handled = isHandled;
                    break;
                // A key typed alone or with Shift that names a shortcut runs it here rather than as
                // a key binding, so the same key typed into a text box stays there. Other keys are
                // not marked handled, so they keep routing to other handlers and input bindings.
                default:
                    if (!TypingKeyPressed(e.Key))
                    {
                        return;
                    }

                    e.Handled = isHandled;
                    break;
            }
        }

        /// <summary>
        /// Only quick compare, Space and Alt respond to releases. Any other released key returns
        /// without being marked handled.
        /// </summary>
        private void LastKeyUpChangedCommandExecute(KeyEventArgs e)
        {
            var isHandled = !IsHandledByFocusedElement();
            if (!isHandled)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Oem5:
                    QuickCompare(e);
                    e.Handled = isHandled;
                    break;
                case Key.Space:
                    SetSpacePressed(false, e);
                    e.Handled = isHandled;
                    break;
                case Key.System:
                    SystemKeyUp(e);
                    e.Handled = isHandled;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Publishes once per Alt press. Repeats are dropped, and other system keys publish
        /// nothing.
        /// </summary>
        private void SystemKeyDown(KeyEventArgs e)
        {
            if (!_isInitialized || e.IsRepeat)
            {
                return;
            }

            switch (e.SystemKey)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                    _eventAggregator.GetEvent<AltKeyDownEvent>().Publish(e);
                    break;
            }
        }

        private void SystemKeyUp(KeyEventArgs e)
        {
            if (!_isInitialized || e.IsRepeat)
            {
                return;
            }

            switch (e.SystemKey)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                    _eventAggregator.GetEvent<AltKeyUpEvent>().Publish(e);
                    break;
            }
        }

        /// <summary>
        /// Holding Space publishes one down event, since repeats return early. The release
        /// publishes the up event and then toggles the view through SwitchView when it can execute.
        /// </summary>
        public void SetSpacePressed(bool isPressed, KeyEventArgs e)
        {
            if (!_isInitialized || e.IsRepeat)
            {
                return;
            }

            if (isPressed)
            {
                _eventAggregator.GetEvent<SpaceKeyDownEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<SpaceKeyUpEvent>().Publish();
            }

            // SwitchView is non-null here because _isInitialized was checked above.
            if (!isPressed && SwitchView.CanExecute())
            {
                SwitchView.Execute();
            }
        }


        /// <summary>
        /// Left or Right with Ctrl alone steps through looks outside the gallery. In the gallery,
        /// or with any other modifiers, it steps through images. Example: Ctrl+Right in the gallery
        /// runs NavigateToNextImage, and Ctrl+Shift+Right elsewhere does too, because the modifiers
        /// must equal Control exactly.
        /// </summary>
        private void ArrowPressed(Key key)
        {
            if (!_isInitialized)
            {
                return;
            }

            DelegateCommand delegateCommand = null;

            var isWorkspaceMain = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery);

            switch (key)
            {
                case Key.Left:
                    delegateCommand = (Keyboard.Modifiers == ModifierKeys.Control && !isWorkspaceMain)
                        ? NavigateToPrevLook
                        : NavigateToPrevImage;
                    break;
                case Key.Right:
                    delegateCommand = (Keyboard.Modifiers == ModifierKeys.Control && !isWorkspaceMain)
                        ? NavigateToNextLook
                        : NavigateToNextImage;
                    break;
                case Key.Up:
                    delegateCommand = NavigateToUpperImage;
                    break;
                case Key.Down:
                    delegateCommand = NavigateToLowerImage;
                    break;
            }

            // The null check covers keys the switch does not map; CanExecute then lets the
            // mediator command refuse.
            if (delegateCommand is {} && delegateCommand.CanExecute())
            {
                delegateCommand.Execute();
            }
        }

        /// <summary>
        /// Paging keys act only in the gallery; elsewhere no command is chosen and nothing runs.
        /// Home and End go to the first or last image with Ctrl alone, and to the first or last
        /// image of the row otherwise.
        /// </summary>
        private void PagePressed(Key key)
        {
            if (!_isInitialized)
            {
                return;
            }

            DelegateCommand delegateCommand = null;

            var isWorkspaceMain = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery);

            if (isWorkspaceMain)
            {
                switch (key)
                {
                    case Key.PageUp:
                        delegateCommand = NavigateToPageUpImage;
                        break;
                    case Key.PageDown:
                        delegateCommand = NavigateToPageDownImage;
                        break;
                    case Key.Home:
                        delegateCommand =
                            Keyboard.Modifiers == ModifierKeys.Control
                                ? NavigateToFirstImage
                                : NavigateToFirstInRowImage;
                        break;
                    case Key.End:
                        delegateCommand =
                            Keyboard.Modifiers == ModifierKeys.Control
                                ? NavigateToLastImage
                                : NavigateToLastInRowImage;
                        break;
                }
            }

            if (delegateCommand is {} && delegateCommand.CanExecute())
            {
                delegateCommand.Execute();
            }
        }

        /// <summary>
        /// The shortcuts of the keys that type text: digits, letters and brackets, with no
        /// modifier or with Shift, and Tab. False for any other key.
        /// </summary>
        private bool TypingKeyPressed(Key key)
        {
            // Ctrl, Alt or Windows, alone or with Shift, fail here. Such combinations return false
            // and stay unhandled for other key bindings.
            if (!_isInitialized || (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift))
            {
                return false;
            }

            DelegateCommand delegateCommand;
            // Shift gives 0 and the brackets a second meaning. Shift+0 clears the colour label
            // while 0 clears the rating. Shift+[ and Shift+] change brush softness while [ and ]
            // run the attribute decrease and increase.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                switch (key)
                {
                    case Key.D0: delegateCommand = SetColorLabelNoneCommand; break;
                    case Key.OemOpenBrackets: delegateCommand = DecreaseBrushSoftnessCommand; break;
                    case Key.OemCloseBrackets: delegateCommand = IncreaseBrushSoftnessCommand; break;
                    default: return false;
                }
            }
            else
            {
                switch (key)
                {
                    case Key.D0: delegateCommand = SetUnrated; break;
                    case Key.D1: delegateCommand = SetOneStar; break;
                    case Key.D2: delegateCommand = SetTwoStar; break;
                    case Key.D3: delegateCommand = SetThreeStar; break;
                    case Key.D4: delegateCommand = SetFourStar; break;
                    case Key.D5: delegateCommand = SetFiveStar; break;
                    case Key.D6: delegateCommand = SetRedLabel; break;
                    case Key.D7: delegateCommand = SetYellowLabel; break;
                    case Key.D8: delegateCommand = SetGreenLabel; break;
                    case Key.D9: delegateCommand = SetBlueLabel; break;
                    case Key.OemCloseBrackets: delegateCommand = IncreaseCommand; break;
                    case Key.OemOpenBrackets: delegateCommand = DecreaseCommand; break;
                    case Key.P: delegateCommand = SetFlagged; break;
                    case Key.U: delegateCommand = SetUnflagged; break;
                    case Key.X: delegateCommand = RejectOrSubtractCommand; break;
                    case Key.G: delegateCommand = NavigateToGalleryCommand; break;
                    case Key.B: delegateCommand = BrushModeCommand; break;
                    case Key.C: delegateCommand = CropCommand; break;
                    case Key.R: delegateCommand = RadialModeCommand; break;
                    case Key.T: delegateCommand = TransformCommand; break;
                    case Key.S: delegateCommand = CloneCommand; break;
                    case Key.E: delegateCommand = EraseCommand; break;
                    case Key.I: delegateCommand = ColorPickerCommand; break;
                    case Key.J: delegateCommand = ShowClippingCommand; break;
                    case Key.Y: delegateCommand = CompareCommand; break;
                    case Key.F: delegateCommand = FullScreenCommand; break;
                    case Key.Tab: delegateCommand = ChangePanelsVisibilityCommand; break;
                    default: return false;
                }
            }

            if (delegateCommand is {} && delegateCommand.CanExecute())
            {
                delegateCommand.Execute();
            }

            // True for any mapped key, even when its command cannot execute, so the caller still
            // marks the key handled.
            return true;
        }

        /// <summary>
        /// Repeats are skipped, so holding the key does not run the command again. The null check
        /// is on top of the _isInitialized guard.
        /// </summary>
        private void QuickCompare(KeyEventArgs e)
        {
            if (!_isInitialized || e.IsRepeat)
            {
                return;
            }

            if (QuickCompareCommand != null)
            {
                if (QuickCompareCommand.CanExecute())
                {
                    QuickCompareCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Checks both the element focused within the main window's focus scope and the keyboard
        /// focus, since the two can differ; a TextBox or MenuItem in either counts. With no main
        /// window it returns false, and shortcuts proceed.
        /// </summary>
        private bool IsHandledByFocusedElement()
        {
            var window = System.Windows.Application.Current.MainWindow;

            if (window != null)
            {
                var focusedByWindow = FocusManager.GetFocusedElement(window) as IInputElement;
                var focusedByKeyboard = Keyboard.FocusedElement;

                var isTextBoxFocusedByWindow = focusedByWindow is TextBox || focusedByWindow is MenuItem;
                var isTextBoxFocusedByKeyboard = focusedByKeyboard is TextBox || focusedByKeyboard is MenuItem;

                return isTextBoxFocusedByWindow || isTextBoxFocusedByKeyboard;
            }

            return false;
        }
    }
}
