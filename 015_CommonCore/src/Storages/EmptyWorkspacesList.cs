/*
 * Implements IWorkspacesList with no behaviour. Every string property is empty, lookups return
 * null, Delete returns false, Save returns an empty string, and the load and set methods do
 * nothing.
 */
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    public class EmptyWorkspacesList : IWorkspacesList
    {
        /// <summary>
        /// Each instance gets its own mutable list. Items added to it stay there, but nothing in
        /// this class reads it.
        /// </summary>
        public List<WorkspaceInfo> Workspaces { get; } = new List<WorkspaceInfo>();
        public string DefaultWorkspaceID { get; } = string.Empty;
        public string WorkspaceFileExt { get; } = string.Empty;
        public string WorkspaceImageFileSuffix { get; } = string.Empty;
        public string StandardWorkspacesImagesDirectory { get; } = string.Empty;
        public string WorkspaceImageFileExt { get; } = string.Empty;

        public bool Delete(string workspaceId)
        {
            return false;
        }

        public WorkspaceInfo FindWorkspace(IList<IFilterDTO> filters)
        {
            // Callers of this and the other lookups must handle null, whatever filters or id they
            // pass.
            return null;
        }

        public string GetDefaultWorkspaceId()
        {
            return string.Empty;
        }

        public WorkspaceInfo GetWorkspace(string workspaceId)
        {
            return null;
        }

        public IFiltersGroupDTO GetWorkspaceFiltersGroup(string id, LayerTypeEnum type, bool isRaw)
        {
            return null;
        }

        public IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo info, LayerTypeEnum type, bool isRaw)
        {
            return null;
        }

        public void Load(byte[] bytes, bool isStandard = false)
        {
        }

        public void LoadUserWorkspaces()
        {
        }

        public void LoadWorkspaces()
        {
        }

        /// <summary>
        /// The arguments are ignored and nothing is stored, so no id comes back.
        /// </summary>
        public string Save(string workspaceName, IFiltersGroupDTO filtersGroup)
        {
            return string.Empty;
        }

        public void SetDefaultWorkspaceId(string workspaceId)
        {
        }
    }
}
