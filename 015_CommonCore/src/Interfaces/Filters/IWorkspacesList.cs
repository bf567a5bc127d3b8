/*
 * Keeps the list of workspaces, standard and user-made, with the file extensions and image folder
 * used for them. Workspaces can be saved from a filters group and deleted, found by ID or by a
 * filter list, and turned back into a filters group for a layer.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using System.Collections.Generic;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// The workspaces known to the program and the filters each one adds.
    /// </summary>
    public interface IWorkspacesList
    {
        string WorkspaceFileExt { get; }

        string WorkspaceImageFileSuffix { get; }

        string WorkspaceImageFileExt { get; }


        string StandardWorkspacesImagesDirectory { get; }

        string DefaultWorkspaceID { get; }

        List<WorkspaceInfo> Workspaces { get; }

        void LoadWorkspaces();

        /// <summary>
        /// Load takes a workspace as raw bytes, and isStandard is false unless the caller passes
        /// true.
        /// </summary>
        void Load(byte[] bytes, bool isStandard = false);

        void LoadUserWorkspaces();

        string Save(string workspaceName, IFiltersGroupDTO filtersGroup);

        bool Delete(string workspaceId);

        WorkspaceInfo GetWorkspace(string workspaceId);

        WorkspaceInfo FindWorkspace(IList<IFilterDTO> filters);

        string GetDefaultWorkspaceId();

        void SetDefaultWorkspaceId(string workspaceId);

        /// <summary>
        /// Both overloads take the layer type and a raw flag, one with the workspace itself and the
        /// other with its ID.
        /// </summary>
        IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace, LayerTypeEnum layerTypeEnum, bool isRaw);

        IFiltersGroupDTO GetWorkspaceFiltersGroup(string workspaceId, LayerTypeEnum layerTypeEnum, bool isRaw);
    }
}
