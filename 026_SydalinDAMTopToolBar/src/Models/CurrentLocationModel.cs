/*
 * Builds the breadcrumb trail for the current location and navigates when a folder entry or the
 * parent step is chosen. Three UI-thread subscriptions update the cached mode flags, the
 * remembered parent folder and the last selected image, then rebuild the trail: one for image
 * selection, one for folder selection and one for module navigation. Each rebuilt trail goes to
 * LocationsListChanged through the dispatcher. CanNavigateToParentLocationChanged is raised
 * directly, so listeners can query GetCanNavigateToParentLocation again. Navigation switches to
 * the Gallery module before changing the node navigator's current node.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Logics.EventContainer;
using Common.Localizer.Helpers;
using Sydalin.DAM.Core.DataModels;
using static Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.TopToolBar.DataModels;
using Prism.Events;

namespace Sydalin.DAM.TopToolBar.Models
{
    /// <summary>
    /// Requests locations chain and notifies subscribers
    /// </summary>
    internal class CurrentLocationModel
    {
        private readonly IDispatcher _dispatcher;
        private readonly IEventAggregator _eventAggregator;
        private readonly INodeManager _nodeManager;
        private readonly DAMLoader _loader;

        /// <summary>
        /// Compared by reference, so repeated notices for the same image do not rebuild the trail;
        /// outside the gallery its file name heads the trail.
        /// </summary>
        private IDAMImageModel _lastSelectedImageModel;
        /// <summary>
        /// Target of the parent step in the gallery; taken from the selected or navigated folder's
        /// Parent, and null once All Photos or a root node is reached.
        /// </summary>
        private CatalogNodeModel _parentNodeModel;
        /// <summary>
        /// Both mode flags are cached and refreshed on each NavigationToModuleEvent rather than
        /// read from NavigationManager on every use.
        /// </summary>
        private bool _isInGalleryMode;
        private bool _isImageEditMode;

        public Action<IReadOnlyList<LocationDataModel>> LocationsListChanged;
        public Action CanNavigateToParentLocationChanged;

        #region Public methods
        public CurrentLocationModel(IDispatcher dispatcher, INodeManager nodeManager, DAMLoader loader)
        {
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            _nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));
            _loader = loader.OrThrowIfNull(nameof(loader));
            _eventAggregator = EventInstance.EventAggregator;

            Init();
        }

        /// <summary>
        /// Null entries and entries not marked as folders are ignored.
        /// </summary>
        public void SetLocation(LocationDataModel locationModel)
        {
            if (locationModel == null)
            {
                return;
            }

            if (locationModel.IsFolder)
            {
                NavigateToFolder(locationModel.NodeModel);
            }
        }

        public void NavigateToParentLocation()
        {
            // In the gallery the step goes up to the remembered parent; in any other view it
            // returns to the current folder, so leaving an image view shows that folder's gallery
            // listing.
            CatalogNodeModel parentNodeModel = _isInGalleryMode ? _parentNodeModel : _nodeManager.CurrentNode;
            NavigateToFolder(parentNodeModel);

            UpdateLocationsList();
        }

        public bool GetCanNavigateToParentLocation()
        {
            // In the gallery the step is offered until All Photos is current; elsewhere it is
            // offered unless one of the edit views listed in GetIsImageEditMode is open.
            bool result = _isInGalleryMode
                ? !_nodeManager.NodeNavigator.IsAllPhotosSelected
                : !_isImageEditMode;

            return result;
        }
        #endregion

        #region Private methods
        private void Init()
        {
            _isInGalleryMode = IsInGalleryMode();

            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<SelectedNodeModelChanged>().Subscribe(OnSelectedFolderModelChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigatedToModule, ThreadOption.UIThread);
        }

        private void NavigateToFolder(CatalogNodeModel nodeModel)
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);

            // A null or root node is treated as All Photos, which leaves no parent to step to;
            // otherwise the node becomes current and its Parent becomes the next parent-step
            // target.
            if (nodeModel != null && !nodeModel.IsRootNode)
            {
                _nodeManager.NodeNavigator.SetCurrentNode(nodeModel);
                _parentNodeModel = nodeModel.Parent;
            }
            else
            {
                _nodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
                _parentNodeModel = null;
            }
        }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            // Null parameters count as no selection.
            if (_lastSelectedImageModel != parameters?.SelectedModel)
            {
                _lastSelectedImageModel = parameters?.SelectedModel;
                UpdateLocationsList();
            }
        }

        private void OnSelectedFolderModelChanged(CatalogNodeModel nodeModel)
        {
            UpdateParentLocation(nodeModel);
            UpdateLocationsList();
        }

        /// <summary>
        /// The view argument is ignored; both flags are re-read from NavigationManager so parent
        /// availability and the trail match the module now shown.
        /// </summary>
        private void OnNavigatedToModule(NavigationToViewEnum currentView)
        {
            _isInGalleryMode = IsInGalleryMode();
            _isImageEditMode = GetIsImageEditMode();

            RaiseCanNavigateToParentLocationChanged();
            UpdateLocationsList();
        }

        /// <summary>
        /// Entries run from innermost outward. The image file name comes first only outside the
        /// gallery with an image selected. Next come the current node and each ancestor that itself
        /// has a parent. The topmost node is replaced by an All Photos entry with no node, unless
        /// it is a SmartFilterModel or there is no current node. Example: C under B under top A
        /// gives C, B, All Photos; with x.jpg open outside the gallery, x.jpg, C, B, All Photos.
        /// </summary>
        private void UpdateLocationsList()
        {
            IDAMImageModel selectedImageModel = _lastSelectedImageModel;

            List<LocationDataModel> locationItemsList = new List<LocationDataModel>();
            if (!_isInGalleryMode && selectedImageModel != null)
            {
                string currentImageStr = Path.GetFileName(selectedImageModel.GetPath().PathToFile);
                locationItemsList.Add(new LocationDataModel(currentImageStr));
            }

            // Folders chain
            CatalogNodeModel currentItem = _nodeManager.CurrentNode;
            CatalogNodeModel parentItem = currentItem?.Parent;
            while (parentItem != null)
            {
                locationItemsList.Add(new LocationDataModel(currentItem.Name, currentItem));
                currentItem = parentItem;
                parentItem = currentItem.Parent;
            }

            if (currentItem != null && !(currentItem is SmartFilterModel))
            {
                locationItemsList.Add(new LocationDataModel("All Photos".Translate(), null));
            }

            RaiseLocationsListChanged(locationItemsList);
        }

        private void UpdateParentLocation(CatalogNodeModel folderModel)
        {
            _parentNodeModel = folderModel?.Parent;

            RaiseCanNavigateToParentLocationChanged();
        }

        private void RaiseLocationsListChanged(List<LocationDataModel> list)
        {
            // Only the list goes through the dispatcher; CanNavigateToParentLocationChanged is
            // invoked on the calling thread.
            _dispatcher.Invoke(() =>
            {
                LocationsListChanged?.Invoke(list);
            });
        }

        private void RaiseCanNavigateToParentLocationChanged()
        {
            CanNavigateToParentLocationChanged?.Invoke();
        }

        private bool GetIsImageEditMode()
        {
            NavigationToViewEnum current = NavigationManager.Instance.GetCurrentModule();
            return current == NavigationToViewEnum.PerfectlyClearEditor ||
                   current == NavigationToViewEnum.EditImports ||
                   current == NavigationToViewEnum.EditImportsWarning ||
                   current == NavigationToViewEnum.EditImportBackup ||
                   current == NavigationToViewEnum.SydalinEditor ||
                   current == NavigationToViewEnum.SydalinEditorWarning ||
                   current == NavigationToViewEnum.SydalinEditorBackup;

        }

        private static bool IsInGalleryMode()
        {
            return NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery);
        }
        #endregion
    }
}
