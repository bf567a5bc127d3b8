namespace Sydalin.DAM.MainContent.Models;

using Common.Core.Interfaces;
using Common.Core.Models.Files;
using Common.ExportDialog.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Models.Export;
using Sydalin.DAM.Infrastructure.Interfaces;
using Unity;

/// <summary>
/// Apply in plugin mode: the image open in the editor is written back to the path the host gave,
/// and the host is told of it.
/// </summary>
public class PluginExportModel : ExportToPluginModel
{
    private readonly DAMContainer _container;

    public PluginExportModel(DAMContainer container)
    {
        _container = container;
    }

    public override async void Execute()
    {
        var document = _container.CurrentImageDocument;
        if (document != null)
        {
            var provider = new DAMExportInformationProvider(document, IOContainer.Instance.Resolve<IImageLoader>(),
                IOContainer.Instance.Resolve<IDAMPathsProvider>(), document.LayersManager);
            await new ExportDialogModel().ExportImagePlugin(provider);
        }
    }

    /// <summary>
    /// There must be an image open to write back.
    /// </summary>
    public override bool CanExecute()
    {
        return _container.CurrentImageDocument != null && base.CanExecute();
    }
}
