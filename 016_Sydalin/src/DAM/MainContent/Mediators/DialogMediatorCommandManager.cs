/*
 * Wires the import-images and preferences commands on the shared DAM command mediator to handlers
 * that open modal dialogs owned by the main window. The handlers are assigned in the constructor,
 * so creating this object is what binds the commands. Import is allowed only when the root folder
 * has children and the current module is not Transform, Clone, Erase or Crop. Once the node
 * manager reports its root nodes initialized, folder additions and removals under the root make
 * the import command re-evaluate that rule.
 */
using System.Collections.Generic;
using System.Windows;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM.Extensions;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.ImportImagesDialog.ViewModels;
using Sydalin.DAM.ImportImagesDialog.Views;
using Sydalin.DAM.PreferencesDialog.ViewModels;
using Sydalin.DAM.PreferencesDialog.Views;

namespace Sydalin.DAM.MainContent.Mediators
{
    public class DialogMediatorCommandManager
    {
        private readonly INodeManager _nodeManager;
        private readonly IFolderImporter _folderImporter;
        private readonly IDAMCommandMediatorContainer _damMediatorContainer;

        public DialogMediatorCommandManager(INodeManager nodeManager, IFolderImporter folderImporter)
        {
            _nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));
            _folderImporter = folderImporter.OrThrowIfNull(nameof(folderImporter));

            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _damMediatorContainer.NodeCommands.ImportImages.ActionExecute = ImportImagesExecute;
            _damMediatorContainer.NodeCommands.ImportImages.FunctionCanExecute = ImportImagesCanExecute;

            // ShowPreferences gets only an action here and no CanExecute function.
            _damMediatorContainer.DamFilesCommands.ShowPreferences.ActionExecute = ShowPreferencesExecute;

            // RootFolder is dereferenced only inside this handler, so the folder subscriptions
            // wait until the root nodes exist.
            _nodeManager.RootNodesInitialized += NodeManagerOnRootNodesInitialized;
        }

        private void ImportImagesExecute(FolderNodeModel folderModel)
        {
            // A null folder opens the dialog over every folder in the tree; a given folder scopes
            // the dialog to that folder alone.
            ImportImagesViewModel vm;
            if (folderModel != null)
            {
                vm = CreateImportImagesViewModelForSingleFolder(folderModel);
            }
            else
            {
                vm = CreateImportImagesViewModel();
            }

            var view = new ImportImagesView {DataContext = vm, Owner = Application.Current.MainWindow};
            // ShowDialog is modal and returns only after the dialog is closed.
            view.ShowDialog();
        }
     
        private void ShowPreferencesExecute()
        {
            var viewModel = new PreferencesViewModel();
            var view = new PreferencesView {DataContext = viewModel, Owner = Application.Current.MainWindow};
            view.ShowDialog();
        }

        private bool ImportImagesCanExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();
            bool isModuleEnabled;
            switch (currentModule)
            {
                case NavigationToViewEnum.Transform:
                case NavigationToViewEnum.Clone:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.Crop:
                {
                    isModuleEnabled = false;
                    break;
                }
                default:
                {
                    isModuleEnabled = true;
                    break;
                }
            }

            // The ?. chain makes this a nullable bool. Comparing it with true turns a missing
            // RootFolder or Children into false. Example: the current module is Crop and the root
            // is populated, so the result is true && false and the command is disabled.
            var count = _nodeManager.RootFolder?.Children?.HasItems(); 
            return count == true && isModuleEnabled;
        }
        
        private ImportImagesViewModel CreateImportImagesViewModelForSingleFolder(FolderNodeModel folderModel)
        {
            // The single folder becomes the only row, at level 1.
            var nodeModel = new NodeItemViewModel(folderModel, 1);
            return new ImportImagesViewModel(nodeModel, _folderImporter, _nodeManager);
        }

        private ImportImagesViewModel CreateImportImagesViewModel()
        {
            var nodeModels = new List<NodeItemViewModel>();
            // Each returned pair carries a node and its level. Only FolderNodeModel nodes become
            // rows, each keeping its reported level, and other node kinds are skipped. The list
            // can therefore end up empty.
            var nodeWithTheirLevels = _nodeManager.GetNodeWithChildrenForRoot(2);
            foreach (var item in nodeWithTheirLevels)
            {
                if (item.catalogNodeModel is FolderNodeModel folderModel)
                {
                    var nodeModel = new NodeItemViewModel(folderModel, item.level);
                    nodeModels.Add(nodeModel);
                }
            }

            return new ImportImagesViewModel(nodeModels, _folderImporter, _nodeManager);
        }

        private void NodeManagerOnRootNodesInitialized()
        {
            _nodeManager.RootFolder.FolderAdded += OnRootFolderFolderAdded;
            _nodeManager.RootFolder.ChildRemoved += OnRootFolderChildRemoved;
        }

        private void OnRootFolderChildRemoved(CatalogNodeModel e)
        {
            // Makes the command call ImportImagesCanExecute again, because removing the last root
            // child turns import off.
            _damMediatorContainer.NodeCommands.ImportImages.RaiseCanExecuteChanged();
        }

        private void OnRootFolderFolderAdded(FolderNodeModel e)
        {
            // Adding the first child under the root can turn import back on.
            _damMediatorContainer.NodeCommands.ImportImages.RaiseCanExecuteChanged();
        }
    }
}
