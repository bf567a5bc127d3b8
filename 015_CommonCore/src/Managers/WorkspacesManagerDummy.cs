/*
 * Implements IWorkspacesManager with no behavior: SaveWorkspace returns an empty string, and the
 * delete, set-default and load methods do nothing.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Managers
{
    public class WorkspacesManagerDummy : IWorkspacesManager
    {
        public string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup)
        {
            return string.Empty;
        }

        public void DeleteWorkspace(string workspaceId)
        {
        }

        public void SetDefaultWorkspace(string workspaceId)
        {
        }

        public void LoadUserWorkspaces()
        {
        }
    }
}
