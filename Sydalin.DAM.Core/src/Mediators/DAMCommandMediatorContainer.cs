/*
 * Builds one of every command manager when the container is constructed and exposes each through a
 * get-only property. Each caller therefore sees the same manager objects for the container's whole
 * lifetime. The history and files managers are kept in typed private fields, so one object is
 * reachable both as its common base type and as its DAM subclass.
 */
using Common.Infrastructure.Mediators.Abstract;
using Sydalin.DAM.Core.Mediators.CommandManagers;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The one mediator container of the program, registered at start; it is asked for both as
    /// ICommonCommandMediatorContainer and as IDAMCommandMediatorContainer.
    /// </summary>
    public class DAMCommandMediatorContainer : IDAMCommandMediatorContainer
    {
        /// <summary>
        /// Typed as the subclass so DamHistoryCommands can return it without a cast, while
        /// HistoryCommands hands out the same object through its base type.
        /// </summary>
        private readonly DAMHistoryCommandManager _historyCommands = new DAMHistoryCommandManager();
        private readonly DAMFilesCommandManager _filesCommands = new DAMFilesCommandManager();

        public BatchCommandManager BatchCommands { get; } = new DAMBatchCommandManager();

        public ContentCommandManager ContentCommands { get; } = new DAMContentCommandManager();

        public FilesCommandManager FilesCommands => _filesCommands;

        public HistoryCommandManager HistoryCommands => _historyCommands;

        public ModesCommandManager ModesCommands { get; } = new DAMModesCommandManager();

        public ToolsCommandManager ToolsCommands { get; } = new DAMToolsCommandManager();

        public LayersCommandManager LayersCommands { get; } = new DAMLayersCommandManager();

        public MaskCommandManager MaskCommands { get; } = new DAMMaskCommandManager();

        public ImageCommandManager ImageCommands { get; } = new DAMImageCommandManager();

        public PanelsVisibiltyCommandManager PanelsVisibilityCommands { get; } = new DAMPanelsVisibiltyCommandManager();

        public PresetsCommandManager PresetsCommands { get; } = new DAMPresetsCommandManager();

        public GalleryCommandManager GalleryCommands { get; } = new DAMGalleryCommandManager();

        /// <summary>
        /// AttributesCommands and NodeCommands are built from their declared classes directly,
        /// unlike the managers above, which are DAM subclasses.
        /// </summary>
        public AttributesCommandManager AttributesCommands { get; } = new AttributesCommandManager();

        public DAMHistoryCommandManager DamHistoryCommands => _historyCommands;

        public DAMFilesCommandManager DamFilesCommands => _filesCommands;

        public NodeCommandManager NodeCommands { get; } = new NodeCommandManager();
    }
}
