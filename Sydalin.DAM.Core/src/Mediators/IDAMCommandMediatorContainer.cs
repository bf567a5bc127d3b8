using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The program's commands with those of the catalog; DamHistoryCommands and DamFilesCommands
    /// are the HistoryCommands and FilesCommands of the common container.
    /// </summary>
    public interface IDAMCommandMediatorContainer : ICommonCommandMediatorContainer
    {
        GalleryCommandManager GalleryCommands { get; }

        AttributesCommandManager AttributesCommands { get; }

        DAMHistoryCommandManager DamHistoryCommands { get; }

        DAMFilesCommandManager DamFilesCommands { get; }

        NodeCommandManager NodeCommands { get; }
    }
}
