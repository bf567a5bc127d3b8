/*
 * Prints the render manager's current image, allowing this only outside plugin mode while Preview
 * is the current module. Derived classes supply the render manager through GetRenderManager, which
 * Execute asks for on every run.
 */
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;
using Common.Plugin;

namespace Common.Core.Models.Files
{
    /// <summary>
    /// File print model.
    /// </summary>
    public abstract class FilePrintModel : CommandMediator
    {
        /// <summary>
        /// File print model execute.
        /// </summary>
        public override void Execute()
        {
            var renderManager = GetRenderManager();
            if (renderManager == null)
            {
                // Without a render manager nothing is printed and no error is raised.
                return;
            }

            var image = renderManager.GetImageCurrent().Image;
            // The current image's Image value is cast to ImageSource, so it must be a WPF
            // ImageSource or the cast throws.
            PrintHelper.Print((ImageSource)image);
        }

        /// <summary>
        /// Get render manager.
        /// </summary>
        /// <returns></returns>
        protected abstract IRenderManager GetRenderManager();

        /// <summary>
        /// File print model can execute.
        /// </summary>
        public override bool CanExecute()
        {
            if (PluginHelper.Instance.IsPluginMode)
            {
                // Plugin mode disables printing whatever the current module is.
                return false;
            }

            var currentModuleId = NavigationManager.Instance.GetCurrentModule();
            var moduleAllowsExport = false;

            if (currentModuleId >= NavigationToViewEnum.Preview && currentModuleId <= NavigationToViewEnum.Preview ||
                currentModuleId == NavigationToViewEnum.Preview)
            {
                moduleAllowsExport = true;
            }

            return moduleAllowsExport;
        }
    } // FilePrintModel
} // namespace
