using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The file commands with those of the catalog.
    /// </summary>
    public class DAMFilesCommandManager : FilesCommandManager
    {
        /// <summary>
        /// Opens image files for a quick edit outside the catalog's folders.
        /// </summary>
        public CommandMediator OpenImages { get; } = new CommandMediator();

        /// <summary>
        /// Switches to a new catalog at the file path given.
        /// </summary>
        public ParametricCommandMediator<string> NewCatalog { get; } = new ParametricCommandMediator<string>();

        public CommandMediator ShowPreferences { get; } = new CommandMediator();
    }
}
