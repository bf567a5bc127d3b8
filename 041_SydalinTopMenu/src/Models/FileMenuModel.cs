/*
 * Backs the file menu. Most actions and their enable checks go straight to the shared file and
 * batch commands of the common command mediator. Export and loading a preset pack are published as
 * aggregator events, and plugin installation goes to the plugin manager. Two local flags are kept:
 * one says whether document commands may run and is recomputed on each navigation from a fixed
 * list of views; the other says whether the plugin install view may show. The constructor's Init
 * fetches the mediator that the command methods use, and points the shared Export and Print
 * commands at this model's checks.
 */
using System;
using Common.Core;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using static Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Enums;
using Common.Plugin;
using Common.Localizer;
using Common.Infrastructure.Mediators;
using Prism.Events;

namespace Sydalin.TopMenu.Models
{
    public class FileMenuModel
    {
        #region Private Fields

        /// <summary>
        /// Taken from the global event container; used both to subscribe and to publish.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;
        private readonly IPluginManager _pluginManager;

        /// <summary>
        /// Set on every navigation by SetCanExecuteDocumentCommand; false until the first one
        /// arrives.
        /// </summary>
        private bool _canExecuteDocumentCommand;
        /// <summary>
        /// Only ever set to true, in RaiseCanShowPluginInstallViewChanged, which the constructor
        /// already calls, so it is true from construction on.
        /// </summary>
        private bool _canShowPluginInstallView;
        /// <summary>
        /// The last document announced by NewDocumentCreated; only Print reads it, and a null value
        /// makes Print do nothing.
        /// </summary>
        private IImageDocument _document;
        /// <summary>
        /// Fetched in Init; every Execute and CanExecute call below goes through it.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        #endregion //Private Fields

        #region Public Events 

        public Action CanOpenFilesChanged;
        public Action CanSaveFilesChanged;
        public Action CanShowPluginInstallViewChanged;

        #endregion //Public Events

        #region Constructors

        public FileMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;
            Init();
        }

        #endregion //Constructors

        #region Public Methods 

        public void OpenFiles()
        {
            // The enable state for this action comes from the same shared command, through
            // GetCanOpenFiles.
            _mediatorContainer.FilesCommands.Open.Execute();
        }

        public void SaveDocument()
        {
            _mediatorContainer.FilesCommands.SaveAsync.Execute();
        }

        public bool GetCanOpenFiles()
        {
            return _mediatorContainer.FilesCommands.Open.CanExecute();
        }

        public bool GetCanSaveDocument()
        {
            return _mediatorContainer.FilesCommands.SaveAsync.CanExecute();
        }

        public void AddCustomPresetPack()
        {
            // Publishes LoadNewGroup with no payload; its subscribers do the actual loading.
            _eventAggregator.GetEvent<LoadNewGroup>().Publish();
        }

        public void ShowPluginInstallView()
        {
            _pluginManager.ShowInstallWindow();
        }

        public bool GetCanShowPluginInstallView()
        {
            return _canShowPluginInstallView;
        }

        public void Exit()
        {
            // Exit runs the shared Close command; nothing here asks for confirmation.
            _mediatorContainer.FilesCommands.Close.Execute();
        }

        public void Export()
        {
            // Init installs this method as the Export command's action, so running that command
            // from anywhere publishes OpenExportDialog.
            _eventAggregator.GetEvent<OpenExportDialog>().Publish();
        }

        public void BatchProcessing()
        {
            _mediatorContainer.BatchCommands.ShowBatch.Execute();
        }

        public bool GetCanBatchProcessing()
        {
            return _mediatorContainer.BatchCommands.ShowBatch.CanExecute();
        }

        public void Print()
        {
            // The document is not passed on; it only gates the call, and the shared command
            // decides what to print.
            if (_document != null)
                _mediatorContainer.FilesCommands.Print.Execute();
        }

        public bool GetCanExecuteDocumentCommand()
        {
            return _canExecuteDocumentCommand;
        }

        public bool GetCanPrintCommand()
        {
            // Plugin mode disables printing for every view; for example, Preview in plugin mode
            // gives false, and Preview otherwise gives true.
            return !PluginHelper.Instance.IsPluginMode && _canExecuteDocumentCommand;
        }

        public void ShowWorkspacesFolder()
        {
            _mediatorContainer.FilesCommands.OpenWorkspacesFolder.Execute();
        }

        public void ShowPresetsFolder()
        {
            _mediatorContainer.FilesCommands.OpenPresetsFolder.Execute();
        }

        #endregion //Public Methods

        #region Private Methods 

        /// <summary>
        /// During construction the callback fields are still null, so InitCanExecutes mostly sets
        /// the plugin flag. The subscriptions and the mediator are set up after it.
        /// </summary>
        private void Init()
        {
            InitCanExecutes();
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // The shared Export and Print commands take their enable check, and Export its action,
            // from this model, so the menu and other callers of those commands share one rule.
            // Print keeps the catalog's action, which prints the open document: this model's Print
            // runs the shared command.
            _mediatorContainer.FilesCommands.Export.ActionExecute = Export;
            _mediatorContainer.FilesCommands.Export.FunctionCanExecute = GetCanExecuteDocumentCommand;
            _mediatorContainer.FilesCommands.Print.FunctionCanExecute = GetCanPrintCommand;
        }

        /// <summary>
        /// Stores the document for Print and signals CanExecuteDocumentCommand listeners to
        /// re-check. The navigation flag is left unchanged.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
            CanExecuteDocumentCommand.Invoke();
        }

        private void InitCanExecutes()
        {
            var navigationManager = NavigationManager.Instance;
            var module = navigationManager.GetCurrentModule();

            RaiseCanOpenFilesChanged();
            RaiseCanSaveFilesChanged();
            RaiseCanShowPluginInstallViewChanged();
        }

        /// <summary>
        /// Every navigation raises the open, save and plugin callbacks, even though open and save
        /// read their state from commands. It then recomputes the document flag, which raises its
        /// own event.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            RaiseCanOpenFilesChanged();
            RaiseCanSaveFilesChanged();
            RaiseCanShowPluginInstallViewChanged();

            SetCanExecuteDocumentCommand(mode);
        }

        /// <summary>
        /// Starts from false; any view missing from the list, such as one not named below, disables
        /// document commands.
        /// </summary>
        private void SetCanExecuteDocumentCommand(NavigationToViewEnum mode)
        {
            _canExecuteDocumentCommand = false;

            switch (mode)
            {
                case NavigationToViewEnum.Preview:
                case NavigationToViewEnum.Layers:
                case NavigationToViewEnum.Mask:
                case NavigationToViewEnum.Filters:
                case NavigationToViewEnum.Geometry:
                case NavigationToViewEnum.PreviousFile:
                case NavigationToViewEnum.NextFile:
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Raw:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.Texture:
                    _canExecuteDocumentCommand = true;
                    break;
                default:
                    break;
            }

            RaiseCanExecuteDocumentCommand();
        }

        private void RaiseCanOpenFilesChanged()
        {
            CanOpenFilesChanged?.Invoke();
        }

        private void RaiseCanSaveFilesChanged()
        {
            CanSaveFilesChanged?.Invoke();
        }

        /// <summary>
        /// Besides raising the callback, this also sets the plugin flag that
        /// GetCanShowPluginInstallView returns.
        /// </summary>
        private void RaiseCanShowPluginInstallViewChanged()
        {
            _canShowPluginInstallView = true;
            CanShowPluginInstallViewChanged?.Invoke();
        }

        #region ICanExecuteCommands

        /// <summary>
        /// A real event, unlike the Action fields above. It is raised on navigation and when a new
        /// document is announced.
        /// </summary>
        public event Action CanExecuteDocumentCommand;

        private void RaiseCanExecuteDocumentCommand()
        {
            CanExecuteDocumentCommand?.Invoke();
        }

        #endregion //ICanExecuteCommands

        #endregion //Private Methods

    }
}
