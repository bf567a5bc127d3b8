/*
 * Base for file-export commands whose CanExecute allows execution only while the navigation
 * manager reports Preview as the current module.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Files
{
    /// <summary>
    /// Export file model.
    /// </summary>
    public abstract class FileExportModel : CommandMediator
    {
        /// <summary>
        /// Export file model can execute.
        /// </summary>
        public override bool CanExecute()
        {
            var currentModuleId = NavigationManager.Instance.GetCurrentModule();
            var moduleAllowsExport = false;

            // Both halves of the condition reduce to equality with Preview, so any other module
            // leaves the flag false.
            if (currentModuleId >= NavigationToViewEnum.Preview && currentModuleId <= NavigationToViewEnum.Preview ||
                currentModuleId == NavigationToViewEnum.Preview)
            {
                moduleAllowsExport = true;
            }

            return moduleAllowsExport;
        }
    } // FileExportModel
} // namespace
