/*
 * Gathers eleven command manager groups behind read-only properties, so a consumer reaches batch,
 * file, history, layer, mask, panel, preset and other commands through one object. The manager
 * types come from Common.Infrastructure.Mediators.Abstract.
 */
using Common.Infrastructure.Mediators.Abstract;

namespace Common.Infrastructure.Mediators
{
    public interface ICommonCommandMediatorContainer
    {
        BatchCommandManager BatchCommands { get; }
        ContentCommandManager ContentCommands { get; }
        FilesCommandManager FilesCommands { get; }
        HistoryCommandManager HistoryCommands { get; }
        ModesCommandManager ModesCommands { get; }
        ToolsCommandManager ToolsCommands { get; }
        LayersCommandManager LayersCommands { get; }
        MaskCommandManager MaskCommands { get; }
        ImageCommandManager ImageCommands { get; }
        PanelsVisibiltyCommandManager PanelsVisibilityCommands { get; }
        PresetsCommandManager PresetsCommands { get; }
    }
}
