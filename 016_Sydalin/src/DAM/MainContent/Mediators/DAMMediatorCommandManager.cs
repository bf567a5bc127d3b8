using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.MainContent.Models;

namespace Sydalin.DAM.MainContent.Mediators
{
    /// <summary>
    /// Binds the file and share commands of the shared DAM mediator to the main content's models:
    /// open images, export, print, the mail and SmugMug shares, and the plugin mode's Apply.
    /// </summary>
    public class DAMMediatorCommandManager
    {
        private readonly DAMContainer _container;

        public DAMMediatorCommandManager(DAMContainer container, OpenImagesModel openImagesModel, MenuModel menuModel, ExportModel exportModel, PrintModel printModel)
        {
            _container = container;

            // The mediator is process-wide, so constructing a second manager overwrites these
            // handlers.
            var damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            damMediatorContainer.DamFilesCommands.OpenImages.ActionExecute = openImagesModel.OpenImages;

            var filesCommands = damMediatorContainer.FilesCommands;
            filesCommands.Export.ActionExecute = exportModel.Execute;
            filesCommands.Export.FunctionCanExecute = exportModel.CanExecute;
            filesCommands.Print.ActionExecute = printModel.Execute;
            filesCommands.Print.FunctionCanExecute = printModel.CanExecute;
            filesCommands.Email.ActionExecute = menuModel.ShareByEmail;
            filesCommands.Email.FunctionCanExecute = IsImageOpen;
            filesCommands.SmugMug.ActionExecute = menuModel.ShareToSmugMug;
            filesCommands.SmugMug.FunctionCanExecute = IsImageSelected;
            var pluginExportModel = new PluginExportModel(container);
            filesCommands.ExportToPlugin.ActionExecute = pluginExportModel.Execute;
            filesCommands.ExportToPlugin.FunctionCanExecute = pluginExportModel.CanExecute;
        }

        /// <summary>
        /// Mail attaches the image open in the editor.
        /// </summary>
        private bool IsImageOpen()
        {
            return _container.CurrentImageDocument != null;
        }

        /// <summary>
        /// SmugMug uploads the gallery's selected image, or the image open in the editor.
        /// </summary>
        private bool IsImageSelected()
        {
            return _container.GalleryManager.CurrentSelectedModel != null || IsImageOpen();
        }
    }
}
