/*
 * Two command mediators whose Execute resolves IPathsProvider from the IOContainer singleton and
 * opens a folder with Process.Start: Data/Looks/Users under the app settings folder, or the
 * workspaces folder. If the folder is missing, Execute does nothing, and the assigned
 * ActionExecute is never called.
 */
using System.IO;
using System.Diagnostics;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Mediators.Base;
using Unity;

namespace Common.Infrastructure.Models.File
{
    class OpenPresetsFolderModel : CommandMediator
    {
        public override void Execute()
        {
            var parentName = "Looks";
            var presetFolder = Path.Combine(IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder(), "Data", parentName, "Users");
            if (Directory.Exists(presetFolder))
            {
                Process.Start(presetFolder);
            }
        }
    }

    class OpenWorkspacesFolderModel : CommandMediator
    {
        public override void Execute()
        {
            var workspacesFolder = IOContainer.Instance.Resolve<IPathsProvider>().GetWorkspacesFolderPath();
            if (Directory.Exists(workspacesFolder))
            {
                Process.Start(workspacesFolder);
            }
        }
    }
}
