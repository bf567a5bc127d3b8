namespace Sydalin.DAM.MainContent.Models;

using Common.Core.Models.Files;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.Containers;
using static Common.Infrastructure.Events.ExportEvents;

/// <summary>
/// Represents the DAM export model: Export opens the export dialog for the image open in the
/// editor, in the views that allow an export.
/// </summary>
public class ExportModel : FileExportModel
{
    /// <summary>
    /// The DAM container
    /// </summary>
    private readonly DAMContainer _container;

    public ExportModel(DAMContainer container)
    {
        _container = container;
    }

    public override void Execute()
    {
        if (CanExecute())
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<OpenExportDialog>().Publish();
        }
    }

    /// <summary>
    /// There must be an image open to export.
    /// </summary>
    public override bool CanExecute()
    {
        return _container.CurrentImageDocument != null && base.CanExecute();
    }
}
