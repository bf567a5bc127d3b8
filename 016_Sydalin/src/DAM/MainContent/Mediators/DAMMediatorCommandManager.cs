using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.MainContent.Models;
using Unity;

namespace Sydalin.DAM.MainContent.Mediators
{
    /// <summary>
    /// Binds the file and share commands of the shared DAM mediator to the main content's models:
    /// open images or a document, save the document, export, print, the mail and SmugMug shares,
    /// and the plugin mode's Apply; and the image commands (rotate, flip, lens corrections) and the
    /// zoom mode switch to the document in the editor.
    /// </summary>
    public class DAMMediatorCommandManager
    {
        /// <summary>
        /// The extension of the editor's document package, as the setup registers it.
        /// </summary>
        private const string DocumentExtension = ".lmnr";

        private readonly DAMContainer _container;
        private readonly DAMLoader _loader;
        private readonly OpenImagesModel _openImagesModel;

        public DAMMediatorCommandManager(DAMContainer container, OpenImagesModel openImagesModel, MenuModel menuModel, ExportModel exportModel, PrintModel printModel, DAMLoader loader)
        {
            _container = container;
            _loader = loader;
            _openImagesModel = openImagesModel;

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
            filesCommands.Open.ActionExecute = Open;
            filesCommands.Save.ActionExecute = () => Save(false);
            filesCommands.SaveAsync.ActionExecute = () => Save(true);
            filesCommands.SaveAsync.FunctionCanExecute = IsImageOpen;

            var imageCommands = damMediatorContainer.ImageCommands;
            imageCommands.RotateRight.ActionExecute = () => FlipRotate((service, document) => service.RotateCW(document));
            imageCommands.RotateRight.FunctionCanExecute = () => IsImageOpen() && _container.RenderManager.FlipRotateImageService.GetCanRotateCW();
            imageCommands.RotateLeft.ActionExecute = () => FlipRotate((service, document) => service.RotateCCW(document));
            imageCommands.RotateLeft.FunctionCanExecute = () => IsImageOpen() && _container.RenderManager.FlipRotateImageService.GetCanRotateCCW();
            imageCommands.FlipVertical.ActionExecute = () => FlipRotate((service, document) => service.FlipVertical(document));
            imageCommands.FlipVertical.FunctionCanExecute = CanFlip;
            imageCommands.FlipHorizontal.ActionExecute = () => FlipRotate((service, document) => service.FlipHorizontal(document));
            imageCommands.FlipHorizontal.FunctionCanExecute = CanFlip;
            imageCommands.FixLensDistortion.ActionExecute = value => SetLensCorrection(DevelopParameters.AutoLensCorrectionOn, DevelopParametersEnum.FixLensDistortion, value);
            imageCommands.FixLensDistortion.FunctionCanExecute = CanCorrectLens;
            imageCommands.RemoveChromaticAberration.ActionExecute = value => SetLensCorrection(DevelopParameters.ChromaticAberrationOn, DevelopParametersEnum.RemoveChromaticAberration, value);
            imageCommands.RemoveChromaticAberration.FunctionCanExecute = CanCorrectLens;
            imageCommands.Defringe.ActionExecute = value => SetLensCorrection(DevelopParameters.DefringeOn, DevelopParametersEnum.Defringe, value);
            imageCommands.Defringe.FunctionCanExecute = CanCorrectLens;

            damMediatorContainer.ContentCommands.ChangeZoomMode.ActionExecute = ChangeZoomMode;
        }

        /// <summary>
        /// A document package opens in the editor; images are opened as Open Images opens them.
        /// </summary>
        private async void Open()
        {
            string path;
            using (OpenFileDialog dialog = FileDialogHelper.CreateOpenFileDialogWithAdditionalExtensions(DocumentExtension))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                path = dialog.FileName;
            }

            await OpenAsync(path);
        }

        /// <summary>
        /// The file chosen, or the one the program was started with.
        /// </summary>
        public async Task OpenAsync(string path)
        {
            if (!IOContainer.Instance.Resolve<ILoadManager<SydalinImageDocument>>().CheckLoadingFileDocument(path))
            {
                await _openImagesModel.OpenImagesAsync(new[] { path });
            }
            else if (await _loader.LoadDocumentAsync(path, IOContainer.Instance.Resolve<IDocumentManager>()) != null)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
            }
        }

        /// <summary>
        /// Writes the document in the editor, with its history and original image, to the package
        /// chosen.
        /// </summary>
        private async void Save(bool isAsync)
        {
            SydalinImageDocument document = _container.CurrentImageDocument;
            if (document == null)
            {
                return;
            }

            string path;
            string filter = ImageFileTypes.GetExtensionFilterForSaveDocumentDialog(DocumentExtension);
            using (SaveFileDialog dialog = FileDialogHelper.CreateSaveFileDialog(filter, Path.GetFileNameWithoutExtension(document.Name)))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                path = dialog.FileName;
            }

            ILoadManager<SydalinImageDocument> loadManager = IOContainer.Instance.Resolve<ILoadManager<SydalinImageDocument>>();
            IDocumentManager documentManager = IOContainer.Instance.Resolve<IDocumentManager>();
            if (isAsync)
            {
                await loadManager.SaveDocumentAsync(documentManager, _container.TaskManager, document, path);
            }
            else
            {
                loadManager.SaveDocument(documentManager, document, path);
            }
        }

        private void FlipRotate(Action<IFlipRotateImageService, IImageDocument> change)
        {
            SydalinImageDocument document = _container.CurrentImageDocument;
            if (document != null)
            {
                change(_container.RenderManager.FlipRotateImageService, document);
            }
        }

        private bool CanFlip()
        {
            return IsImageOpen() && _container.RenderManager.FlipRotateImageService.GetCanFlip();
        }

        /// <summary>
        /// The switch is an effect of the lens correction of the develop filter of the current
        /// layer (the base layer's for the adjustment layer above it), which the layer's develop
        /// parameters mirror: its history reads them back from there, the looks keep them and the
        /// Image menu's check marks show them.
        /// </summary>
        private void SetLensCorrection(string paramName, DevelopParametersEnum type, double value)
        {
            SydalinImageDocument document = _container.CurrentImageDocument;
            if (!CanCorrectLens())
            {
                return;
            }

            ILayer layer = document.CurrentLayer.LayerType == LayerTypeEnum.Image ? document.CurrentLayer : document.Layers[0];
            IFilterDTO filter = layer.FiltersGroup.FindFilter(FilterType.DEVELOP);
            IEffectDTO effect = filter?.Effects.Concat(filter.SubFilters?.SelectMany(subFilter => subFilter.Effects) ?? Enumerable.Empty<IEffectDTO>())
                .FirstOrDefault(x => x.ParamName == paramName);
            if (effect == null)
            {
                return;
            }

            document.FiltersService.SetEffectParameter(document, filter.Name, filter.NameOriginal, effect, value);
            switch (type)
            {
                case DevelopParametersEnum.FixLensDistortion:
                    layer.DevelopParameters.FixLensDistortion = value;
                    break;
                case DevelopParametersEnum.RemoveChromaticAberration:
                    layer.DevelopParameters.RemoveChromaticAberration = value;
                    break;
                default:
                    layer.DevelopParameters.Defringe = value;
                    break;
            }

            EventContainer.EventInstance.EventAggregator.GetEvent<DevelopParametersChanged>().Publish(new DevelopParametersChangedParameters(value, type));
        }

        private bool CanCorrectLens()
        {
            SydalinImageDocument document = _container.CurrentImageDocument;
            return document?.CurrentLayer != null && document.LayersService.IsCanContainLensCorrectionFilter(document, document.CurrentLayer.ID);
        }

        /// <summary>
        /// Fit to the window, or one image pixel a screen pixel: the other one of the two.
        /// </summary>
        private void ChangeZoomMode()
        {
            var imageState = _container.RenderManager.ImageState;
            imageState.ZoomModeChange(imageState.ImageStateInfo.ZoomMode == ZoomModeEnum.Fit ? ZoomModeEnum.Zoom100 : ZoomModeEnum.Fit);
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
