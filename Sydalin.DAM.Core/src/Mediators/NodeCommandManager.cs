using Common.Infrastructure.Mediators.Base;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The commands of the library's nodes: folders and albums.
    /// </summary>
    public class NodeCommandManager
    {
        /// <summary>
        /// Adds a folder chosen by the user under the folder node given, or under All Photos for
        /// null.
        /// </summary>
        public ParametricCommandMediator<FolderNodeModel> AddRefFolder { get; } = new ParametricCommandMediator<FolderNodeModel>();

        /// <summary>
        /// Adds the folder at the path given.
        /// </summary>
        public ParametricCommandMediator<string> AddRefFolderByPath { get; } = new ParametricCommandMediator<string>();

        /// <summary>
        /// Imports images into the folder node given, or into one the user picks for null.
        /// </summary>
        public ParametricCommandMediator<FolderNodeModel> ImportImages { get; } = new ParametricCommandMediator<FolderNodeModel>();

        public CommandMediator CreateCollection { get; } = new CommandMediator();

        public CommandMediator RemoveFromCollection { get; } = new CommandMediator();
    }
}
