using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Core.Helpers;
using Common.Core.Models.Export;
using Common.Infrastructure.DataModels;
using Common.Localizer.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Base;
using Common.Licensing.Models;
using Common.Plugin;
using Prism.Events;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.MainContent.Mediators;
using Sydalin4.Core.Migration;
using Unity;
using static Common.Infrastructure.Events.UIEvents;
using static Common.Infrastructure.Events.LicenseEvents;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// The main content's work below the view: the licence check at start, the catalog commands
    /// that act on the gallery's selection, the switch between the gallery and the single image,
    /// the tools that open on the document shown, and the image selected last, kept in the state
    /// settings.
    /// </summary>
    public class MainContentModel
    {
        private readonly DAMContainer _container;
        private readonly IDAMStateSettings _stateSettings;
        private readonly IDAMCommandMediatorContainer _commands;

        public MainContentModel(IImageLoader imageLoader, IPathsProvider pathsProvider, DAMContainer container, IDAMStateSettings stateSettings)
        {
            _container = container;
            _stateSettings = stateSettings;
            _commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            InitCommands();
            EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.PublisherThread, true);
            // The toolbar's Purchase opens the page where the full version is bought.
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowPurchase>().Subscribe(() => LicenseChecker.Instance.Buy(), ThreadOption.PublisherThread, true);
        }

        /// <summary>
        /// Runs LicenseChecker's check; true only for a licence the check accepted. A trial, an
        /// expired trial or a refused licence give false and leave navigation locked.
        /// </summary>
        public Task<bool> CheckLicenseAsync()
        {
            return LicenseChecker.Instance.CheckAsync(OnOnlineReCheckFailed);
        }

        /// <summary>
        /// Onboarding is for a start outside plugin mode with an empty catalog: no images, folders
        /// or albums.
        /// </summary>
        public bool IsOnboardingNeeded()
        {
            bool hasNodes = _container.NodeManager.HasNodes() || _container.NodeManager.HasCollections();
            return !PluginHelper.Instance.IsPluginMode && !hasNodes && !_container.ImagesManager.HasImages();
        }

        /// <summary>
        /// Selects the image selected last when the gallery shows it; true when it did.
        /// </summary>
        public bool SelectImageFromSettings()
        {
            return SelectImage(_stateSettings.SelectedImagePath);
        }

        /// <summary>
        /// The file the program was started with (the first path among the arguments) opens as
        /// File > Open opens it: a document package in the editor, a picture catalogued with its
        /// folder, selected and shown in the single image view; the onboarding shown ends first, as
        /// its Add Folder ends it, so that the gallery lists the picture. A host's picture (plugin
        /// mode) becomes the one image of the plugin mode's catalog and is selected.
        /// </summary>
        public bool OpenImageFromArgs(string[] args, DAMMediatorCommandManager commands)
        {
            string imagePath = args.Skip(1).FirstOrDefault(File.Exists);
            if (imagePath == null)
            {
                return false;
            }

            if (!PluginHelper.Instance.IsPluginMode)
            {
                if (NavigationManager.Instance.IsOnboardingMode())
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);
                }

                commands.OpenAsync(imagePath).DontAwait();
                return true;
            }

            _container.GalleryManager.SelectImage(IOContainer.Instance.Resolve<IDBManager>().AddImage(imagePath));
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
            return true;
        }

        private bool SelectImage(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                return false;
            }

            IDAMImageModel image = _container.GalleryManager.Images
                .FirstOrDefault(model => string.Equals(model.FilePath, imagePath, StringComparison.OrdinalIgnoreCase));
            if (image == null)
            {
                return false;
            }

            _container.GalleryManager.SelectImage(image);
            return true;
        }

        /// <summary>
        /// The gallery lists one image a row (GalleryView); a page of it is ten rows.
        /// </summary>
        private const int ImagesInRow = 1;
        private const int RowsInPage = 10;

        private void InitCommands()
        {
            GalleryManager galleryManager = _container.GalleryManager;
            var attributes = _commands.AttributesCommands;
            attributes.SetRating.ActionExecute = _container.GalleryManager.SetRating;
            attributes.SetColor.ActionExecute = _container.GalleryManager.SetColor;
            attributes.SetFlag.ActionExecute = _container.GalleryManager.SetFlag;
            attributes.MoveToTrash.ActionExecute = _container.GalleryManager.MoveToTrash;
            attributes.IncreaseCommand.ActionExecute = () => galleryManager.ChangeRating(1);
            attributes.DecreaseCommand.ActionExecute = () => galleryManager.ChangeRating(-1);
            // This edition has no albums to take images out of: the images are rejected.
            attributes.RejectOrSubtractCommand.ActionExecute = () => galleryManager.SetFlag(ImageFlagType.Rejected);
            attributes.ShowInExplorer.ActionExecute = () => CommonHelper.ShowInExplorer(galleryManager.CurrentSelectedModel?.FilePath);

            var gallery = _commands.GalleryCommands;
            gallery.NavigateToGalleryView.ActionExecute = () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);
            gallery.NavigateToSingleImageView.ActionExecute = () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
            gallery.SwitchView.ActionExecute = SwitchView;
            gallery.NavigateToNextImage.ActionExecute = () => galleryManager.SelectImageAt(index => index + 1);
            gallery.NavigateToPreviousImage.ActionExecute = () => galleryManager.SelectImageAt(index => index - 1);
            gallery.NavigateToUpperImage.ActionExecute = () => galleryManager.SelectImageAt(index => index - ImagesInRow);
            gallery.NavigateToLowerImage.ActionExecute = () => galleryManager.SelectImageAt(index => index + ImagesInRow);
            gallery.NavigateToFirstInRowImage.ActionExecute = () => galleryManager.SelectImageAt(index => index - index % ImagesInRow);
            gallery.NavigateToLastInRowImage.ActionExecute = () => galleryManager.SelectImageAt(index => index - index % ImagesInRow + ImagesInRow - 1);
            gallery.NavigateToFirstImage.ActionExecute = () => galleryManager.SelectImageAt(index => 0);
            gallery.NavigateToLastImage.ActionExecute = () => galleryManager.SelectImageAt(index => int.MaxValue);
            gallery.NavigateToPageUpImage.ActionExecute = () => galleryManager.SelectImageAt(index => index - ImagesInRow * RowsInPage);
            gallery.NavigateToPageDownImage.ActionExecute = () => galleryManager.SelectImageAt(index => index + ImagesInRow * RowsInPage);
            gallery.SelectAll.ActionExecute = galleryManager.SelectAll;
            gallery.DeselectAll.ActionExecute = galleryManager.DeselectAll;
            AdjustmentManager adjustments = IOContainer.Instance.Resolve<AdjustmentManager>();
            gallery.CopyAdjustment.ActionExecute = adjustments.CopyAdjustment;
            gallery.PasteAdjustment.ActionExecute = adjustments.PasteAdjustment;
            gallery.SyncAdjustment.ActionExecute = adjustments.SyncAdjustment;
            gallery.ResetAdjustment.ActionExecute = adjustments.ResetAdjustment;

            _commands.FilesCommands.Close.ActionExecute = () => ApplicationHelper.CloseApplication(_container.UIDispatcher);
            _commands.DamFilesCommands.NewCatalog.ActionExecute = NewCatalog;

            // The tools open on the document shown; the mask tools through the mask modes, which
            // remember the last one.
            var tools = _commands.ToolsCommands;
            SetTool(tools.Move, () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move));
            SetTool(tools.Crop, () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Crop));
            SetTool(tools.Transform, () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Transform));
            SetTool(tools.Erase, () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Erase));
            SetTool(tools.CloneNStamp, () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Clone));
            SetTool(tools.Brush, () => MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Brush));
            SetTool(tools.Gradient, () => MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMask));
            SetTool(tools.Radial, () => MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMask));

            var nodes = _commands.NodeCommands;
            nodes.AddRefFolder.ActionExecute = parent => AddFolder(parent, AskFolderPath());
            nodes.AddRefFolderByPath.ActionExecute = folderPath => AddFolder(null, folderPath);
        }

        private void SetTool(CommandMediator tool, Action navigate)
        {
            tool.ActionExecute = navigate;
            tool.FunctionCanExecute = () => _container.CurrentImageDocument != null;
        }

        /// <summary>
        /// Catalogs the folder with its subfolders under the folder node given (All Photos for
        /// none), selects it and shows the gallery; this is also how the onboarding is left.
        /// </summary>
        private async void AddFolder(FolderNodeModel parentFolder, string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }

            var folder = new AddFolderParameters(folderPath, parentFolder ?? _container.NodeManager.RootFolder, true, true, false, true);
            var progressInfo = new ProgressInfo("Adding Folder...".Translate(), true);
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Publish(progressInfo);
            try
            {
                await _container.FolderImporter.AddNewFolderAsync(new[] { folder }, new ExportProgressReporter(progressInfo)).ConfigureAwait(true);
            }
            finally
            {
                EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>().Publish();
            }

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);
        }

        /// <summary>
        /// Opens the catalog at the path, a new one where there is none, as the current and the
        /// last catalog; the image open now is written to its own catalog first. A catalog that
        /// cannot be opened throws here, before anything changes: the migration, as at the start,
        /// tries it first.
        /// </summary>
        private void NewCatalog(string catalogPath)
        {
            if (IOContainer.Instance.Resolve<IMigrator>().MigrateCatalogAsync(catalogPath).GetAwaiter().GetResult().Status == MigrationStatus.Error)
            {
                throw new InvalidDataException(string.Format("No catalog can be opened at {0}.", catalogPath));
            }

            _container.GalleryManager.DeselectAll();
            // The path creator and the opening finish at once.
            _container.InitManagersAsync(new MigrationCatalogPathCreator(catalogPath)).GetAwaiter().GetResult();
            ShowCatalog();
        }

        /// <summary>
        /// The library shows the folders of the catalog opened, then the gallery its photos; the
        /// onboarding goes on with the new catalog.
        /// </summary>
        private async void ShowCatalog()
        {
            await _container.NodeManager.InitNodesAsync().ConfigureAwait(true);
            if (!NavigationManager.Instance.IsOnboardingMode())
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);
            }
        }

        /// <summary>
        /// Null when the dialog is cancelled.
        /// </summary>
        private static string AskFolderPath()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        /// <summary>
        /// Space and the toolbar toggle between the gallery and the selected image.
        /// </summary>
        private void SwitchView()
        {
            if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery))
            {
                if (_container.GalleryManager.CurrentSelectedModel != null)
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
                }
            }
            else if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Preview))
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);
            }
        }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            if (parameters.SelectedModel != null)
            {
                _stateSettings.SelectedImagePath = parameters.SelectedModel.FilePath;
            }
        }

        /// <summary>
        /// The licence the server refused on the start's re-check: the licence screen again.
        /// </summary>
        private void OnOnlineReCheckFailed()
        {
            _container.UIDispatcher.InvokeAsync(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Login));
        }
    }
}
