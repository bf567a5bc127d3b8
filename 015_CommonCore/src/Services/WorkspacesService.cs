/*
 * Saves, applies, deletes and marks as default the workspaces built from a layer's filter group.
 * SaveWorkspace stores the current layer's filter group and then applies the new id through
 * SetWorkspace, so a saved workspace becomes active and gets a history step. A single lock
 * serializes manager calls that read or change a layer's filters. History recording runs on a
 * background task. Applying a workspace from certain tool modules sends navigation back to
 * Preview.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Events;

namespace Common.Core.Services
{
    public class WorkspacesService
    {
        private readonly IDispatcher _dispatcher;
        private readonly HistoryService _historyService;
        private readonly ILayersManager _layersManager;
        private readonly IWorkspacesManager _workspacesManager;

        /// <summary>
        /// Shared by SaveWorkspace, SetWorkspace and SetDefaultWorkspace, so saving, applying and
        /// setting the default never overlap.
        /// </summary>
        private readonly object _syncObject = new object();
        private readonly IWorkspacesList _workspacesList;

        public WorkspacesService(IDispatcher dispatcher, HistoryService historyService,
            ILayersManager layersManager, IWorkspacesManager workspacesManager, IWorkspacesList workspacesList)
        {
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            _historyService = historyService.OrThrowIfNull(nameof(historyService));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _workspacesManager = workspacesManager.OrThrowIfNull(nameof(workspacesManager));
            _workspacesList = workspacesList;
        }

        public string SaveWorkspace(Interfaces.IImageDocument document, string newWorkspaceName, CancellationToken cancellationToken)
        {
            // Returns null when there is no current layer and otherwise whatever id the manager
            // returns. The workspace is applied only for a non-empty id.
            var saveResultId = string.Empty;
            lock(_syncObject)
            {
                var layer = document.CurrentLayer;
                if (layer == null)
                    return null;
                saveResultId = _workspacesManager.SaveWorkspace(newWorkspaceName, layer.FiltersGroup);
            }
            if (!string.IsNullOrEmpty(saveResultId))
                SetWorkspace(document, saveResultId, cancellationToken);

            return saveResultId;
        }

        public void LoadUserWorkspaces()
        {
            _workspacesManager.LoadUserWorkspaces();
        }

        public void DeleteWorkspace(string workspaceId)
        {
            _workspacesManager.DeleteWorkspace(workspaceId);
        }
        
        public void SetWorkspace(Interfaces.IImageDocument document, string workspaceId, CancellationToken cancellationToken)
        {
            var layer = document.CurrentLayer;
            if (layer == null)
                return;

            var workspaceInfo = _workspacesList.GetWorkspace(workspaceId);
            if (workspaceInfo == null)
                return;
            // Reapplying the workspace the layer already has is skipped unless the layer's filters
            // were changed since. In that case it is applied again.
            if (layer.WorkspaceIdentifier == workspaceInfo.Identifier && 
                !layer.IsWorkspaceChanged)
                return;

            lock (_syncObject)
            {
                // Reads document.CurrentLayer again inside the lock instead of reusing the layer
                // captured above.
                _layersManager.SetWorkspace(document, _dispatcher, document.CurrentLayer.ID, workspaceId, cancellationToken);
            }

            // Not awaited: the method returns before the step is added, and exceptions from the
            // task are not observed here.
            Task.Factory.StartNew(() =>
            {
                var strStep = string.Format(TranslatorExtension.Translate("Workspace {0}: Selected"), workspaceInfo.Name);
                _historyService.AddStep(strStep, cancellationToken);
            });

            var module = NavigationManager.Instance.GetCurrentModule();
            // Leaving these tool modules makes the new filter set visible in the Preview module.
            if (module == NavigationToViewEnum.CommonToolState || module == NavigationToViewEnum.AdjustmentsToolState ||
                module == NavigationToViewEnum.SmartColoringView || module == NavigationToViewEnum.OverlayGenerationState ||
                module == NavigationToViewEnum.ArtisticPanelToolState || module == NavigationToViewEnum.CurvesToolState ||
                module == NavigationToViewEnum.SelectiveHSLToolState)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
            }
        }


        public void SetDefaultWorkspace(Interfaces.IImageDocument document)
        {
            lock (_syncObject)
            {
                var layer = document.CurrentLayer;

                if (layer == null)
                    return;

                // The default is changed only when the layer's current workspace id is found in
                // the list.
                var wi = _workspacesList.GetWorkspace(layer.WorkspaceIdentifier);
                if (wi == null)
                    return;

                _workspacesManager.SetDefaultWorkspace(layer.WorkspaceIdentifier);
            }
        }
    }
}
