namespace Sydalin.DAM.MainContent.Models;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Core.Models.Export;
using Common.Files.Helpers;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models;
using static Common.Infrastructure.Events.UIEvents;

/// <summary>
/// Represents the main model of Open Images User Control: "Open Images for Quick Edit" catalogs
/// the folder of the images chosen (without its subfolders), shows it and opens the first image
/// chosen in the single image view.
/// </summary>
public class OpenImagesModel
{
    private readonly IFolderImporter _folderImporter;
    private readonly INodeManager _nodeManager;
    private readonly GalleryManager _galleryManager;

    public OpenImagesModel(IFolderImporter folderImporter, INodeManager nodeManager, GalleryManager galleryManager)
    {
        _folderImporter = folderImporter;
        _nodeManager = nodeManager;
        _galleryManager = galleryManager;
    }

    public async void OpenImages()
    {
        using (var dialog = new OpenFileDialog { Multiselect = true, Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog() })
        {
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                await OpenImagesAsync(dialog.FileNames);
            }
        }
    }

    /// <summary>
    /// The images must be in one folder; files that are not images are left out. False when none
    /// of them could be opened.
    /// </summary>
    public async Task<bool> OpenImagesAsync(IList<string> filePaths)
    {
        List<string> images = ImageFileTypes.GetCorrectImagePaths(filePaths).ToList();
        if (images.Count == 0)
        {
            return false;
        }

        var progressInfo = new ProgressInfo(TranslatorExtension.Translate("Opening"), true);
        EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Publish(progressInfo);
        try
        {
            var folder = new AddFolderParameters(Path.GetDirectoryName(images[0]), _nodeManager.RootFolder, false, true, false, true);
            await _folderImporter.AddNewFolderAsync(new[] { folder }, new ExportProgressReporter(progressInfo));
        }
        finally
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>().Publish();
        }

        IDAMImageModel image = _galleryManager.Images.FirstOrDefault(model => string.Equals(Path.GetFullPath(model.FilePath), Path.GetFullPath(images[0])));
        if (image == null)
        {
            return false;
        }

        _galleryManager.SelectImage(image);
        NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
        return true;
    }
}
