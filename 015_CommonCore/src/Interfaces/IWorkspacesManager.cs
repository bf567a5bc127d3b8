/*
 * Declares workspace calls keyed by string ids; SaveWorkspace takes a name and a filters group and
 * returns a string.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Lists, applies and saves workspaces.
    /// </summary>
    public interface IWorkspacesManager
    {
        string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup);

        void DeleteWorkspace(string workspaceId);

        void SetDefaultWorkspace(string workspaceId);

        void LoadUserWorkspaces();
    }
}
