using Common.Core.DTO;
using Common.Core.DataModels;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics;
using Common.MVVM.Extensions;
using Common.Settings;
using PListNet.Nodes;
using PListNet;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using Unity;
using static Common.Core.Containers.AppStorages;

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

        void Load(byte[] bytes, bool isStandard = false);

        void LoadUserWorkspaces();

        string Save(string workspaceName, IFiltersGroupDTO filtersGroup);

        bool Delete(string workspaceId);

        WorkspaceInfo GetWorkspace(string workspaceId);

        WorkspaceInfo FindWorkspace(IList<IFilterDTO> filters);

        string GetDefaultWorkspaceId();

        void SetDefaultWorkspaceId(string workspaceId);

        IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace, LayerTypeEnum layerTypeEnum, bool isRaw);

        IFiltersGroupDTO GetWorkspaceFiltersGroup(string workspaceId, LayerTypeEnum layerTypeEnum, bool isRaw);
    }
}
