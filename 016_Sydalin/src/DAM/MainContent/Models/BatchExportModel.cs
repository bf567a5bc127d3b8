namespace Sydalin.DAM.MainContent.Models;

using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.BatchProcessing.Base;
using Common.ExportDialog.DataModels;
using Common.ExportDialog.Models;
using Common.Files.Export;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Export;
using Unity;

/// <summary>
/// The batch: the gallery's selected images exported into one folder with the settings of the
/// export dialog, each opened in the editor as the catalog opens it; the selected image is opened
/// again at the end.
/// </summary>
public class BatchExportModel : BatchProcessingBaseModel
{
    private readonly DAMContainer _container;
    private readonly IImageLoader _imageLoader;
    private readonly IPathsProvider _pathsProvider;

    public BatchExportModel(DAMContainer container, IImageLoader imageLoader, IPathsProvider pathsProvider)
        : base(IOContainer.Instance.Resolve<IFiltersInfo>())
    {
        _container = container;
        _imageLoader = imageLoader;
        _pathsProvider = pathsProvider;
        Images = container.GalleryManager.SelectedImages.ToList();
    }

    public IReadOnlyList<IDAMImageModel> Images { get; }

    /// <summary>
    /// The folder the last export went to, or the pictures folder.
    /// </summary>
    public string GetFolder()
    {
        return Path.GetDirectoryName(new ExportDialogModel().GetFilePath(CreateProvider(Images[0])));
    }

    /// <summary>
    /// Each image goes into the folder of the parameters' path under its own name.
    /// </summary>
    public async Task ExportAsync(ExportParameters parameters)
    {
        List<FileExportParameters> files = Images.Select(image =>
        {
            ExportParameters imageParameters = ExportParameters.GetDefaultParameters(parameters, new Size(parameters.Width, parameters.Height));
            imageParameters.ExportFilePath = Path.Combine(parameters.ExportFilePath, Path.GetFileName(image.FilePath));
            return new FileExportParameters(CreateProvider(image), imageParameters);
        }).ToList();

        await new ExportDialogModel().ExportImages(files);
        await IOContainer.Instance.Resolve<DAMLoader>().LoadAsync(_container.GalleryManager.CurrentSelectedModel);
        Dispose();
    }

    private IExportInformationProvider CreateProvider(IDAMImageModel image)
    {
        return new DAMExportInformationProvider(image, _imageLoader, _pathsProvider);
    }
}
