/*
 * Drives the top toolbar's breadcrumb model through a three-folder tree and a selected image, with
 * the test thread standing in for the UI thread. Navigation is unlocked and switched between the
 * gallery and the single-image view, and each change is read from the list the model hands to its
 * LocationsListChanged callback. A small in-memory node manager holds the tree and the current
 * folder. The finally block puts navigation back to the locked preview state even when an
 * assertion fails, then restores the thread's own context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.TopToolBar.DataModels;
using Sydalin.DAM.TopToolBar.Models;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Screens
{
    public class LocationsTests
    {
        [Fact]
        public void BreadcrumbRunsFromTheImageThroughItsFoldersToAllPhotosAndLeadsBackToAFolder()
        {
            TestEnvironment.EnsureInitialized();
            // The test's thread as the UI thread the toolbar's events are delivered on.
            var testContext = SynchronizationContext.Current;
            // The previous context is kept in testContext and put back in the finally block.
            SynchronizationContext.SetSynchronizationContext(EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>().SynchronizationContext);
            try
            {
                ShowLocations();
            }
            finally
            {
                // Navigation is left locked and off the gallery, as before the licence check.
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
                NavigationManager.Instance.LockByLicense();
                SynchronizationContext.SetSynchronizationContext(testContext);
            }
        }

        private static void ShowLocations()
        {
            // All Photos has no path and no parent, and each folder below names its parent. Nodes
            // lists no children, so the chain from Trip upward can only come from these parent
            // links.
            var allPhotos = new FolderNodeModel("All Photos", null, null);
            var photos = new FolderNodeModel("Photos", "Photos", allPhotos);
            var trip = new FolderNodeModel("Trip", Path.Combine("Photos", "Trip"), photos);
            var nodes = new Nodes(allPhotos);
            // Navigation is unlocked before moving to the gallery; the finally block locks it
            // again.
            NavigationManager.Instance.UnLockByLicense();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);

            // The loader is only held by the breadcrumb, never called.
            var loader = (DAMLoader)FormatterServices.GetUninitializedObject(typeof(DAMLoader));
            var model = new CurrentLocationModel(new CoreDocument.UIThread(), nodes, loader);
            IReadOnlyList<LocationDataModel> locations = null;
            // Keeps only the latest list, so each assertion reads whatever the model published
            // last.
            model.LocationsListChanged = list => locations = list;

            // In the gallery the chain is the folders from the current one up, then All Photos.
            nodes.NodeNavigator.SetCurrentNode(trip);
            // The image lies inside Trip, the current node, so its folders match the chain
            // asserted below.
            EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>()
                .Publish(new SelectedImageChangedParameters(new CatalogImage(Path.Combine("Photos", "Trip", "city.jpg"))));
            Assert.Equal(new[] { "Trip", "Photos", "All Photos" }, locations.Select(location => location.DisplayName));
            // Trip has a parent, so going up one level is allowed.
            Assert.True(model.GetCanNavigateToParentLocation());

            // On the single image the image's file name comes first.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
            Assert.Equal(new[] { "city.jpg", "Trip", "Photos", "All Photos" }, locations.Select(location => location.DisplayName));
            // The file name entry is marked as not a folder; the three folder entries follow it.
            Assert.False(locations[0].IsFolder);

            // Picking a folder of the chain goes back to the gallery on that folder.
            model.SetLocation(locations[2]);
            Assert.Equal(NavigationToViewEnum.Gallery, NavigationManager.Instance.GetCurrentModule());
            Assert.Same(photos, nodes.CurrentNode);
            // Clears the shared selection so no image stays selected after this test.
            EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Publish(new SelectedImageChangedParameters(null));
        }

        /// <summary>
        /// The catalog's folder tree as the node manager holds it after start.
        /// </summary>
        private class Nodes : INodeManager, INodeNavigator
        {
            public Nodes(FolderNodeModel rootFolder)
            {
                RootFolder = rootFolder;
            }

            public FolderNodeModel RootFolder { get; }
            public SmartFilterModel TrashNode => null;
            public CatalogNodeModel CurrentNode { get; private set; }
            public INodeNavigator NodeNavigator => this;
            /// <summary>
            /// The comparison is by reference, so only the exact root object counts as All Photos.
            /// </summary>
            public bool IsAllPhotosSelected => CurrentNode == RootFolder;
            public bool IsCurrentNodeTrash => false;
            public bool IsCurrentNodeLostEdits => false;
            public event Action RootNodesInitialized;
            /// <summary>
            /// Completes at once, since the tree exists before construction.
            /// </summary>
            public Task InitNodesAsync() => Task.CompletedTask;
            public bool HasNodes() => true;
            public bool HasCollections() => false;
            public IEnumerable<(CatalogNodeModel catalogNodeModel, int level)> GetNodeWithChildrenForRoot(int depth) => Enumerable.Empty<(CatalogNodeModel, int)>();
            public FolderNodeModel AddFolderNode(FolderNodeModel parentFolder, string folderPath, IEnumerable<string> imagePaths) => null;
            /// <summary>
            /// Only these two members change state; every other member answers with a fixed value.
            /// </summary>
            public void SetCurrentNode(CatalogNodeModel node) => CurrentNode = node;
            public void SetAllPhotosAsCurrentNode() => CurrentNode = RootFolder;
            public IDAMImageModel TryGetSelectedImageModel(string filePath) => null;
        }
    }
}
