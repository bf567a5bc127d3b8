namespace Sydalin.DAM.MainContent.Models;

using Common.Core.Interfaces;
using Common.Core.Models.Files;
using Common.Infrastructure.Extensions;
using Sydalin.DAM.Core.Containers;

/// <summary>
/// Represents the DAM print model: prints the image as the editor shows it.
/// </summary>
public class PrintModel : FilePrintModel
{
    /// <summary>
    /// The DAM container
    /// </summary>
    private readonly DAMContainer _container;

    /// <summary>
    /// The loader is the one the main content reads images with; printing takes the image already
    /// rendered.
    /// </summary>
    public PrintModel(IImageLoader imageReader, DAMContainer container)
    {
        _container = container.OrThrowIfNull(nameof(container));
    }

    /// <summary>
    /// There must be an image open to print.
    /// </summary>
    public override bool CanExecute()
    {
        return _container.CurrentImageDocument != null && base.CanExecute();
    }

    protected override IRenderManager GetRenderManager()
    {
        return _container.CurrentImageDocument != null ? _container.RenderManager : null;
    }
}
