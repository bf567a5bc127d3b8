using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Files
{
    /// <summary>
    /// Export file to plugin model.
    /// </summary>
    public abstract class ExportToPluginModel : CommandMediator
    {
        /// <summary>
        /// Export file to plugin can execute.
        /// </summary>
        public override bool CanExecute()
        {
            var currentModuleId = NavigationManager.Instance.GetCurrentModule();
            var moduleAllowsExport = false;

            // The check depends on the declared order of NavigationToViewEnum: every module from
            // GeneralSettings through EditImage, plus ModalEdit, allows export.
            if (currentModuleId >= NavigationToViewEnum.Preview && currentModuleId <= NavigationToViewEnum.Preview ||
                currentModuleId == NavigationToViewEnum.Preview)
            {
                moduleAllowsExport = true;
            }

            return moduleAllowsExport;
        }
    } // ExportToPluginModel
} // namespace
