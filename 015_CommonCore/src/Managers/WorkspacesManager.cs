/*
 * Wraps the workspace list so that a successful save or delete raises the UI controller's
 * workspaces-changed notification; setting the default workspace and loading user workspaces are
 * passed straight to the list.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics.Loggers;
using System;

namespace Common.Core.Managers
{
    public class WorkspacesManager : IWorkspacesManager
    {
        private readonly IUIController _uiController;
        private readonly IWorkspacesList _workspacesList;

        public WorkspacesManager(IUIController uiController, IWorkspacesList workspacesList)
        {
            _workspacesList = workspacesList;
            _uiController = uiController;
        }

        public string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup)
        {
            // An ArgumentException or SystemException from the save is logged as a warning and
            // returns null, and no change notification is raised.
            try
            {
                string workspaceId = _workspacesList.Save(newWorkspaceName, filtersGroup);
                _uiController.RaiseWorkspacesListChanged();
                return workspaceId;
            }
            catch (Exception exception) when (exception is ArgumentException || exception is SystemException)
            {
                Log.Warning(exception);
                return null;
            }
        }

        public void DeleteWorkspace(string workspaceId)
        {
            // The UI is notified only when Delete reports that it removed something.
            if (_workspacesList.Delete(workspaceId))
            {
                _uiController.RaiseWorkspacesListChanged();
            }
        }

        public void SetDefaultWorkspace(string workspaceId)
        {
            _workspacesList.SetDefaultWorkspaceId(workspaceId);
        }

        public void LoadUserWorkspaces()
        {
            _workspacesList?.LoadUserWorkspaces();
        }
    }
}
